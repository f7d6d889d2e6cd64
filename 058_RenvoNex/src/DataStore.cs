/*
 * Reads and writes a paged binary store kept in a single Stream. The store has a fixed header,
 * allocation map pages that track 64-byte slots, data blocks closed by trailers, and two B-tree
 * indexes. One index is keyed by block id and gives file location, length and a use count. The
 * other is keyed by node id and gives data block, subnode block and parent. DataStore owns the
 * only BinaryReader/BinaryWriter pair and the parsed header; the nested KeyTree and BlockAllocator
 * borrow them, so every call moves one shared stream position and each method seeks before it
 * reads or writes. A change allocates space through the allocator, rewrites tree pages
 * copy-on-write from leaf to root, then Commit frees the replaced pages and stores the new root,
 * while the header's format kind picks 4- or 8-byte ids and offsets throughout.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Ties the header, allocator and both trees to one stream. The in-memory header is the working
/// copy: counters and offsets are changed in memory and written back to fixed header positions as
/// they change.
/// </summary>
internal class DataStore : IDisposable {
    /// <summary>
    /// Index keyed by block id; leaf entries are BlockLocator values whose Flags act as a use
    /// count.
    /// </summary>
    private DataStore.KeyTree blockTree;
    /// <summary>
    /// Index keyed by node id; leaf entries are IndexEntry values pointing at a data block and an
    /// optional subnode block.
    /// </summary>
    private DataStore.KeyTree nodeTree;
    private DataStore.BlockAllocator allocator;
    private BinaryReader reader;
    private BinaryWriter writer;
    private FileHeader header;
    /// <summary>
    /// Allocation page index where FindFreeSlot starts its search; it is set to the page of the
    /// last successful allocation, so earlier pages are not scanned again.
    /// </summary>
    private long lastPageIndex;

    /// <summary>
    /// Formats a new store in the stream and then reopens it. Every write step uses the writer,
    /// which exists only when the stream can be written, so a read-only stream cannot be formatted.
    /// </summary>
    public DataStore(Stream stream, VisibilityLevel format) {
        if (stream == null) {
            throw new ArgumentNullException("stream");
        }
        if (!stream.CanRead) {
            throw new InvalidOperationException("The stream can not be read.");
        }
        reader = new BinaryReader(stream);
        if (stream.CanWrite) {
            writer = new BinaryWriter(stream);
        }
        lastPageIndex = 0L;
        WriteHeader(format);
        WriteMapPage(CustomPropertyId.FreeMap, format);
        WriteMapPage(CustomPropertyId.FreePageMap, format);
        // Zero-fills the gap after the two map pages so the density list starts at offset 16896.
        while (writer.BaseStream.Position != 16896L) {
            writer.Write((byte)0);
        }
        WriteDensityList(format);
        WriteMapPage(CustomPropertyId.AllocationMap, format);
        WriteMapPage(CustomPropertyId.PageMap, format);
        // Each decimal zero takes 16 bytes, so 15808 of them add 252928 zero bytes of empty space
        // after the page map.
        for (int i = 0; i < 15808; i++) {
            writer.Write(0m);
        }
        // WriteHeader left 0 in the checksum fields; the CRCs can only be computed once all the
        // header bytes are on disk.
        FixChecksums();
        stream.Seek(0L, SeekOrigin.Begin);
        // Rereads the header from offset 0 so the in-memory copy matches the disk, and so the CRC
        // check runs over what was just written.
        header = ReadHeader();
        // The allocator and the trees read the header fields, so they are built only after
        // ReadHeader; each KeyTree constructor already writes its first pages.
        allocator = new DataStore.BlockAllocator(this);
        blockTree = new DataStore.KeyTree(this, CustomPropertyId.BlockTree);
        nodeTree = new DataStore.KeyTree(this, CustomPropertyId.NodeTree);
    }

    /// <summary>
    /// Opens an existing store. On any failure it closes the reader, the writer and the caller's
    /// stream itself before rethrowing, so the stream cannot be reused after a failed open.
    /// </summary>
    public DataStore(Stream stream) {
        try {
            Open(stream);
        } catch {
            if (reader != null) {
                reader.Close();
            }
            if (writer != null) {
                writer.Close();
            }
            if (stream != null) {
                stream.Close();
            }
            reader = null;
            writer = null;
            throw;
        }
    }

    internal VisibilityLevel Version {
        get { return header.GetFormatKind(); }
    }

    internal ReplyMode2 Statistics {
        get { return header.StoreKind(); }
    }

    public void Close() {
        Dispose();
    }

    /// <summary>
    /// Reads the record stored at the locator's offset. Ids without the internal flag are plain
    /// data blocks. Otherwise the first two bytes select the record kind: type 1 with level 1 or 2
    /// gives a builder or a page, and type 2 with level 0 or 1 gives a record table or an archive
    /// index. Any other pair gives null. Each reader seeks back to the offset before parsing.
    /// </summary>
    public IStorageRecord LoadPageNode(BlockLocator block) {
        reader.BaseStream.Seek(block.Address.Offset(), SeekOrigin.Begin);
        if (!block.Address.Id().IsInternal) {
            return ReadDataBlock(block);
        }
        byte type = reader.ReadByte();
        byte level = reader.ReadByte();
        if (type == 1) {
            if (level == 1) {
                return ReadBlockBuilder(block);
            }
            if (level == 2) {
                return ReadBlockPage(block);
            }
            return null;
        }
        if (type == 2) {
            if (level == 0) {
                return ReadRecordTable(block);
            }
            if (level == 1) {
                return ReadArchiveIndex(block);
            }
        }
        return null;
    }

    /// <summary>
    /// Walks the whole node tree and returns leaf entries of the given type; a null parent matches
    /// every parent.
    /// </summary>
    public IEnumerable<IndexEntry> EnumerateEntries(NodeId parent, ErrorCode2 type) {
        return nodeTree.Search(parent, type);
    }

    public IndexEntry GetEntry(NodeId id) {
        // Find returns a general tree entry; the as cast turns both a missing key and an entry of
        // another kind into null.
        return nodeTree.Find(id.Id()) as IndexEntry;
    }

    public BlockLocator GetItem(AddressPair id) {
        return blockTree.Find(id.Value) as BlockLocator;
    }

    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Writes an internal record into newly allocated space and returns its handle. The space holds
    /// the body, zero padding to a 64-byte boundary and a 16-byte trailer. Data records are
    /// delegated to WriteBlock, and SubnodeIndex returns null without writing. The handle id is the
    /// header's next-block counter plus 2; AdvanceNextBlock then raises the counter by 4, so a
    /// counter of 8 yields id 10 and leaves 12.
    /// </summary>
    internal BlockHandle SaveNode(IStorageRecord record) {
        BlockHandle handle = null;
        int size = 0;
        int padding = 0;
        uint crc = 0u;
        long offset;
        switch (record.Header) {
            case BorderStyle.Data:
                DataBlock dataBlock = (DataBlock)record;
                return WriteBlock(dataBlock.Data, true);
            case BorderStyle.Extended:
                BlockBuilder builder = (BlockBuilder)record;
                size = builder.EncodedSize();
                padding = GetPadding(size);
                // The 16 extra bytes hold the trailer; with padding the total is a multiple of 64,
                // e.g. a 40-byte body gets 8 bytes of padding for 64 in all.
                offset = allocator.AllocateSpace(size + padding + 16);
                writer.BaseStream.Seek(offset, SeekOrigin.Begin);
                writer.Write((byte)1);
                writer.Write((byte)1);
                writer.Write(builder.EntryCount());
                writer.Write(builder.DataSize());
                foreach (AddressPair id in builder.Blocks()) {
                    writer.Write(id.Value);
                }
                // Reader and writer share the stream, so seeking back size bytes reads the body
                // just written, and its CRC goes into the trailer.
                reader.BaseStream.Seek(-size, SeekOrigin.Current);
                crc = ByteUtil.ComputeCrc(reader.ReadBytes(size));
                handle = new BlockHandle(header.NextBlock() + 2ul, offset, header.GetFormatKind());
                break;
            case BorderStyle.DoubleExtended:
                BlockPage page = (BlockPage)record;
                size = page.EncodedSize();
                padding = GetPadding(size);
                offset = allocator.AllocateSpace(size + padding + 16);
                writer.BaseStream.Seek(offset, SeekOrigin.Begin);
                writer.Write((byte)1);
                writer.Write((byte)2);
                writer.Write(page.EntryCount());
                writer.Write(page.DataSize());
                foreach (AddressPair id in page.Blocks()) {
                    writer.Write(id.Value);
                }
                reader.BaseStream.Seek(-size, SeekOrigin.Current);
                crc = ByteUtil.ComputeCrc(reader.ReadBytes(size));
                handle = new BlockHandle(header.NextBlock() + 2ul, offset, header.GetFormatKind());
                break;
            case BorderStyle.SubnodeLeaf:
                RecordTable table = (RecordTable)record;
                size = table.ByteSize();
                padding = GetPadding(size);
                offset = allocator.AllocateSpace(size + padding + 16);
                writer.BaseStream.Seek(offset, SeekOrigin.Begin);
                writer.Write((byte)2);
                writer.Write((byte)0);
                // Entry count as two bytes, then four zero bytes, then one fixed-layout triple per
                // entry.
                writer.Write((ushort)table.GetEntries().Count);
                writer.Write(0);
                foreach (StreamLayout entry in table.GetEntries()) {
                    writer.Write((ulong)entry.Header.Id());
                    writer.Write(entry.FirstRegion.RawValue);
                    writer.Write(entry.SecondRegion.RawValue);
                }
                reader.BaseStream.Seek(-size, SeekOrigin.Current);
                crc = ByteUtil.ComputeCrc(reader.ReadBytes(size));
                handle = new BlockHandle(header.NextBlock() + 2ul, offset, header.GetFormatKind());
                break;
            case BorderStyle.SubnodeIndex:
                return null;
        }
        if (handle == null) {
            writer.Seek(-size, SeekOrigin.Current);
            writer.Write(new byte[size]);
        } else {
            // Padding first so the trailer ends the 64-byte-aligned block; the trailer holds the
            // length, a signature built from offset and id, the CRC and the id.
            writer.Write(new byte[padding]);
            // The trailer is also stored on the record, so the caller sees the same length,
            // signature, CRC and id.
            record.Metadata = new EntryLocation((ushort)record.ContentLength, ByteUtil.ComputeSignature(handle.Offset(), handle.Id()), crc, handle.Id());
            writer.Write(record.Metadata.FirstIndex());
            writer.Write(record.Metadata.SecondIndex());
            writer.Write(record.Metadata.Size());
            WriteId(record.Metadata.Owner().Value);
            AdvanceNextBlock();
            // Only subnode leaf tables are entered in the block tree here, with a starting count
            // of 2, the value below which TryShrinkItem frees a block.
            if (record.Header == BorderStyle.SubnodeLeaf) {
                PersistItem(new BlockLocator(handle, (ushort)size, 2));
            }
        }
        writer.Flush();
        return handle;
    }

    /// <summary>
    /// Writes a data block at the handle's offset: the body, zero padding, then a trailer of
    /// length, signature, CRC and id. The CRC is computed after the optional encoding, so it covers
    /// the bytes as stored. The cyclic encoding is keyed by the low 32 bits of the block id, which
    /// ReadDataBlock uses again to decode.
    /// </summary>
    internal void WriteData(byte[] data, BlockHandle handle, bool encode) {
        AddressPair id = handle.Id();
        long offset = handle.Offset();
        writer.BaseStream.Seek(offset, SeekOrigin.Begin);
        if (encode) {
            switch (header.FileKind()) {
                case DisplayMode2.Permute:
                    ByteUtil.Permute(data, true);
                    break;
                case DisplayMode2.Cyclic:
                    ByteUtil.Cycle(data, (uint)(id.Value & 0xFFFFFFFFul));
                    break;
            }
        }
        uint crc = ByteUtil.ComputeCrc(data);
        writer.Write(data);
        writer.Write(new byte[GetPadding(data.Length)]);
        writer.Write((ushort)data.Length);
        writer.Write(ByteUtil.ComputeSignature(offset, id));
        writer.Write(crc);
        WriteId(id.Value);
        writer.Flush();
    }

    /// <summary>
    /// Allocates and writes a data block and returns a handle with the current next-block counter
    /// as id. For 100 bytes, padding is 12 and 128 bytes are allocated. The counter is raised by 4
    /// afterwards, so the next block gets a different id.
    /// </summary>
    internal BlockHandle WriteBlock(byte[] data, bool encode) {
        int size = data.Length + GetPadding(data.Length) + 16;
        long offset = allocator.AllocateSpace(size);
        WriteDataAt(data, offset, encode);
        AddressPair id = new AddressPair(header.NextBlock(), header.GetFormatKind());
        BlockHandle handle = new BlockHandle(id.Value, offset, header.GetFormatKind());
        AdvanceNextBlock();
        return handle;
    }

    /// <summary>
    /// Bumps the per-type counter and adds an entry with the new id that shares the source node's
    /// data block.
    /// </summary>
    internal NodeId AddRecord(uint sourceId, ErrorCode2 type, uint parentId, ulong subnodeId) {
        IncrementCounter(type);
        NodeId id = CurrentRecordId(type);
        return AddEntry(sourceId, id.Id(), parentId, subnodeId);
    }

    /// <summary>
    /// The new entry reuses the source's data block id instead of copying it; raising the block's
    /// Flags keeps the block alive until every entry that refers to it has released it.
    /// </summary>
    internal NodeId AddEntry(uint sourceId, uint newId, uint parentId, ulong subnodeId) {
        IndexEntry source = GetEntry(new NodeId(sourceId));
        BlockLocator block = GetItem(source.DataBlock);
        nodeTree.Insert2(new IndexEntry(newId, block.Address.Id().Value, subnodeId, parentId, header.GetFormatKind()));
        nodeTree.Commit();
        block.Flags = (ushort)(block.Flags + 1);
        blockTree.Update(block);
        blockTree.Commit();
        return new NodeId(newId);
    }

    /// <summary>
    /// Like AddRecord, but the entry points at an existing handle and the block tree is left
    /// unchanged.
    /// </summary>
    internal NodeId AddLink(BlockHandle handle, ErrorCode2 type, NodeId parent, ulong subnodeId) {
        IncrementCounter(type);
        NodeId id = new NodeId(type, header.BlockTable()[(int)type]);
        nodeTree.Insert2(new IndexEntry(id, handle.Id(), subnodeId, parent, header.GetFormatKind()));
        nodeTree.Commit();
        return id;
    }

    internal BlockHandle WriteNewBlock(byte[] data, ErrorCode2 type) {
        IncrementCounter(type);
        BlockHandle handle = WriteBlock(data, true);
        PersistItem(new BlockLocator(handle, (ushort)data.Length, 2));
        return handle;
    }

    /// <summary>
    /// Reads the per-type counter without changing it; with a counter of 5 this gives id 5 and
    /// NextRecordId gives 6.
    /// </summary>
    internal NodeId CurrentRecordId(ErrorCode2 type) {
        return new NodeId(type, header.BlockTable()[(int)type]);
    }

    internal NodeId NextRecordId(ErrorCode2 type) {
        return new NodeId(type, header.BlockTable()[(int)type] + 1u);
    }

    /// <summary>
    /// The counters are 4-byte values in a table that starts at HeaderOffset, so type index 3 is
    /// written at HeaderOffset + 12. Memory and disk are updated together.
    /// </summary>
    internal void IncrementCounter(ErrorCode2 type) {
        header.BlockTable()[(int)type]++;
        writer.Seek(header.HeaderOffset() + 4 * (int)type, SeekOrigin.Begin);
        writer.Write(header.BlockTable()[(int)type]);
    }

    /// <summary>
    /// Points the entry at a new block, then MoveItem releases the old block and inserts the new
    /// one into the block tree.
    /// </summary>
    internal void UpdateItem(NodeId id, BlockLocator block) {
        IndexEntry entry = GetEntry(id);
        BlockLocator previous = GetItem(entry.DataBlock);
        entry.DataBlock = block.Address.Id();
        nodeTree.Update(entry);
        nodeTree.Commit();
        MoveItem(previous, block, true);
    }

    /// <summary>
    /// The new block must already be in the block tree; MoveItem is called with isNew false, so
    /// only the old block is released.
    /// </summary>
    internal void ReplaceItemRef(NodeId id, AddressPair blockId) {
        BlockLocator block = GetItem(blockId);
        IndexEntry entry = GetEntry(id);
        BlockLocator previous = GetItem(entry.DataBlock);
        entry.DataBlock = block.Address.Id();
        nodeTree.Update(entry);
        nodeTree.Commit();
        MoveItem(previous, block, false);
    }

    /// <summary>
    /// Same as ReplaceItemRef, but the subnode reference is also replaced in the same node-tree
    /// update.
    /// </summary>
    internal void ReplaceEntryRefs(NodeId id, AddressPair blockId, AddressPair subnodeId) {
        BlockLocator block = GetItem(blockId);
        IndexEntry entry = GetEntry(id);
        BlockLocator previous = GetItem(entry.DataBlock);
        entry.DataBlock = block.Address.Id();
        entry.SubnodeBlock = subnodeId;
        nodeTree.Update(entry);
        nodeTree.Commit();
        MoveItem(previous, block, false);
    }

    internal void PersistEntry(IndexEntry entry) {
        nodeTree.Update(entry);
        nodeTree.Commit();
    }

    /// <summary>
    /// Points the entry at the given block and inserts that block into the block tree.
    /// </summary>
    internal void WriteItem(NodeId id, BlockLocator block, bool isNew) {
        IndexEntry entry = GetEntry(id);
        entry.DataBlock = block.Address.Id();
        nodeTree.Update(entry);
        nodeTree.Commit();
        if (!isNew) {
            BlockLocator previous = GetItem(entry.DataBlock);
            blockTree.DeleteKey(previous.Address.Id().Value);
        }
        blockTree.Insert2(block);
        blockTree.Commit();
    }

    /// <summary>
    /// Releases one use of the previous block. A count above 2 means other entries still use it, so
    /// it is decremented and kept; at 2 or below its key is removed. For example, 3 becomes 2 and
    /// stays, while 2 is deleted. With isNew the new block is inserted afterwards.
    /// </summary>
    internal void MoveItem(BlockLocator previous, BlockLocator block, bool isNew) {
        if (previous.Flags > 2) {
            if (isNew) {
                block.Flags = 2;
            }
            previous.Flags = (ushort)(previous.Flags - 1);
            blockTree.Update(previous);
            blockTree.Commit();
        } else {
            blockTree.DeleteKey(previous.Address.Id().Value);
        }
        if (isNew) {
            blockTree.Insert2(block);
            blockTree.Commit();
        }
    }

    internal void PersistEntryNode(IndexEntry entry) {
        nodeTree.Insert2(entry);
        nodeTree.Commit();
    }

    internal void PersistItem(BlockLocator block) {
        blockTree.Insert2(block);
        blockTree.Commit();
    }

    /// <summary>
    /// The record is loaded before the node entry is removed, while its locator can still be found;
    /// Release then lets the record free the blocks it owns.
    /// </summary>
    internal void DeleteEntry(NodeId id) {
        IndexEntry entry = GetEntry(id);
        BlockLocator block = GetItem(entry.DataBlock);
        IStorageRecord record = LoadPageNode(block);
        nodeTree.DeleteKey(id.Id());
        nodeTree.Commit();
        record.Release(this);
    }

    /// <summary>
    /// Frees the bytes given by the stored trailer length plus the padding read with the record, so
    /// the freed range matches what was allocated.
    /// </summary>
    internal bool TryRemoveItem(AddressPair id) {
        BlockLocator block = GetItem(id);
        IStorageRecord record = LoadPageNode(block);
        int padding = 0;
        if (record.Padding != null) {
            padding = record.Padding.Length;
        }
        return TryShrinkItem(block, record.Metadata.FirstIndex(), padding);
    }

    /// <summary>
    /// Decrements the use count. Below 2 the block leaves the tree, its allocation bits are cleared
    /// for size + padding + 16 bytes, and true is returned. A 100-byte body with 12 bytes of
    /// padding frees 128 bytes, which is 2 slots.
    /// </summary>
    internal bool TryShrinkItem(BlockLocator block, ushort size, int padding) {
        block.Flags = (ushort)(block.Flags - 1);
        if (block.Flags < 2) {
            blockTree.DeleteKey(block.Address.Id().Value);
            int total = size + padding + 16;
            allocator.MarkSlots(total, block.Address.Offset());
            blockTree.Commit();
            return true;
        }
        blockTree.Update(block);
        blockTree.Commit();
        return false;
    }

    /// <summary>
    /// Like DeleteEntry, and also releases the subnode block when the entry has a non-zero subnode
    /// id.
    /// </summary>
    internal void RemoveEntry(NodeId id) {
        IndexEntry entry = GetEntry(id);
        BlockLocator block = GetItem(entry.DataBlock);
        IStorageRecord record = LoadPageNode(block);
        nodeTree.DeleteKey(id.Id());
        nodeTree.Commit();
        record.Release(this);
        if (entry.SubnodeBlock != null && entry.SubnodeBlock.Value != 0ul) {
            BlockLocator subnode = GetItem(entry.SubnodeBlock);
            IStorageRecord subnodeRecord = LoadPageNode(subnode);
            subnodeRecord.Release(this);
        }
    }

    /// <summary>
    /// Writes the data as a new block registered with count 2. WriteNewBlock has already raised the
    /// type counter, so the id in the result is that raised value plus one.
    /// </summary>
    internal StreamLayout CreateReference(byte[] data, AddressPair subnodeId, ErrorCode2 type) {
        if (data == null) {
            throw new ArgumentNullException("data");
        }
        if (subnodeId == null) {
            subnodeId = new AddressPair();
        }
        BlockHandle handle = WriteNewBlock(data, type);
        NodeId id = NextRecordId(type);
        return new StreamLayout(id.Id(), handle.Id().RawValue, subnodeId.RawValue, Version);
    }

    /// <summary>
    /// Same id rule as CreateReference, but no data is written; the result refers to an existing
    /// handle.
    /// </summary>
    internal StreamLayout CreateReferenceAt(BlockHandle newBref, AddressPair subnodeId, ErrorCode2 type) {
        if (newBref == null) {
            throw new ArgumentNullException("newBref");
        }
        if (subnodeId == null) {
            subnodeId = new AddressPair();
        }
        IncrementCounter(type);
        NodeId id = NextRecordId(type);
        return new StreamLayout(id.Id(), newBref.Id().RawValue, subnodeId.RawValue, Version);
    }

    /// <summary>
    /// A null subnode becomes an empty address, and a null parent becomes node 0. The data block is
    /// written, indexed by node id, and registered in the block tree with count 2.
    /// </summary>
    internal IndexEntry AddNode(byte[] data, NodeId id, NodeId parent, AddressPair subnodeId) {
        if (data == null) {
            throw new ArgumentNullException("data");
        }
        if (subnodeId == null) {
            subnodeId = new AddressPair();
        }
        if (parent == null) {
            parent = new NodeId(0u);
        }
        BlockHandle handle = WriteBlock(data, true);
        IndexEntry entry = new IndexEntry(id, handle.Id(), subnodeId.Value, parent, Version);
        nodeTree.Insert2(entry);
        nodeTree.Commit();
        PersistItem(new BlockLocator(handle, (ushort)data.Length, 2));
        return entry;
    }

    /// <summary>
    /// Two header CRCs: one over the 471 bytes from offset 8, stored at offset 4, and one over the
    /// 516 bytes from offset 8, stored at offset 524. Neither range includes either stored CRC, so
    /// the order of the two steps does not change the result.
    /// </summary>
    internal void FixChecksums() {
        reader.BaseStream.Seek(8L, SeekOrigin.Begin);
        byte[] data = reader.ReadBytes(471);
        uint crc = ByteUtil.ComputeCrc(data);
        writer.Seek(4, SeekOrigin.Begin);
        writer.Write(crc);
        writer.Flush();
        reader.BaseStream.Seek(8L, SeekOrigin.Begin);
        data = reader.ReadBytes(516);
        crc = ByteUtil.ComputeCrc(data);
        writer.Seek(524, SeekOrigin.Begin);
        writer.Write(crc);
        writer.Flush();
    }

    /// <summary>
    /// Bytes needed so that length + 16 reaches the next multiple of 64: length 48 gives 0, and
    /// length 49 gives 65, which rounds up to 128, so 63. Decimal is used for Math.Ceiling.
    /// </summary>
    private static int GetPadding(int length) {
        return (int)(Math.Ceiling((length + 16) / new decimal(64)) * new decimal(64)) - (length + 16);
    }

    /// <summary>
    /// Reader and writer wrap the same stream, so closing either closes it. The fields are nulled
    /// so any later call fails instead of using a closed stream.
    /// </summary>
    private void Dispose(bool disposing) {
        if (disposing) {
            if (reader != null) {
                reader.Close();
            }
            if (writer != null) {
                writer.Close();
            }
        }
        reader = null;
        writer = null;
    }

    private BinaryReader GetReader() {
        return reader;
    }

    private BinaryWriter GetWriter() {
        return writer;
    }

    /// <summary>
    /// Reuses an existing reader or writer if one is set, reads the header, then builds both trees
    /// from the root handles stored in it.
    /// </summary>
    private void Open(Stream stream) {
        if (stream == null) {
            throw new ArgumentNullException("stream");
        }
        if (!stream.CanRead) {
            throw new InvalidOperationException("The stream can not be read.");
        }
        if (reader == null) {
            reader = new BinaryReader(stream);
        }
        if (stream.CanWrite && writer == null) {
            writer = new BinaryWriter(stream);
        }
        lastPageIndex = 0L;
        header = ReadHeader();
        blockTree = new DataStore.KeyTree(this, header.RootInfo().BlockTreeRoot);
        nodeTree = new DataStore.KeyTree(this, header.RootInfo().NodeTreeRoot);
        allocator = new DataStore.BlockAllocator(this);
    }

    /// <summary>
    /// Writes one 512-byte page: an 8-byte preamble, 119 (Unicode) or 120 four-byte entries where
    /// only the first is non-zero, 12 zero bytes, then a trailer with kind byte 134 twice and the
    /// page's own offset 16896. Both widths add up to 512: 8+476+12+8+8 and 8+480+12+8+4.
    /// </summary>
    private void WriteDensityList(VisibilityLevel format) {
        writer.Write((byte)0);
        writer.Write((byte)1);
        writer.Write((ushort)0);
        writer.Write(1);
        int count = format == VisibilityLevel.Unicode ? 119 : 120;
        for (int i = 0; i < count; i++) {
            if (i == 0) {
                writer.Write(4160749568u);
            } else {
                writer.Write(0);
            }
        }
        writer.Write(new byte[12]);
        writer.Write((byte)134);
        writer.Write((byte)134);
        writer.Write((ushort)0);
        writer.Write(0);
        if (format != VisibilityLevel.Unicode) {
            writer.Write(16896u);
        } else {
            writer.Write(16896ul);
        }
    }

    /// <summary>
    /// Writes a 512-byte map page at the current position. The allocation map starts with two 0xFF
    /// bytes, the page map is all 0xFF, and other kinds are zero. The Ansi body gets a 4-byte zero
    /// prefix, so its 500 bytes plus a 12-byte trailer and the 496 Unicode bytes plus a 16-byte
    /// trailer both make 512. The trailer ends with the page's own offset, which FindSlot later
    /// reads as the page address.
    /// </summary>
    private void WriteMapPage(CustomPropertyId kind, VisibilityLevel format) {
        ulong position = (ulong)writer.BaseStream.Position;
        byte[] data = new byte[496];
        if (kind == CustomPropertyId.AllocationMap) {
            data[0] = 255;
            data[1] = 255;
        } else if (kind == CustomPropertyId.PageMap) {
            for (int i = 0; i < data.Length; i++) {
                data[i] = 255;
            }
        }
        if (format == VisibilityLevel.Ansi) {
            data = ByteUtil.Combine(new byte[4], data);
        }
        uint crc = ByteUtil.ComputeCrc(data);
        writer.Write(data);
        writer.Write((byte)kind);
        writer.Write((byte)kind);
        writer.Write((ushort)0);
        writer.Write(crc);
        if (format != VisibilityLevel.Unicode) {
            writer.Write((uint)position);
        } else {
            writer.Write(position);
        }
    }

    /// <summary>
    /// Writes the root fields in the format's width. The two zero root handles take 8 bytes each
    /// for Ansi (4-byte id and offset) and 16 bytes each for Unicode, which is why decimal zeros
    /// are used there.
    /// </summary>
    private void WriteRootStructure(VisibilityLevel format) {
        writer.Write(0);
        if (format != VisibilityLevel.Unicode) {
            writer.Write(271360u);
            writer.Write(17408u);
            writer.Write(241536u);
            writer.Write(0u);
            writer.Write(0ul);
            writer.Write(0ul);
        } else {
            writer.Write(271360ul);
            writer.Write(17408ul);
            writer.Write(241536ul);
            writer.Write(0ul);
            writer.Write(0m);
            writer.Write(0m);
        }
        writer.Write((byte)2);
        writer.Write((byte)0);
        writer.Write((ushort)0);
    }

    /// <summary>
    /// Writes a fresh header from offset 0. The checksum is left 0 for FixChecksums, and the
    /// version code is 23 or 15 depending on format. The 32 counters are 1024 except at indexes 3,
    /// 4 and 8, and the 64 all-ones words match the two 128-byte blocks that ReadHeader skips.
    /// </summary>
    private void WriteHeader(VisibilityLevel format) {
        if (writer.BaseStream.Position != 0L) {
            writer.Seek(0, SeekOrigin.Begin);
        }
        writer.Write(1313096225);
        writer.Write(0);
        writer.Write((ushort)19795);
        writer.Write((ushort)(format == VisibilityLevel.Unicode ? 23 : 15));
        writer.Write((ushort)19);
        writer.Write((byte)1);
        writer.Write((byte)1);
        writer.Write(0ul);
        if (format != VisibilityLevel.Unicode) {
            writer.Write(4u);
            writer.Write(2u);
        } else {
            writer.Write(4294967300ul);
            writer.Write(2ul);
        }
        writer.Write(36);
        for (int i = 0; i < 32; i++) {
            switch (i) {
                case 3:
                    writer.Write(16384);
                    break;
                case 4:
                    writer.Write(65536);
                    break;
                case 8:
                    writer.Write(32768);
                    break;
                default:
                    writer.Write(1024);
                    break;
            }
        }
        if (format == VisibilityLevel.Unicode) {
            writer.Write(0L);
        }
        WriteRootStructure(format);
        if (format == VisibilityLevel.Unicode) {
            writer.Write(0);
        }
        for (int i = 0; i < 64; i++) {
            writer.Write(uint.MaxValue);
        }
        writer.Write((byte)128);
        writer.Write((byte)1);
        writer.Write((ushort)0);
        if (format != VisibilityLevel.Unicode) {
            writer.Write(0L);
            writer.Write(0);
        } else {
            writer.Write(4ul);
            writer.Write(0);
        }
        for (int i = 0; i < 9; i++) {
            writer.Write(0);
        }
    }

    /// <summary>
    /// Parses the header in file order. Unicode files have wider id fields and fields in different
    /// places, so the two branches are not interchangeable. After the CRC check the stream position
    /// is restored, so reading continues after the header. An invalid CRC throws.
    /// </summary>
    private FileHeader ReadHeader() {
        FileHeader result = new FileHeader();
        result.MagicNumber(reader.ReadUInt32());
        result.Checksum(reader.ReadUInt32());
        result.HeaderMarker(reader.ReadUInt16());
        result.VersionCode(reader.ReadUInt16());
        result.ClientVersion(reader.ReadUInt16());
        result.PlatformCreate(reader.ReadByte());
        result.PlatformAccess(reader.ReadByte());
        reader.ReadUInt32();
        reader.ReadUInt32();
        // For Ansi this 4-byte field is taken as the next-block counter; Unicode reads its counter
        // later and stores an 8-byte end-of-file value here.
        if (result.GetFormatKind() != VisibilityLevel.Unicode) {
            result.NextBlock(reader.ReadUInt32());
        } else {
            result.FileEofOffset(reader.ReadUInt64());
        }
        result.BidNext(result.GetFormatKind() == VisibilityLevel.Unicode ? reader.ReadUInt64() : reader.ReadUInt32());
        result.RootSize(reader.ReadUInt32());
        result.BlockTable(new uint[32]);
        for (int i = 0; i < 32; i++) {
            result.BlockTable()[i] = reader.ReadUInt32();
        }
        if (result.GetFormatKind() != VisibilityLevel.Unicode) {
            result.RootInfo(ReadRootInfo(result.GetFormatKind()));
            reader.ReadBytes(128);
            reader.ReadBytes(128);
            result.Signature(reader.ReadByte());
            result.FileKind((DisplayMode2)reader.ReadByte());
            reader.ReadUInt16();
            reader.ReadUInt16();
            reader.ReadBytes(8);
            reader.ReadUInt32();
            reader.ReadBytes(3);
            reader.ReadByte();
            reader.ReadBytes(32);
        } else {
            reader.ReadUInt64();
            result.RootInfo(ReadRootInfo(result.GetFormatKind()));
            result.AppleFlags(reader.ReadUInt32());
            reader.ReadBytes(128);
            reader.ReadBytes(128);
            result.Signature(reader.ReadByte());
            result.FileKind((DisplayMode2)reader.ReadByte());
            reader.ReadUInt16();
            result.NextBlock(reader.ReadUInt64());
            result.HeaderCrc(reader.ReadUInt32());
            reader.ReadBytes(3);
            reader.ReadByte();
            reader.ReadBytes(32);
        }
        long position = reader.BaseStream.Position;
        if (!result.VerifyChecksum(reader)) {
            throw new Exception("Header CRC is not valid !");
        }
        reader.BaseStream.Seek(position, SeekOrigin.Begin);
        return result;
    }

    private AddressPair ReadAddress() {
        return new AddressPair(ReadId(), header.GetFormatKind());
    }

    private ulong ReadId() {
        if (header.GetFormatKind() != VisibilityLevel.Unicode) {
            return reader.ReadUInt32();
        }
        return reader.ReadUInt64();
    }

    /// <summary>
    /// Reads the root fields: file end, last allocation map, free counts and the two tree root
    /// handles. It also records the stream position of the AMapLast field and of the validity byte.
    /// </summary>
    private PageInfo ReadRootInfo(VisibilityLevel format) {
        PageInfo info = new PageInfo();
        reader.ReadUInt32();
        info.FileEof = format == VisibilityLevel.Unicode ? reader.ReadUInt64() : reader.ReadUInt32();
        info.AMapLast = format == VisibilityLevel.Unicode ? reader.ReadUInt64() : reader.ReadUInt32();
        info.AMapLastPosition = reader.BaseStream.Position;
        info.AMapFree = format == VisibilityLevel.Unicode ? reader.ReadUInt64() : reader.ReadUInt32();
        info.PMapFree = format == VisibilityLevel.Unicode ? reader.ReadUInt64() : reader.ReadUInt32();
        ulong id = format == VisibilityLevel.Unicode ? reader.ReadUInt64() : reader.ReadUInt32();
        long offset = format == VisibilityLevel.Unicode ? reader.ReadInt64() : reader.ReadInt32();
        info.NodeTreeRoot = new BlockHandle(id, offset, format);
        id = format == VisibilityLevel.Unicode ? reader.ReadUInt64() : reader.ReadUInt32();
        offset = format == VisibilityLevel.Unicode ? reader.ReadInt64() : reader.ReadInt32();
        info.BlockTreeRoot = new BlockHandle(id, offset, format);
        info.ValidFlagPosition = reader.BaseStream.Position;
        info.AMapValid = (DisplayMode)reader.ReadByte();
        reader.ReadByte();
        reader.ReadUInt16();
        return info;
    }

    /// <summary>
    /// Page trailers store the id before the CRC for Ansi and after it for Unicode;
    /// BlockAllocator.WriteMapPage writes the same order.
    /// </summary>
    private DirectoryEntryData ReadPageTrailer() {
        DirectoryEntryData trailer = new DirectoryEntryData();
        trailer.Color = (CustomPropertyId)reader.ReadByte();
        trailer.Kind = (CustomPropertyId)reader.ReadByte();
        trailer.NameLength = reader.ReadUInt16();
        if (header.GetFormatKind() != VisibilityLevel.Unicode) {
            trailer.Link = ReadAddress();
            trailer.Size = reader.ReadUInt32();
        } else {
            trailer.Size = reader.ReadUInt32();
            trailer.Link = ReadAddress();
        }
        return trailer;
    }

    /// <summary>
    /// Same field-order rule as ReadPageTrailer, applied to block trailers: length, signature, then
    /// id/CRC by format.
    /// </summary>
    private EntryLocation ReadBlockTrailer() {
        ushort length = reader.ReadUInt16();
        ushort signature = reader.ReadUInt16();
        uint crc;
        AddressPair id;
        if (header.GetFormatKind() != VisibilityLevel.Unicode) {
            id = ReadAddress();
            crc = reader.ReadUInt32();
        } else {
            crc = reader.ReadUInt32();
            id = ReadAddress();
        }
        return new EntryLocation(length, signature, crc, id);
    }

    /// <summary>
    /// LoadPageNode has already sought to the block, so this relative seek lands on the same
    /// offset. The padding is what rounds length plus trailer to 64: a 100-byte Unicode block gives
    /// 116, so 12 bytes; with Ansi's 12-byte trailer, 112 gives 16 bytes.
    /// </summary>
    private DataBlock ReadDataBlock(BlockLocator block) {
        long delta = block.Address.Offset() - reader.BaseStream.Position;
        reader.BaseStream.Seek(delta, SeekOrigin.Current);
        byte[] data = reader.ReadBytes(block.Length);
        if (header.FileKind() == DisplayMode2.Permute) {
            ByteUtil.Permute(data, false);
        } else if (header.FileKind() == DisplayMode2.Cyclic) {
            ByteUtil.Cycle(data, (uint)(block.Address.Id().Value & 0xFFFFFFFFul));
        }
        byte[] padding = null;
        int trailerSize = Version == VisibilityLevel.Unicode ? 16 : 12;
        if ((block.Length + trailerSize) % 64 != 0) {
            padding = reader.ReadBytes(((block.Length + trailerSize) / 64 + 1) * 64 - (block.Length + trailerSize));
        }
        EntryLocation trailer = ReadBlockTrailer();
        return new DataBlock(data, padding, trailer);
    }

    /// <summary>
    /// Seeks back to the block start because LoadPageNode has already consumed the two type bytes.
    /// Then it reads the header, EntryCount block ids, the padding and the trailer.
    /// </summary>
    private BlockBuilder ReadBlockBuilder(BlockLocator block) {
        reader.BaseStream.Seek(block.Address.Offset(), SeekOrigin.Begin);
        BlockBuilder builder = new BlockBuilder();
        builder.BlockType(reader.ReadByte());
        builder.Level(reader.ReadByte());
        builder.EntryCount(reader.ReadUInt16());
        builder.DataSize(reader.ReadUInt32());
        for (int i = 0; i < builder.EntryCount(); i++) {
            builder.Blocks().Add(new AddressPair(ReadId(), header.GetFormatKind()));
        }
        if ((block.Length + 16) % 64 != 0) {
            builder.Padding(reader.ReadBytes(((block.Length + 16) / 64 + 1) * 64 - (block.Length + 16)));
        }
        builder.Metadata(ReadBlockTrailer());
        return builder;
    }

    private BlockPage ReadBlockPage(BlockLocator block) {
        reader.BaseStream.Seek(block.Address.Offset(), SeekOrigin.Begin);
        BlockPage page = new BlockPage();
        page.MajorVersion(reader.ReadByte());
        page.MinorVersion(reader.ReadByte());
        page.EntryCount(reader.ReadUInt16());
        page.DataSize(reader.ReadUInt32());
        for (int i = 0; i < page.EntryCount(); i++) {
            page.Blocks().Add(new AddressPair(ReadId(), header.GetFormatKind()));
        }
        if ((block.Length + 16) % 64 != 0) {
            page.Payload(reader.ReadBytes(((block.Length + 16) / 64 + 1) * 64 - (block.Length + 16)));
        }
        page.Metadata(ReadBlockTrailer());
        return page;
    }

    /// <summary>
    /// A 4-byte node id, 4 more bytes skipped for Unicode, then two ids in the format's width.
    /// </summary>
    private StreamLayout ReadLayoutEntry() {
        uint id = reader.ReadUInt32();
        if (header.GetFormatKind() == VisibilityLevel.Unicode) {
            reader.ReadUInt32();
        }
        ulong first = ReadId();
        ulong second = ReadId();
        return new StreamLayout(id, first, second, header.GetFormatKind());
    }

    /// <summary>
    /// The 4 skipped bytes come before the entries for Unicode and after them for Ansi, matching
    /// each layout.
    /// </summary>
    private RecordTable ReadRecordTable(BlockLocator block) {
        reader.BaseStream.Seek(block.Address.Offset(), SeekOrigin.Begin);
        RecordTable table = new RecordTable();
        table.FormatVersion(reader.ReadByte());
        table.ReservedByte(reader.ReadByte());
        table.EntryCount(reader.ReadUInt16());
        if (header.GetFormatKind() == VisibilityLevel.Unicode) {
            reader.ReadUInt32();
        }
        for (int i = 0; i < table.EntryCount(); i++) {
            table.AddEntry(ReadLayoutEntry());
        }
        if (header.GetFormatKind() == VisibilityLevel.Ansi) {
            reader.ReadUInt32();
        }
        if ((block.Length + 16) % 64 != 0) {
            table.RawData(reader.ReadBytes(((block.Length + 16) / 64 + 1) * 64 - (block.Length + 16)));
        }
        table.RootNode(ReadBlockTrailer());
        return table;
    }

    /// <summary>
    /// Unicode stores the id, 4 skipped bytes, then an 8-byte block id; Ansi stores the 4-byte
    /// block id first.
    /// </summary>
    private SectionEntry ReadSectionEntry() {
        uint id;
        ulong blockId;
        if (header.GetFormatKind() == VisibilityLevel.Unicode) {
            id = reader.ReadUInt32();
            reader.ReadUInt32();
            blockId = reader.ReadUInt64();
        } else {
            blockId = reader.ReadUInt32();
            id = reader.ReadUInt32();
        }
        return new SectionEntry(id, blockId, header.GetFormatKind());
    }

    private ArchiveIndex ReadArchiveIndex(BlockLocator block) {
        reader.BaseStream.Seek(block.Address.Offset(), SeekOrigin.Begin);
        ArchiveIndex index = new ArchiveIndex();
        index.Revision = reader.ReadByte();
        index.Kind = reader.ReadByte();
        index.Width = reader.ReadUInt16();
        reader.ReadUInt32();
        for (int i = 0; i < index.Width; i++) {
            index.Entries.Add(ReadSectionEntry());
        }
        if ((block.Length + 16) % 64 != 0) {
            index.Payload = reader.ReadBytes(((block.Length + 16) / 64 + 1) * 64 - (block.Length + 16));
        }
        index.Source = ReadBlockTrailer();
        return index;
    }

    /// <summary>
    /// Uses the current next-block counter as the id in the trailer; the caller advances the
    /// counter afterwards.
    /// </summary>
    private void WriteDataAt(byte[] data, long offset, bool encode) {
        BlockHandle handle = new BlockHandle(header.NextBlock(), offset, header.GetFormatKind());
        WriteData(data, handle, encode);
    }

    /// <summary>
    /// Ids take 8 bytes for Unicode and are truncated to 4 bytes otherwise; WriteOffset and
    /// WriteHandle use the same width rule.
    /// </summary>
    private void WriteId(ulong value) {
        if (header.GetFormatKind() == VisibilityLevel.Unicode) {
            writer.Write(value);
            return;
        }
        writer.Write((uint)value);
    }

    private void WriteOffset(long value) {
        if (header.GetFormatKind() == VisibilityLevel.Unicode) {
            writer.Write(value);
            return;
        }
        writer.Write((int)value);
    }

    private void WriteHandle(BlockHandle handle) {
        if (header.GetFormatKind() == VisibilityLevel.Unicode) {
            writer.Write(handle.Id().Value);
            writer.Write(handle.Offset());
            return;
        }
        writer.Write((int)handle.Id().Value);
        writer.Write((int)handle.Offset());
    }

    /// <summary>
    /// Raises the next-block counter by 4 and writes it at CrcOffset in the header, e.g. 8 becomes
    /// 12.
    /// </summary>
    private void AdvanceNextBlock() {
        writer.Seek(header.CrcOffset(), SeekOrigin.Begin);
        header.NextBlock(header.NextBlock() + 4ul);
        WriteId(header.NextBlock());
    }

    /// <summary>
    /// Copy-on-write B-tree stored in 512-byte pages. Every change rewrites each node on the path
    /// from leaf to root into new pages and queues the old page offsets; Commit frees them and
    /// writes the new root handle to the header.
    /// </summary>
    private class KeyTree {
        private readonly BinaryReader reader;
        private readonly BinaryWriter writer;
        private readonly DataStore store;
        private readonly DataStore.BlockAllocator allocator;
        private DirectoryNode rootNode;
        private BlockHandle rootHandle;
        /// <summary>
        /// Offsets of pages replaced since the last Commit; they stay allocated until Commit clears
        /// their map bits.
        /// </summary>
        private readonly List<long> freedPages = new List<long>();

        /// <summary>
        /// Builds a new tree: an empty leaf and a level-1 root with one key pointing at it, 4 for
        /// the block tree and 33 for the node tree.
        /// </summary>
        public KeyTree(DataStore store, CustomPropertyId kind) {
            this.store = store;
            reader = store.GetReader();
            writer = store.GetWriter();
            allocator = new DataStore.BlockAllocator(store);
            CreateEmpty(kind);
        }

        public KeyTree(DataStore store, BlockHandle root) {
            this.store = store;
            reader = store.GetReader();
            writer = store.GetWriter();
            rootHandle = root;
            rootNode = ReadNode(root);
            allocator = new DataStore.BlockAllocator(store);
        }

        public IEndpointProvider Find(ulong key) {
            return FindIn(rootNode, key);
        }

        public void DeleteKey(ulong key) {
            Dictionary<byte, DirectoryNode> path = GetPath(key);
            DeletePath(path, key);
        }

        /// <summary>
        /// Inserts an entry by walking the path from leaf (level 0) up to root. After the level
        /// where the item fits, each higher node only has its pointer to the old child id replaced
        /// with the new handle and is rewritten. A full node gets the item added in key order and
        /// is split into left and right pages, and a key for the right page becomes the item
        /// offered to the next level. When the split reaches the top of the path above the leaf, a
        /// new root one level higher holds both halves.
        /// </summary>
        public void Insert2(IEndpointProvider entry) {
            Dictionary<byte, DirectoryNode> path = GetPath(entry.Timestamp);
            bool inserted = false;
            BlockHandle handle = null;
            BlockHandle splitHandle = null;
            AddressPair previousId = null;
            CustomPropertyId kind = rootNode.Data.Color;
            IEndpointProvider item = null;
            for (byte level = 0; level < path.Count; level++) {
                DirectoryNode node = path[level];
                if (level == 0) {
                    item = entry;
                }
                if (inserted) {
                    for (int i = 0; i < node.ChildCount; i++) {
                        KeyEntry child = (KeyEntry)node.Children[i];
                        if (child.ChildHandle.Id().RawValue == previousId.RawValue) {
                            child.ChildHandle = handle;
                            break;
                        }
                    }
                    handle = WriteNode(node);
                    freedPages.Add(node.ContentStore.Offset());
                } else {
                    if (splitHandle != null) {
                        for (int i = 0; i < node.ChildCount; i++) {
                            KeyEntry child = (KeyEntry)node.Children[i];
                            if (child.ChildHandle.Id().RawValue == previousId.RawValue) {
                                child.ChildHandle = handle;
                                break;
                            }
                        }
                    }
                    if (inserted = TryInsert(node, item)) {
                        handle = WriteNode(node);
                        freedPages.Add(node.ContentStore.Offset());
                    } else {
                        bool placed = false;
                        for (int i = 0; i < node.GetRightSiblingFlags(); i++) {
                            if (node.Children[i].Timestamp > item.Timestamp) {
                                node.Children.Insert(i, item);
                                placed = true;
                                break;
                            }
                        }
                        if (!placed) {
                            node.Children.Add(item);
                        }
                        DirectoryNode left = new DirectoryNode(kind, level, store.Version);
                        DirectoryNode right = new DirectoryNode(kind, level, store.Version);
                        for (int i = 0; i < node.Children.Count; i++) {
                            if (i >= node.ChildCount / 2) {
                                right.Children.Add(node.Children[i]);
                            } else {
                                left.Children.Add(node.Children[i]);
                            }
                        }
                        handle = WriteNode(left);
                        freedPages.Add(node.ContentStore.Offset());
                        splitHandle = WriteNode(right);
                        item = new KeyEntry(right.Children[0].Timestamp, splitHandle);
                        if (level != 0 && level == (byte)(path.Count - 1)) {
                            DirectoryNode newRoot = new DirectoryNode(kind, (byte)(level + 1), store.Version);
                            newRoot.Children.Add(new KeyEntry(node.Children[0].Timestamp, handle));
                            newRoot.Children.Add(item);
                            handle = WriteNode(newRoot);
                        }
                    }
                }
                // The id of the page just replaced; the parent uses it to find the pointer to
                // update.
                previousId = node.Data.Link;
            }
            rootHandle = handle;
            rootNode = ReadNode(rootHandle);
        }

        /// <summary>
        /// Replaces the leaf entry with the same key and rewrites the whole path. Each parent's
        /// pointer to the old child id is swapped for the new handle, so the new root reaches the
        /// new leaf.
        /// </summary>
        public void Update(IEndpointProvider entry) {
            Dictionary<byte, DirectoryNode> path = GetPath(entry.Timestamp);
            AddressPair previousId = null;
            BlockHandle handle = null;
            for (byte level = 0; level < path.Count; level++) {
                DirectoryNode node = path[level];
                if (level == 0) {
                    for (int i = 0; i < node.ChildCount; i++) {
                        if (node.Children[i].Timestamp == entry.Timestamp) {
                            node.Children[i] = entry;
                            break;
                        }
                    }
                } else {
                    for (int i = 0; i < node.ChildCount; i++) {
                        KeyEntry child = (KeyEntry)node.Children[i];
                        if (child.ChildHandle.Id().RawValue == previousId.RawValue) {
                            child.ChildHandle = handle;
                            break;
                        }
                    }
                }
                previousId = node.ContentStore.Id();
                handle = WriteNode(node);
                freedPages.Add(node.ContentStore.Offset());
            }
            rootHandle = handle;
            rootNode = ReadNode(rootHandle);
        }

        /// <summary>
        /// Must follow each Insert2, Update or DeleteKey: it clears 512 bytes of map bits per
        /// replaced page and writes the current root handle. Without it, old pages stay allocated
        /// and the stored root stays the old one.
        /// </summary>
        public void Commit() {
            foreach (long offset in freedPages) {
                allocator.MarkSlots(512, offset);
            }
            freedPages.Clear();
            SaveRoot(rootHandle);
        }

        public List<IndexEntry> Search(NodeId parent, ErrorCode2 type) {
            List<IndexEntry> results = new List<IndexEntry>();
            SearchIn(rootNode, parent, type, results);
            return results;
        }

        /// <summary>
        /// Returns the child with an exact key match, or else the one with the largest key below
        /// it. With keys 4, 40 and 90, searching 50 gives 40, and searching 2 gives null.
        /// </summary>
        private static KeyEntry FindChild(DirectoryNode node, ulong key) {
            KeyEntry result = null;
            foreach (IEndpointProvider item in node.Children) {
                KeyEntry entry = (KeyEntry)item;
                if (entry.Key == key) {
                    result = entry;
                    break;
                }
                if (entry.Key < key && (result == null || entry.Key > result.Key)) {
                    result = entry;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns false when the node already holds its maximum count. Otherwise it inserts before
        /// the first larger key, or at the end, so children stay sorted.
        /// </summary>
        private bool TryInsert(DirectoryNode node, IEndpointProvider item) {
            if (node.ChildCount == node.GetRightSiblingFlags()) {
                return false;
            }
            for (int i = 0; i < node.ChildCount; i++) {
                if (node.Children[i].Timestamp > item.Timestamp) {
                    node.Children.Insert(i, item);
                    return true;
                }
            }
            node.Children.Add(item);
            return true;
        }

        private void CreateEmpty(CustomPropertyId kind) {
            DirectoryNode leaf = new DirectoryNode(kind, 0, store.Version);
            BlockHandle leafHandle = WriteNode(leaf);
            DirectoryNode root = new DirectoryNode(kind, 1, store.Version);
            IList<IEndpointProvider> children = root.Children;
            long firstKey = kind == CustomPropertyId.BlockTree ? 4L : 33L;
            children.Add(new KeyEntry((ulong)firstKey, leafHandle));
            rootHandle = WriteNode(root);
            rootNode = ReadNode(rootHandle);
            SaveRoot(rootHandle);
        }

        /// <summary>
        /// Raises BidNext until it is even: 6 goes to 8 through the odd 7, and 7 goes to 8. The new
        /// value is written at TrailerOffset.
        /// </summary>
        private void AllocateBlockId() {
            writer.Seek(store.header.TrailerOffset(), SeekOrigin.Begin);
            do {
                store.header.BidNext(store.header.BidNext() + 1ul);
            } while (store.header.BidNext() != (store.header.BidNext() & 0xFFFFFFFFFFFFFFFEul));
            store.WriteId(store.header.BidNext());
            writer.Flush();
        }

        /// <summary>
        /// Reads and checks a 512-byte tree page. It keeps the 496 or 500 body bytes for the CRC
        /// and reads the entry area. Ansi pages put 4 zero bytes before the count bytes, which
        /// gives an entry size of 0, so implausible values (entry size under 12 or counts over 41)
        /// trigger a second read of the next 4 bytes. Counts, entry size, CRC and signature must
        /// match the trailer, or the page is rejected.
        /// </summary>
        private DirectoryNode ReadNode(BlockHandle handle) {
            int entriesSize = store.header.GetFormatKind() == VisibilityLevel.Unicode ? 488 : 492;
            reader.BaseStream.Seek(handle.Offset(), SeekOrigin.Begin);
            int pageSize = store.header.GetFormatKind() == VisibilityLevel.Unicode ? 496 : 500;
            byte[] page = reader.ReadBytes(pageSize);
            reader.BaseStream.Seek(handle.Offset(), SeekOrigin.Begin);
            ulong basePosition = (ulong)reader.BaseStream.Position;
            byte[] entries = reader.ReadBytes(entriesSize);
            byte count = reader.ReadByte();
            byte maxCount = reader.ReadByte();
            byte entrySize = reader.ReadByte();
            byte level = reader.ReadByte();
            if (entrySize < 12 || count > 41 || maxCount > 41) {
                count = reader.ReadByte();
                maxCount = reader.ReadByte();
                entrySize = reader.ReadByte();
                level = reader.ReadByte();
            } else {
                reader.ReadUInt32();
            }
            DirectoryEntryData trailer = store.ReadPageTrailer();
            DirectoryNode node = new DirectoryNode(trailer.Color, level, store.Version);
            node.ContentStore = handle;
            node.Data.Link = trailer.Link;
            node.Data.Size = trailer.Size;
            node.Data.NameLength = trailer.NameLength;
            byte[] buffer = new byte[entrySize];
            for (int offset = 0; offset < count * entrySize; offset += entrySize) {
                // Clamps the copy so a final entry that runs past the entry area cannot read
                // beyond the buffer.
                int length = entries.Length - offset < entrySize ? entries.Length - offset : entrySize;
                Buffer.BlockCopy(entries, offset, buffer, 0, length);
                if (level != 0) {
                    node.Children.Add(new KeyEntry(buffer, store.header.GetFormatKind()));
                } else if (trailer.Color == CustomPropertyId.NodeTree) {
                    IndexEntry entry = new IndexEntry(buffer, store.header.GetFormatKind());
                    // Records the file offset of the entry within the page.
                    entry.Position = basePosition + (ulong)offset;
                    node.Children.Add(entry);
                } else if (trailer.Color == CustomPropertyId.BlockTree) {
                    BlockLocator block = new BlockLocator(buffer, store.header.GetFormatKind());
                    node.Children.Add(block);
                }
            }
            if (count != node.ChildCount) {
                throw new Exception("Page data is not valid.");
            }
            if (maxCount != node.GetRightSiblingFlags()) {
                throw new Exception("Page data is not valid.");
            }
            if (entrySize != node.GetLeftSiblingFlags()) {
                throw new Exception("Page data is not valid.");
            }
            uint crc = ByteUtil.ComputeCrc(page);
            if (node.Data.Size != crc) {
                throw new Exception("Page data is not valid.");
            }
            ushort signature = ByteUtil.ComputeSignature(handle.Offset(), node.Data.Link.RawValue);
            if (signature != node.Data.NameLength && node.Data.Link.RawValue != 0ul) {
                throw new Exception("Page data is not valid.");
            }
            return node;
        }

        /// <summary>
        /// Descends by FindChild at each internal level, then scans the leaf linearly. It returns
        /// null for an empty node, an unknown page kind or a key below every separator.
        /// </summary>
        private IEndpointProvider FindIn(DirectoryNode node, ulong key) {
            if (node.Children.Count == 0) {
                return null;
            }
            if (node.Data.Color != CustomPropertyId.NodeTree && node.Data.Color != CustomPropertyId.BlockTree) {
                return null;
            }
            if (node.TypeCode > 0) {
                KeyEntry child = FindChild(node, key);
                if (child == null) {
                    return null;
                }
                DirectoryNode childNode = ReadChildNode(node, child);
                return FindIn(childNode, key);
            }
            switch (node.Data.Color) {
                case CustomPropertyId.BlockTree:
                    foreach (IEndpointProvider item in node.Children) {
                        BlockLocator block = (BlockLocator)item;
                        if (block.Address.Id().Value == key) {
                            return block;
                        }
                    }
                    break;
                case CustomPropertyId.NodeTree:
                    foreach (IEndpointProvider item in node.Children) {
                        IndexEntry entry = (IndexEntry)item;
                        if (entry.Node.Id() == key) {
                            return entry;
                        }
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Fills path with one node per level, keyed by level, so the leaf is at key 0. If
        /// FindChild finds no child, the path stops above the leaf.
        /// </summary>
        private void CollectPath(DirectoryNode node, ulong key, ref Dictionary<byte, DirectoryNode> path) {
            if (node.Data.Color != CustomPropertyId.NodeTree && node.Data.Color != CustomPropertyId.BlockTree) {
                return;
            }
            if (node.TypeCode > 0) {
                KeyEntry child = FindChild(node, key);
                if (child == null) {
                    return;
                }
                path.Add(node.TypeCode, node);
                DirectoryNode childNode = ReadChildNode(node, child);
                CollectPath(childNode, key, ref path);
                return;
            }
            path.Add(node.TypeCode, node);
        }

        /// <summary>
        /// A child must have a strictly lower level than its parent, which stops a corrupt pointer
        /// from looping back up the tree.
        /// </summary>
        private DirectoryNode ReadChildNode(DirectoryNode parent, KeyEntry child) {
            DirectoryNode childNode = ReadNode(child.ChildHandle);
            if (childNode.TypeCode >= parent.TypeCode) {
                throw new Exception("Page data is not valid.");
            }
            return childNode;
        }

        private Dictionary<byte, DirectoryNode> GetPath(ulong key) {
            Dictionary<byte, DirectoryNode> path = new Dictionary<byte, DirectoryNode>();
            CollectPath(rootNode, key, ref path);
            return path;
        }

        /// <summary>
        /// Writes the node into a newly allocated 512-byte page, with id taken from BidNext before
        /// AllocateBlockId advances it. The padding fills the entry area according to the first
        /// child's kind: in Unicode, 10 block entries of 24 bytes leave 488 - 240 = 248. It then
        /// writes the counts, reads back the 496 or 500 bytes just written for the CRC, and ends
        /// with a trailer of kind twice, signature, CRC and id.
        /// </summary>
        private BlockHandle WriteNode(DirectoryNode node) {
            long offset = allocator.AllocateSpace(512);
            BlockHandle handle = new BlockHandle(store.header.BidNext(), offset, store.header.GetFormatKind());
            AllocateBlockId();
            writer.BaseStream.Seek(offset, SeekOrigin.Begin);
            int count = node.Children.Count;
            LayoutMode kind = LayoutMode.IndexKey;
            if (node.Children.Count != 0) {
                kind = node.Children[0].Kind;
            }
            foreach (IEndpointProvider item in node.Children) {
                switch (item.Kind) {
                    case LayoutMode.IndexKey:
                        KeyEntry key = (KeyEntry)item;
                        writer.Write(key.Key);
                        if (store.Version != VisibilityLevel.Unicode) {
                            writer.Write((int)key.ChildHandle.Id().RawValue);
                            writer.Write((int)key.ChildHandle.Offset());
                        } else {
                            writer.Write(key.ChildHandle.Id().RawValue);
                            writer.Write(key.ChildHandle.Offset());
                        }
                        break;
                    case LayoutMode.NodeEntry:
                        IndexEntry entry = (IndexEntry)item;
                        if (store.Version != VisibilityLevel.Unicode) {
                            writer.Write(entry.Node.Id());
                            writer.Write((uint)entry.DataBlock.Value);
                            writer.Write((uint)entry.SubnodeBlock.Value);
                        } else {
                            writer.Write((ulong)entry.Node.Id());
                            writer.Write(entry.DataBlock.Value);
                            long subnodeId = entry.SubnodeBlock != null ? (long)entry.SubnodeBlock.Value : 0L;
                            writer.Write((ulong)subnodeId);
                        }
                        writer.Write(entry.ParentId.Id());
                        writer.Write(0u);
                        break;
                    case LayoutMode.BlockEntry:
                        BlockLocator block = (BlockLocator)item;
                        if (store.Version != VisibilityLevel.Unicode) {
                            writer.Write((int)block.Address.Id().Value);
                            writer.Write((int)block.Address.Offset());
                        } else {
                            writer.Write(block.Address.Id().Value);
                            writer.Write(block.Address.Offset());
                        }
                        writer.Write(block.Length);
                        writer.Write(block.Flags);
                        writer.Write(0u);
                        break;
                }
            }
            int padding;
            if (store.Version == VisibilityLevel.Unicode) {
                padding = kind == LayoutMode.NodeEntry ? 488 - count * 32 : 488 - count * 24;
            } else {
                padding = kind == LayoutMode.NodeEntry ? 492 - count * 16 : 492 - count * 12;
            }
            writer.Write(new byte[padding]);
            if (store.Version != VisibilityLevel.Unicode) {
                writer.Write(0u);
                writer.Write(node.ChildCount);
                writer.Write(node.GetRightSiblingFlags());
                writer.Write(node.GetLeftSiblingFlags());
                writer.Write(node.TypeCode);
            } else {
                writer.Write(node.ChildCount);
                writer.Write(node.GetRightSiblingFlags());
                writer.Write(node.GetLeftSiblingFlags());
                writer.Write(node.TypeCode);
                writer.Write(0u);
            }
            long pageSize = store.Version == VisibilityLevel.Unicode ? 496 : 500;
            reader.BaseStream.Seek(-pageSize, SeekOrigin.Current);
            byte[] page = reader.ReadBytes((int)pageSize);
            writer.Write((byte)node.Data.Color);
            writer.Write((byte)node.Data.Color);
            writer.Write(ByteUtil.ComputeSignature(offset, handle.Id().RawValue));
            writer.Write(ByteUtil.ComputeCrc(page));
            store.WriteId(handle.Id().RawValue);
            writer.Flush();
            return handle;
        }

        /// <summary>
        /// The root handle goes to a header position chosen by tree kind, so the node tree and
        /// block tree roots are stored apart.
        /// </summary>
        private void SaveRoot(BlockHandle handle) {
            int position = rootNode.Data.Color == CustomPropertyId.NodeTree ? store.header.BlockMapOffset() : store.header.PageMapOffset();
            writer.Seek(position, SeekOrigin.Begin);
            store.WriteHandle(handle);
            writer.Flush();
            store.header.RootInfo().NodeTreeRoot = handle;
        }

        /// <summary>
        /// Throws if the key is not among the node's children.
        /// </summary>
        private bool IsFirstKey(DirectoryNode node, ulong key) {
            for (int i = 0; i < node.Children.Count; i++) {
                if (node.Children[i].Timestamp == key) {
                    return i == 0;
                }
            }
            throw new InvalidOperationException("Cannot find entry");
        }

        /// <summary>
        /// When the deleted key is first in its leaf, ancestors still use it as a separator. Each
        /// level's matching key is replaced by the leaf's second key, continuing upward only while
        /// the match was first in its node. Deleting 10 from leaf 10, 20, 30 turns the parent key
        /// 10 into 20.
        /// </summary>
        private void UpdateParentKeys(Dictionary<byte, DirectoryNode> path, ulong key) {
            bool first = IsFirstKey(path[0], key);
            if (!first) {
                return;
            }
            if (path[0].Children.Count == 1) {
                return;
            }
            ulong newKey = path[0].Children[1].Timestamp;
            for (byte level = 1; level < path.Count; level++) {
                if (!first) {
                    return;
                }
                for (int i = 0; i < path[level].Children.Count; i++) {
                    if (path[level].Children[i].Timestamp == key) {
                        first = i == 0;
                        path[level].Children[i].Timestamp = newKey;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Visits every leaf of the node tree with no key pruning; the block tree is rejected with
        /// an exception.
        /// </summary>
        private void SearchIn(DirectoryNode node, NodeId parent, ErrorCode2 type, List<IndexEntry> results) {
            if (results == null) {
                results = new List<IndexEntry>();
            }
            if (node.Data.Color == CustomPropertyId.BlockTree) {
                throw new InvalidOperationException("SearchNbtEntries(). This operation does not apply to BBtPage.");
            }
            if (node.Children.Count == 0) {
                return;
            }
            if (node.Data.Color != CustomPropertyId.NodeTree) {
                return;
            }
            if (node.TypeCode > 0) {
                foreach (IEndpointProvider item in node.Children) {
                    KeyEntry child = (KeyEntry)item;
                    DirectoryNode childNode = ReadChildNode(node, child);
                    SearchIn(childNode, parent, type, results);
                }
                return;
            }
            foreach (IEndpointProvider item in node.Children) {
                IndexEntry entry = (IndexEntry)item;
                if (entry.Node.NodeType() != type) {
                    continue;
                }
                if (parent == null || entry.ParentId.Id == parent.Id) {
                    results.Add(entry);
                }
            }
        }

        /// <summary>
        /// A key that is not found leaves index at -1, and the indexer then throws.
        /// </summary>
        private void RemoveFrom(DirectoryNode node, ulong key) {
            int index = -1;
            switch (node.Data.Color) {
                case CustomPropertyId.BlockTree:
                    for (byte i = 0; i < node.Children.Count; i++) {
                        if (((BlockLocator)node.Children[i]).Address.Id().Value == key) {
                            index = i;
                            break;
                        }
                    }
                    break;
                case CustomPropertyId.NodeTree:
                    for (byte i = 0; i < node.Children.Count; i++) {
                        if (((IndexEntry)node.Children[i]).Node.Id() == key) {
                            index = i;
                            break;
                        }
                    }
                    break;
            }
            node.Children.Remove(node.Children[index]);
        }

        /// <summary>
        /// Fixes separator keys first, then removes the key from the leaf and rewrites upward. A
        /// node left empty is given a zero handle instead of a page, and its parent drops that
        /// pointer instead of repointing it.
        /// </summary>
        private void DeletePath(Dictionary<byte, DirectoryNode> path, ulong key) {
            UpdateParentKeys(path, key);
            BlockHandle handle = null;
            AddressPair previousId = null;
            for (byte level = 0; level < path.Count; level++) {
                DirectoryNode node = path[level];
                if (level == 0) {
                    RemoveFrom(node, key);
                } else {
                    int index = 0;
                    bool removeChild = false;
                    foreach (IEndpointProvider item in node.Children) {
                        KeyEntry child = (KeyEntry)item;
                        if (child.ChildHandle.Id().RawValue == previousId.RawValue) {
                            if (handle.Id().Value == 0ul && handle.Offset() == 0L) {
                                removeChild = true;
                                break;
                            }
                            ((KeyEntry)node.Children[index]).ChildHandle = handle;
                        }
                        index++;
                    }
                    if (removeChild) {
                        node.Children.RemoveAt(index);
                    }
                }
                if (node.Children.Count == 0) {
                    handle = new BlockHandle(0ul, 0L, store.header.GetFormatKind());
                } else {
                    handle = WriteNode(node);
                }
                freedPages.Add(node.ContentStore.Offset());
                previousId = node.Data.Link;
            }
            rootHandle = handle;
            rootNode = ReadNode(rootHandle);
        }
    }

    /// <summary>
    /// Manages space in regions of 253952 bytes starting at offset 17408. Each region begins with
    /// an allocation map page whose bits each stand for one 64-byte slot of that region.
    /// </summary>
    private class BlockAllocator {
        private readonly BinaryReader reader;
        private readonly BinaryWriter writer;
        private readonly DataStore store;

        public BlockAllocator(DataStore store) {
            this.store = store;
            reader = store.GetReader();
            writer = store.GetWriter();
        }

        /// <summary>
        /// The validity byte is set to Invalid while the map is changed and back to Valid after, so
        /// an exception in between leaves it Invalid and every later allocation throws. The
        /// free-space count is reduced by the requested size.
        /// </summary>
        internal long AllocateSpace(int size) {
            if (store.header.RootInfo().AMapValid == DisplayMode.Invalid) {
                throw new Exception("Impossible to perform the operation");
            }
            SetMapValidity(DisplayMode.Invalid);
            long offset = FindFreeSlot(size).DataOffset;
            WriteFreeSpace(store.header.RootInfo().AMapFree - (ulong)size);
            SetMapValidity(DisplayMode.Valid);
            return offset;
        }

        /// <summary>
        /// Finds the region holding offset and clears size/64 bits starting at its slot. For an
        /// offset 1024 past a region start and size 128, bits 16 and 17 are cleared. The free-space
        /// count grows by size.
        /// </summary>
        internal void MarkSlots(int size, long offset) {
            writer.BaseStream.Seek(offset, SeekOrigin.Begin);
            writer.Flush();
            long pageOffset = 0L;
            long pageCount = (long)(store.header.RootInfo().FileEof - 17408ul) / 253952L;
            for (long page = 0L; page < pageCount; page++) {
                if (offset > 17408L + page * 253952L && offset < 17408L + (page + 1L) * 253952L) {
                    pageOffset = 17408L + page * 253952L;
                    break;
                }
            }
            BitBuffer map = ReadBlock(pageOffset);
            int start = (int)(offset - pageOffset) / 64;
            int slots = size / 64;
            for (int i = 0; i < slots; i++) {
                map.Bits[start + i] = 0;
            }
            WriteMap(pageOffset, map);
            WriteFreeSpace(store.header.RootInfo().AMapFree + (ulong)size);
        }

        /// <summary>
        /// Extends the file by one region and returns its start. The count of 512-byte map pages at
        /// the region start is 1, plus one when the region index is a multiple of 8, plus one at
        /// index 128 and every 496 after, plus one at 8192 and every 31744 after. For region index
        /// 0 or 8 it is 2. The allocation map's first count bytes are set to 0xFF, each covering
        /// one 512-byte map page, so those pages are never handed out. The rest of the region is
        /// zero filler, and the header's file end, last map offset and free count are then updated.
        /// </summary>
        internal long AppendBlock() {
            long offset = (long)store.header.RootInfo().FileEof;
            int page = (int)((offset - 17408L) / 253952L);
            int count = 1;
            bool hasFreePageMap = false;
            if (page % 8 == 0) {
                count++;
            }
            if (page == 128 || (page - 128) % 496 == 0) {
                count++;
            }
            if (page == 8192 || (page - 8192) % 31744 == 0) {
                count++;
                hasFreePageMap = true;
            }
            writer.Seek(0, SeekOrigin.End);
            WriteEmptyMap(offset, count, CustomPropertyId.AllocationMap);
            if (count > 1) {
                WriteEmptyMap(writer.BaseStream.Position, 496, CustomPropertyId.PageMap);
            }
            if (!hasFreePageMap && count > 2) {
                WriteEmptyMap(writer.BaseStream.Position, 496, CustomPropertyId.FreeMap);
            }
            if (hasFreePageMap) {
                WriteEmptyMap(writer.BaseStream.Position, 496, CustomPropertyId.FreePageMap);
            }
            byte[] filler = new byte[253952 - count * 512];
            writer.Write(filler);
            ulong fileEnd = (ulong)writer.BaseStream.Position;
            writer.BaseStream.Seek(store.header.AltMapOffset(), SeekOrigin.Begin);
            writer.Write(fileEnd);
            store.header.RootInfo().FileEof = fileEnd;
            writer.BaseStream.Seek(store.header.NodeMapOffset(), SeekOrigin.Begin);
            writer.Write(offset);
            store.header.RootInfo().AMapLast = (ulong)offset;
            writer.BaseStream.Seek(store.header.RootMapOffset(), SeekOrigin.Begin);
            store.header.RootInfo().AMapFree = (ulong)filler.Length;
            writer.Write(store.header.RootInfo().AMapFree);
            writer.BaseStream.Seek(store.header.ItemMapOffset(), SeekOrigin.Begin);
            store.header.RootInfo().AMapFree = 0ul;
            writer.Write(0);
            writer.Flush();
            return offset;
        }

        /// <summary>
        /// Ansi map pages have a 4-byte prefix before the 496 bitmap bytes, which is skipped here.
        /// </summary>
        internal BitBuffer ReadBlock(long offset) {
            reader.BaseStream.Seek(offset, SeekOrigin.Begin);
            if (store.header.GetFormatKind() == VisibilityLevel.Ansi) {
                reader.ReadUInt32();
            }
            byte[] bits = reader.ReadBytes(496);
            DirectoryEntryData trailer = store.ReadPageTrailer();
            return new BitBuffer(bits, trailer);
        }

        /// <summary>
        /// The map page's own offset comes from its trailer. A 512-byte request takes the first
        /// zero byte, which covers 8 slots. Other sizes look for a run of size/64 zero bits after
        /// the first 8, which are the map page itself: a 128-byte request needs 2 free bits and
        /// gets pageOffset + start*64. Returns null when the page has no room.
        /// </summary>
        private DataStore.BlockAllocator.BlockSlot FindSlot(BitBuffer map, int size) {
            long pageOffset = (long)map.Source.Link.RawValue;
            if (size == 512) {
                byte[] bytes = map.ToBytes();
                for (int i = 0; i < bytes.Length; i++) {
                    if (bytes[i] == 0) {
                        bytes[i] = 255;
                        WriteMapPage(pageOffset, bytes, map.Source);
                        return new DataStore.BlockAllocator.BlockSlot(pageOffset + i * 512, pageOffset, map);
                    }
                }
                return null;
            }
            int slots = size / 64;
            int run = 0;
            for (int i = 8; i < map.Bits.Length; i++) {
                if (map.Bits[i] != 0) {
                    run = 0;
                } else {
                    run++;
                }
                if (run == slots) {
                    int start = i - (slots - 1);
                    for (int j = 0; j < slots; j++) {
                        map.Bits[start + j] = 1;
                    }
                    WriteMap(pageOffset, map);
                    return new DataStore.BlockAllocator.BlockSlot(pageOffset + start * 64, pageOffset, map);
                }
            }
            return null;
        }

        /// <summary>
        /// Scans the existing regions from lastPageIndex onward. With a file end 2 regions past
        /// 17408, pageCount is 3 and regions 0 and 1 are tried. If none has room, a region is
        /// appended and searched.
        /// </summary>
        private DataStore.BlockAllocator.BlockSlot FindFreeSlot(int size) {
            long pageCount = 1L + (long)(store.header.RootInfo().FileEof - 17408ul) / 253952L;
            long page = store.lastPageIndex;
            BitBuffer map;
            long offset;
            for (; page < pageCount - 1L; page++) {
                offset = 17408L + page * 253952L;
                map = ReadBlock(offset);
                DataStore.BlockAllocator.BlockSlot slot = FindSlot(map, size);
                if (slot != null) {
                    store.lastPageIndex = page;
                    return slot;
                }
            }
            offset = AppendBlock();
            map = ReadBlock(offset);
            return FindSlot(map, size);
        }

        private void WriteMap(long offset, BitBuffer map) {
            WriteMapPage(offset, map.ToBytes(), map.Source);
        }

        /// <summary>
        /// Recomputes the CRC into the trailer, then writes the bitmap and the trailer in the
        /// format's field order.
        /// </summary>
        private void WriteMapPage(long offset, byte[] data, DirectoryEntryData trailer) {
            trailer.Size = ByteUtil.ComputeCrc(data);
            writer.BaseStream.Seek(offset, SeekOrigin.Begin);
            writer.Write(data);
            writer.Write((byte)trailer.Color);
            writer.Write((byte)trailer.Color);
            writer.Write(trailer.NameLength);
            if (store.header.GetFormatKind() != VisibilityLevel.Unicode) {
                writer.Write((int)trailer.Link.Value);
                writer.Write(trailer.Size);
            } else {
                writer.Write(trailer.Size);
                writer.Write(trailer.Link.Value);
            }
            writer.Flush();
        }

        /// <summary>
        /// Writes the single validity byte that AllocateSpace checks before each allocation.
        /// </summary>
        private void SetMapValidity(DisplayMode state) {
            writer.BaseStream.Seek(store.header.TableMapOffset(), SeekOrigin.Begin);
            writer.Write((byte)state);
            writer.Flush();
        }

        private void WriteFreeSpace(ulong value) {
            writer.BaseStream.Seek(store.header.RootMapOffset(), SeekOrigin.Begin);
            store.WriteId(value);
            writer.Flush();
        }

        /// <summary>
        /// Writes at the current stream position; offset is only stored in the trailer, so the
        /// caller must seek first. The first filled bytes are set to 0xFF.
        /// </summary>
        private void WriteEmptyMap(long offset, int filled, CustomPropertyId kind) {
            byte[] data = new byte[496];
            for (int i = 0; i < filled; i++) {
                data[i] = 255;
            }
            if (store.Version == VisibilityLevel.Ansi) {
                data = ByteUtil.Combine(new byte[4], data);
            }
            uint crc = ByteUtil.ComputeCrc(data);
            writer.Write(data);
            writer.Write((byte)kind);
            writer.Write((byte)kind);
            writer.Write((ushort)0);
            writer.Write(crc);
            store.WriteOffset(offset);
        }

        /// <summary>
        /// Result of a slot search: DataOffset is the file address given to the caller, and
        /// BlockOffset and Block identify the map page whose bits were set.
        /// </summary>
        internal class BlockSlot {
            private readonly long dataOffset;
            private readonly long blockOffset;
            private readonly BitBuffer block;

            public BlockSlot(long dataOffset, long blockOffset, BitBuffer block) {
                this.dataOffset = dataOffset;
                this.blockOffset = blockOffset;
                this.block = block;
            }

            public long DataOffset {
                get { return dataOffset; }
            }

            public long BlockOffset {
                get { return blockOffset; }
            }

            public BitBuffer Block {
                get { return block; }
            }
        }
    }
}
