/*
 * Reads and rewrites the entries of a node whose data is split into numbered blocks, each made of
 * a header, the entry bytes and a trailing page map of offsets. Construction loads the node body
 * from the PstWriter, caches block 0 and prepares a builder for the last block, so new entries go
 * there until it runs out of room and a new block is started. Reads go through LoadChunk and
 * LocateEntry, which take a tag's type as the block index and its id as a slot in that block's
 * offset table. Writes serialize a nested BlockBuilder and hand it to the body, after which the
 * body is reloaded and, for block 0, the cached chunk is re-read. Blocks 8, 136, 264 and so on
 * carry a map of fill codes for the 128 blocks from their own index on, and block 0 carries the
 * codes for blocks 0 to 7.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Gives access to the entries stored in the blocks of a node and writes changed blocks back.
/// </summary>
internal class NodeRecord
{
    #region Private Fields
    private readonly PstWriter _store;
    /// <summary>
    /// Node body: a single DataBlock, a top-level BlockBuilder listing blocks, or a BlockPage of
    /// such lists; it is replaced after every write so it refers to the newly written data.
    /// </summary>
    private IStorageRecord _body;
    /// <summary>
    /// Parsed block 0, kept so that entries in block 0 need no reload; it is refreshed whenever
    /// block 0 is rewritten.
    /// </summary>
    private PacketHolder _chunk;
    /// <summary>
    /// In-memory block that receives new entries; its changes reach the file only through
    /// CommitBlock, WriteBlockEntries or CreateNodeHandle.
    /// </summary>
    private BlockBuilder _builder;
    private NodeId _nodeId;
    /// <summary>
    /// Number of blocks in the node; a builder whose BlockId is at or past this count is appended
    /// as a new block rather than rewritten.
    /// </summary>
    private ushort _entryCount;
    #endregion

    #region Constructors
    /// <summary>
    /// Creates a record from an existing node on the file
    /// </summary>
    public NodeRecord(uint id, PstWriter writer) : this(new NodeId(id), writer)
    {
    }

    /// <summary>
    /// Creates a record from an existing node on the file
    /// </summary>
    public NodeRecord(NodeId id, PstWriter writer)
    {
        if (id.Id() == 0) throw new ArgumentException("Node Id can not be zero", "nid");
        if (writer == null) throw new ArgumentNullException("reader");

        _nodeId = id;
        _store = writer;
        // GetFolder resolves the node id to its body, and a trailer with all three fields zero is
        // rejected before Init reads any block.
        _body = _store.GetFolder(_nodeId);
        // A node whose block trailer has no block id, no signature and no CRC was not found, and is treated as a corrupt file.
        if (_body.Metadata.Owner().Value == 0
            && _body.Metadata.SecondIndex() == 0
            && _body.Metadata.Size() == 0)
            throw new CorruptionException("The file appears to be corrupted.");
        Init();
    }

    /// <summary>
    /// Creates a record from a node and its already loaded body
    /// </summary>
    public NodeRecord(NodeId id, PstWriter writer, IStorageRecord block)
    {
        if (id.Id() == 0) throw new ArgumentException("Node Id can not be zero", "nid");
        if (writer == null) throw new ArgumentNullException("reader");
        if (block == null) throw new ArgumentNullException("block");

        _nodeId = id;
        _store = writer;
        // The body is taken as given, so the trailer check of the other constructor is not made
        // here.
        _body = block;
        Init();
    }
    #endregion

    #region Internal Properties
    internal PacketHolder Chunk { get { return _chunk; } }

    internal NodeId NodeId
    {
        get { return _nodeId; }
        set { _nodeId = value; }
    }

    internal IStorageRecord Body { get { return _body; } }

    internal PstWriter Store { get { return _store; } }

    internal ushort EntryCount
    {
        get { return _entryCount; }
        set { _entryCount = value; }
    }
    #endregion

    #region Static Methods
    /// <summary>
    /// Serializes a set of entries into a single block with its header and offset map
    /// </summary>
    public static byte[] SerializeEntries(Dictionary<uint, byte[]> entries, ResponseCode type)
    {
        byte[] result = null;
        // length tracks the end of the last entry, starting right after the 12-byte heap header,
        // and ends up as the page map offset.
        ushort length = 12;
        // A Table type gets tag id 2 and any other type tag id 1, both in block 0.
        var tag = type == ResponseCode.Table ? new PropertyTag((ushort)2, (ushort)0) : new PropertyTag((ushort)1, (ushort)0);
        var count = (ushort)entries.Count;
        var offsets = new uint[count + 1];
        offsets[0] = 12u;
        // Entries must be keyed by the raw value of tags 1..count in block 0, or the lookup throws
        // KeyNotFoundException. Example: entries of 5 and 4 bytes give offsets 12, 17 and 21.
        for (ushort i = 1; i <= count; i++)
        {
            length += (ushort)entries[new PropertyTag(i, 0).RawValue()].Length;
            offsets[i] = length;
        }

        var ms = new MemoryStream();
        try
        {
            bool padded = false;
            // The page map must start on an even offset: 21 becomes 22 and one zero byte is
            // written after the entries, while the last offset in the map stays 21.
            if (length % 2 != 0)
            {
                length++;
                padded = true;
            }
            var writer = new BinaryWriter(ms);
            writer.Write(WriteHeapHeader(length, type, tag));
            for (ushort i = 1; i <= count; i++)
            {
                writer.Write(entries[new PropertyTag(i, 0).RawValue()]);
            }
            if (padded)
            {
                writer.Write((byte)0);
            }
            // The page map goes last, with a free count of 0 and count + 1 offsets.
            writer.Write(WritePageMap(count, 0, offsets));
            writer.Flush();
            result = ms.ToArray();
        }
        finally
        {
            if (ms != null) ms.Dispose();
        }
        return result;
    }

    /// <summary>
    /// Writes the page map offset, the fixed byte 236, the type byte, the tag and a zero 32-bit
    /// value; the first entry is placed at offset 12, directly after this header.
    /// </summary>
    private static byte[] WriteHeapHeader(ushort pageMapOffset, ResponseCode type, PropertyTag tag)
    {
        byte[] result = null;
        var ms = new MemoryStream();
        try
        {
            var writer = new BinaryWriter(ms);
            writer.Write(pageMapOffset);
            writer.Write((byte)236);
            writer.Write((byte)type);
            writer.Write(tag.RawValue());
            writer.Write(0u);
            writer.Flush();
            result = ms.ToArray();
        }
        finally
        {
            if (ms != null) ms.Dispose();
        }
        return result;
    }

    /// <summary>
    /// Layout is the entry count, the free count, then each offset cut to 16 bits.
    /// </summary>
    private static byte[] WritePageMap(ushort count, ushort freeCount, uint[] offsets)
    {
        byte[] result = null;
        var ms = new MemoryStream();
        try
        {
            var writer = new BinaryWriter(ms);
            writer.Write(count);
            writer.Write(freeCount);
            foreach (var offset in offsets)
            {
                writer.Write((ushort)offset);
            }
            writer.Flush();
            result = ms.ToArray();
        }
        finally
        {
            if (ms != null) ms.Dispose();
        }
        return result;
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Loads the nth block of the node
    /// </summary>
    public PacketHolder LoadChunk(int index)
    {
        // BlockPage.ResolveEntry may change index through ref, so the value asked for is kept for
        // choosing the header reader below.
        var requested = index;
        DataBlock block = null;
        var chunk = new PacketHolder();

        if (_body.Header == BorderStyle.Data && index > 0)
            throw new ArgumentOutOfRangeException(index.ToString(), "Index out of range. This is a single-block configuration");

        if (index == 0)
        {
            switch (_body.Header)
            {
                // A Data body is itself the block; Tree and Paged bodies resolve block 0 through
                // the PstFile.
                case BorderStyle.Data:
                    block = _body as DataBlock;
                    break;
                case BorderStyle.Tree:
                    var builder = _body as global::BlockBuilder;
                    if (builder != null) block = builder.ResolveEntry(_store.PstFile, index);
                    break;
                case BorderStyle.Paged:
                    var page = _body as BlockPage;
                    if (page != null) block = page.ResolveEntry(_store.PstFile, ref index);
                    break;
            }
            if (block != null)
            {
                chunk.SetChannel(_store.ReadHeader(block));
            }
        }
        else if (index > 0)
        {
            switch (_body.Header)
            {
                case BorderStyle.Tree:
                    var builder = _body as global::BlockBuilder;
                    if (builder != null) block = builder.ResolveEntry(_store.PstFile, index);
                    break;
                case BorderStyle.Paged:
                    var page = _body as BlockPage;
                    if (page != null) block = page.ResolveEntry(_store.PstFile, ref index);
                    break;
            }
            // Indices 8, 136, 264 and so on hold fill code maps and are read with ReadNibbles; the
            // rest use ReadShortHeader. Below 8 the C# remainder is negative, e.g. index 3 gives
            // -5, so those also take the short header.
            if ((requested - 8) % 128 != 0)
            {
                chunk.SetChannel(_store.ReadShortHeader(block));
            }
            else
            {
                chunk.SetChannel(_store.ReadNibbles(block));
            }
        }

        // The offset table is read with the header already parsed, and the raw block data becomes
        // the buffer that ReadEntry copies from.
        chunk.SetHeader(_store.ReadWords(block, chunk.GetChannel()));
        chunk.SetBuffer(block.Data);
        return chunk;
    }

    /// <summary>
    /// Reads the bytes of an entry
    /// </summary>
    public byte[] ReadEntry(PropertyTag tag)
    {
        // Tag id 0 marks no entry and yields null, not an empty array.
        if (tag.PropertyId() == 0) return null;
        var range = LocateEntry(tag);
        var data = new byte[range.Length];
        if (range.Chunk != null)
        {
            Buffer.BlockCopy(range.Chunk.GetBuffer(), (int)range.Offset, data, 0, data.Length);
        }
        return data;
    }
    #endregion

    #region Internal Methods
    internal ByteRange LocateEntry(PropertyTag tag)
    {
        PacketHolder chunk = null;
        uint length = 0u;
        uint start = 0u;
        if (tag.PropertyId() != 0)
        {
            // The tag's type is the block index: block 0 uses the cached chunk, while any other
            // block is parsed again on every call.
            chunk = tag.PropertyType() == 0 ? Chunk : LoadChunk(tag.PropertyType());
            var offsets = chunk.GetHeader().Offsets;
            // Entry n spans offsets[n-1] to offsets[n]; with offsets 12, 17, 21 and id 2 that is
            // start 17, length 4.
            start = offsets[tag.PropertyId() - 1];
            var end = offsets[tag.PropertyId()];
            length = end - start;
        }
        return new ByteRange(start, length, chunk);
    }

    /// <summary>
    /// Rebuilds a block from the file into an editable builder, reading entries 1..Count in order;
    /// each ReadEntry on a block other than 0 parses that block once more.
    /// </summary>
    internal BlockBuilder BuildBlock(ushort blockId)
    {
        var entries = new Dictionary<PropertyTag, byte[]>();
        var chunk = LoadChunk(blockId);
        for (ushort i = 1; i <= chunk.GetHeader().Count; i++)
        {
            var tag = new PropertyTag(i, blockId);
            entries.Add(tag, ReadEntry(tag));
        }
        return new BlockBuilder(blockId, chunk.GetChannel(), chunk.GetHeader(), entries);
    }

    /// <summary>
    /// Starts a new block holding the given entry
    /// </summary>
    internal PropertyTag StoreEntry(byte[] entry)
    {
        // The new block takes the index after the existing blocks and lives only in _builder until
        // written; the old builder is replaced, so callers write it first when needed.
        int blockId = EntryCount;
        IMeasuredValue header;
        // 66 and 2 match what Serialize writes before the entries: a 2-byte page map offset, plus
        // 64 bytes of packed codes for a map block, so each value passed is the end of the single
        // entry.
        if ((blockId - 8) % 128 == 0)
        {
            var nibbles = new NibbleArray((ushort)(66 + entry.Length));
            for (int i = 0; i < nibbles.Codes.Length; i++)
            {
                nibbles.Codes[i] = HourCode.Empty;
            }
            header = nibbles;
        }
        else
        {
            header = new PageSlot((ushort)(2 + entry.Length));
        }

        // Single-entry offset table: offset 0 is the header height and offset 1 that plus the
        // entry length.
        var offsets = new OffsetTable(0, 1);
        offsets.Offsets[0] = (uint)header.Height();
        offsets.Offsets[1] = (uint)(header.Height() + entry.Length);
        var tag = new PropertyTag(1, (ushort)blockId);
        var entries = new Dictionary<PropertyTag, byte[]>();
        entries.Add(tag, entry);
        _builder = new BlockBuilder(tag.PropertyType(), header, offsets, entries);
        return tag;
    }

    internal void CommitBlock(bool pad)
    {
        WriteBlockEntries(_builder, pad);
    }

    /// <summary>
    /// Writes the builder as a new block, persists a locator for it and reloads the body by the new
    /// block's id; unlike WriteBlockEntries it leaves EntryCount unchanged.
    /// </summary>
    internal BlockHandle CreateNodeHandle(bool pad)
    {
        var data = _builder.Serialize(pad);
        var handle = _store.PstFile.WriteBlock(data, true);
        var locator = new BlockLocator(handle, (ushort)data.Length, 2);
        _store.PstFile.PersistItem(locator);
        _body = _store.GetFolderByKey(handle.Id());
        if (_builder.BlockId == 0)
        {
            _chunk = LoadChunk(0);
        }
        return handle;
    }

    internal void WriteBlockEntries(BlockBuilder builder, bool pad)
    {
        var data = builder.Serialize(pad);
        BlockHandle handle;
        // EntryCount - 1 is computed as int, so with no blocks it is -1 and any builder is
        // appended; an append grows EntryCount to BlockId + 1.
        if (builder.BlockId > EntryCount - 1)
        {
            handle = CreateNode(null, data);
            EntryCount = (ushort)(builder.BlockId + 1);
        }
        else
        {
            // An existing block is written again against its address.
            var address = GetBlockAddress(builder.BlockId);
            handle = CreateNode(address, data);
        }
        // The body is reloaded because the write yields a new handle, and block 0 is re-read since
        // LocateEntry serves it from the cache.
        _body = _store.GetFolderByKey(handle.Id());
        if (builder.BlockId == 0)
        {
            _chunk = LoadChunk(0);
        }
    }

    internal BlockHandle CreateNode(AddressPair address, byte[] data)
    {
        // With no address the body adds the data as a new block; otherwise it writes it for the
        // given address.
        if (address == null)
        {
            return _body.WriteData(_nodeId, data, _store.PstFile);
        }
        return _body.WriteData(_nodeId, address, data, _store.PstFile);
    }

    internal PropertyTag AppendEntry(byte[] entry)
    {
        return StoreEntryWithFlush(entry, true);
    }

    internal PropertyTag StoreEntryWithFlush(byte[] entry, bool flush)
    {
        // CanFitBytes reserves 2 extra bytes for the new offset slot. On overflow, writing the
        // block first also grows EntryCount, so StoreEntry then takes the next index; the block is
        // marked full in its map before the new block starts.
        if (_builder.CanFitBytes(entry.Length))
        {
            return _builder.AddEntry(entry);
        }
        if (flush)
        {
            WriteBlockEntries(_builder, true);
        }
        MarkBlockFull(_builder);
        return StoreEntry(entry);
    }

    /// <summary>
    /// An entry too big for the current block becomes its own node through CreateReference and
    /// SaveNode: address gets that node's id and the key is the layout header's id. Otherwise it
    /// joins the builder, address is null and the key is the raw tag. Neither path writes the
    /// builder.
    /// </summary>
    internal KeyResult StoreEntryOut(byte[] entry, out AddressPair address)
    {
        if (!_builder.CanFitBytes(entry.Length))
        {
            var layout = _store.PstFile.CreateReference(entry, null, ErrorCode2.Local);
            IList<StreamLayout> layouts = new List<StreamLayout>();
            layouts.Add(layout);
            var table = new RecordTable(layouts);
            var handle = _store.PstFile.SaveNode(table);
            address = handle.Id();
            return new KeyResult(layout.Header.Id());
        }
        address = null;
        var tag = _builder.AddEntry(entry);
        return new KeyResult(tag.RawValue());
    }

    /// <summary>
    /// Returns false with nothing changed when the new size does not fit the tag's block. The
    /// current builder is only edited in memory; any other block is rebuilt from the file, edited
    /// and written back with the given pad.
    /// </summary>
    internal bool UpdateEntryFlush(PropertyTag tag, byte[] data, bool pad)
    {
        if (_builder.BlockId == tag.PropertyType())
        {
            if (!_builder.CanFitEntry(tag, data.Length)) return false;
            _builder.SetEntry(tag, data);
            return true;
        }

        var builder = BuildBlock(tag.PropertyType());
        if (!builder.CanFitEntry(tag, data.Length)) return false;
        builder.SetEntry(tag, data);
        WriteBlockEntries(builder, pad);
        return true;
    }

    internal bool UpdateEntry(PropertyTag tag, byte[] data)
    {
        return UpdateEntryFlush(tag, data, true);
    }

    internal void CollectEntries(PropertyTag tag, SortedList<long, TnefWriter.TnefAttribute> attributes)
    {
        // The tag's block is the current builder when the indices match; otherwise it is rebuilt
        // from the file.
        var builder = _builder.BlockId == tag.PropertyType() ? _builder : BuildBlock(tag.PropertyType());

        // First pass: the first well-formed, non-dirty attribute that fits takes the place of the
        // entry at tag, and the attribute receives that tag.
        foreach (var attribute in attributes.Values)
        {
            if (!attribute.IsWellFormed() || attribute.IsDirty) continue;
            if (!builder.CanFitEntry(tag, attribute.Data.Length)) continue;
            builder.SetEntry(tag, attribute.Data);
            attribute.SetData(tag);
            break;
        }

        // Second pass: every well-formed, non-dirty attribute that still fits is appended and
        // receives the next tag of the block.
        foreach (var attribute in attributes.Values)
        {
            if (!attribute.IsWellFormed() || attribute.IsDirty) continue;
            if (!builder.CanFitBytes(attribute.Data.Length)) continue;
            var newTag = builder.AddEntry(attribute.Data);
            attribute.SetData(newTag);
        }

        // Where the block's own fill code lives decides the marking: block 0 in its Descriptor
        // slot 0, a map block in its own code 0, any other block in the covering map block, which
        // MarkBlockFull writes separately.
        if (builder.BlockId == 0)
        {
            var descriptor = (Descriptor)builder.Node;
            descriptor.Slots()[0] = HourCode.Full;
            builder.Node = descriptor;
        }
        else if ((builder.BlockId - 8) % 128 != 0)
        {
            MarkBlockFull(builder);
        }
        else
        {
            var nibbles = (NibbleArray)builder.Node;
            nibbles.Codes[0] = HourCode.Full;
            builder.Node = nibbles;
        }
        WriteBlockEntries(builder, true);
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Marks a block as full in the fill level map that covers it
    /// </summary>
    private void MarkBlockFull(BlockBuilder builder)
    {
        ushort mapBlockId;
        // For blocks from 8 on the map is 8 + 128 * ((id - 8) / 128); block 200 gives group 1, map
        // block 136 and code index 64. Blocks 0 to 7 use block 0.
        if (builder.BlockId >= 8)
        {
            var group = (builder.BlockId - 8) / 128;
            mapBlockId = (ushort)(8 + 128 * group);
        }
        else
        {
            mapBlockId = 0;
        }

        // The map block is read from the file, not taken from _builder, and is written back with
        // padding.
        var mapBlock = BuildBlock(mapBlockId);
        if (mapBlockId != 0)
        {
            var nibbles = (NibbleArray)mapBlock.Node;
            nibbles.Codes[builder.BlockId - mapBlockId] = HourCode.Full;
            mapBlock.Node = nibbles;
        }
        else
        {
            var descriptor = (Descriptor)mapBlock.Node;
            descriptor.Slots()[builder.BlockId - mapBlockId] = HourCode.Full;
            mapBlock.Node = descriptor;
        }
        WriteBlockEntries(mapBlock, true);
    }

    /// <summary>
    /// Inits the record.
    /// </summary>
    private void Init()
    {
        // Block 0 is parsed first, then the block count is taken, which picks the last block as
        // the builder for new entries.
        _chunk = LoadChunk(0);
        EntryCount = CountBlocks();
        _builder = BuildBlock((ushort)(EntryCount - 1));
    }

    /// <summary>
    /// Counts blocks by body kind: 1 for a DataBlock, the list length for a top-level BlockBuilder
    /// (not the nested type), the sum over child lists for a BlockPage, and 0 otherwise.
    /// </summary>
    private ushort CountBlocks()
    {
        if (_body is DataBlock)
        {
            return 1;
        }
        if (_body is global::BlockBuilder)
        {
            var builder = (global::BlockBuilder)_body;
            return builder.EntryCount();
        }
        if (!(_body is BlockPage))
        {
            return 0;
        }

        int count = 0;
        var page = (BlockPage)_body;
        foreach (var address in page.Blocks())
        {
            var child = (global::BlockBuilder)_store.GetFolderByKey(address);
            count += child.EntryCount();
        }
        return (ushort)count;
    }

    /// <summary>
    /// For a BlockPage the index is walked across child lists by subtracting each list's length;
    /// lists of 3 and 5 with index 4 give entry 1 of the second list. Null children are skipped,
    /// and null is returned when no list holds the index.
    /// </summary>
    private AddressPair GetBlockAddress(int index)
    {
        if (_body.Header == BorderStyle.Data && index > 0)
            throw new ArgumentOutOfRangeException(index.ToString(), "Index out of range. This is a single-block configuration");

        if (_body is DataBlock && index == 0)
        {
            return _body.Metadata.Owner();
        }
        if (_body is global::BlockBuilder)
        {
            return ((global::BlockBuilder)_body).Blocks()[index];
        }
        if (!(_body is BlockPage))
        {
            return null;
        }

        var page = (BlockPage)_body;
        foreach (var address in page.Blocks())
        {
            var child = (global::BlockBuilder)_store.GetFolderByKey(address);
            if (child == null) continue;
            if (index < child.Blocks().Count)
            {
                return child.Blocks()[index];
            }
            index -= child.Blocks().Count;
        }
        return null;
    }
    #endregion

    #region Nested Types
    /// <summary>
    /// Start offset and length of an entry inside a chunk's buffer, with that chunk; the chunk is
    /// null only for tag id 0.
    /// </summary>
    internal class ByteRange
    {
        private readonly uint _offset;
        private readonly uint _length;
        private readonly PacketHolder _chunk;

        public ByteRange(uint offset, uint length, PacketHolder chunk)
        {
            _offset = offset;
            _length = length;
            _chunk = chunk;
        }

        public uint Offset { get { return _offset; } }

        public uint Length { get { return _length; } }

        public PacketHolder Chunk { get { return _chunk; } }
    }

    /// <summary>
    /// Editable image of one block: header node, offset table and entries keyed by tags with ids
    /// 1..n in this block. Free space is recomputed after each change from the header height, entry
    /// sizes and page map size against MaxBlockSize.
    /// </summary>
    internal class BlockBuilder
    {
        private const int MaxBlockSize = 8176;
        private readonly ushort _blockId;
        private IMeasuredValue _node;
        private OffsetTable _offsets;
        private int _freeSpace;
        private readonly Dictionary<PropertyTag, byte[]> _entries = new Dictionary<PropertyTag, byte[]>();

        public BlockBuilder(ushort blockId, IMeasuredValue node, OffsetTable offsets, Dictionary<PropertyTag, byte[]> entries)
        {
            _node = node;
            _offsets = offsets;
            // The caller's dictionary replaces the initializer, so entries added later also show
            // up in the dictionary the caller passed.
            _entries = entries;
            _blockId = blockId;
            UpdateFreeSpace();
        }

        public ushort BlockId { get { return _blockId; } }

        public IMeasuredValue Node
        {
            get { return _node; }
            set { _node = value; }
        }

        public OffsetTable Offsets
        {
            get { return _offsets; }
            set { _offsets = value; }
        }

        public Dictionary<PropertyTag, byte[]> Entries { get { return _entries; } }

        public PropertyTag AddEntry(byte[] entry)
        {
            // The new id is count + 1, which relies on ids 1..n being contiguous; the new offset
            // is the previous end plus the entry length, and the header's page map offset moves to
            // it.
            var tag = new PropertyTag((ushort)(Entries.Count + 1), _blockId);
            Entries.Add(tag, entry);
            _offsets.AddSlot();
            _offsets.Offsets[_offsets.Count] = (uint)(_offsets.Offsets[_offsets.Count - 1] + entry.Length);
            _node.PageMapOffset((ushort)_offsets.Offsets[_offsets.Count]);
            UpdateFreeSpace();
            return tag;
        }

        public void SetEntry(PropertyTag tag, byte[] data)
        {
            // A changed length shifts every later entry, so offsets are rebuilt from the header
            // height; height 2 with entries of 4 and 6 bytes gives 2, 6, 12 and page map offset
            // 12.
            Entries[tag] = data;
            var offset = (ushort)_node.Height();
            _offsets.Offsets[0] = offset;
            for (ushort i = 1; i <= _offsets.Count; i++)
            {
                offset += (ushort)_entries[new PropertyTag(i, _blockId)].Length;
                _offsets.Offsets[i] = offset;
            }
            _node.PageMapOffset(offset);
            UpdateFreeSpace();
        }

        public bool CanFitEntry(PropertyTag tag, int size)
        {
            // Fits when the block, with this entry's old bytes swapped for size bytes, stays
            // within MaxBlockSize; no new offset slot is needed, and the tag must already exist.
            int used = UsedBytes() - _entries[tag].Length + size;
            return MaxBlockSize - used >= 0;
        }

        public bool CanFitBytes(int size)
        {
            // The extra 2 bytes are the offset slot a new entry adds to the page map.
            return _freeSpace >= size + 2;
        }

        /// <summary>
        /// With pad the block is brought out to MaxBlockSize: given room, an odd end gets one
        /// alignment byte before the page map and zeros follow it. Without pad only the alignment
        /// byte is added when the page map offset is odd. The node's page map offset and _freeSpace
        /// are changed along the way.
        /// </summary>
        public byte[] Serialize(bool pad)
        {
            byte[] result = null;
            bool padded = false;
            bool filled = false;
            var ms = new MemoryStream();
            try
            {
                var writer = new BinaryWriter(ms);
                if (pad)
                {
                    if (_freeSpace >= 2)
                    {
                        if (LastOffset() % 2u == 0u)
                        {
                            filled = true;
                        }
                        else
                        {
                            _node.PageMapOffset((ushort)(LastOffset() + 1u));
                            _freeSpace--;
                            padded = true;
                            filled = true;
                        }
                    }
                    else if (_freeSpace != 1)
                    {
                        filled = true;
                    }
                    else
                    {
                        // Exactly one free byte: the page map offset moves past it, and the single
                        // zero written for pad && !filled fills it, so no zeros follow the page
                        // map.
                        _node.PageMapOffset((ushort)(LastOffset() + 1u));
                    }
                }
                else if (_node.PageMapOffset() % 2 != 0)
                {
                    _node.PageMapOffset((ushort)(LastOffset() + 1u));
                    padded = true;
                }

                writer.Write(_node.PageMapOffset());

                // Descriptor header: kind, owner byte and key, then 8 fill codes packed two per
                // byte with the even slot in the low nibble.
                if (_node is Descriptor)
                {
                    var descriptor = (Descriptor)_node;
                    writer.Write(descriptor.Kind());
                    writer.Write((byte)descriptor.Owner());
                    writer.Write(descriptor.Key().RawValue());
                    var levels = new byte[4];
                    for (int i = 0, k = 0; i < levels.Length; i++, k += 2)
                    {
                        levels[i] = (byte)(((byte)descriptor.Slots()[k + 1] << 4) | (byte)descriptor.Slots()[k]);
                    }
                    writer.Write(levels);
                }
                // Map header: 128 fill codes packed into 64 bytes in the same nibble order.
                if (_node is NibbleArray)
                {
                    var nibbles = (NibbleArray)_node;
                    var levels = new byte[64];
                    for (int i = 0, k = 0; i < levels.Length; i++, k += 2)
                    {
                        levels[i] = (byte)(((byte)nibbles.Codes[k + 1] << 4) | (byte)nibbles.Codes[k]);
                    }
                    writer.Write(levels);
                }

                for (ushort i = 1; i <= _entries.Count; i++)
                {
                    writer.Write(_entries[new PropertyTag(i, _blockId)]);
                }
                if (padded)
                {
                    writer.Write((byte)0);
                }
                if (pad && !filled)
                {
                    writer.Write(new byte[_freeSpace]);
                }

                // Page map: count, free count, then each offset as 16 bits.
                writer.Write(_offsets.Count);
                writer.Write(_offsets.FreeCount());
                foreach (var offset in _offsets.Offsets)
                {
                    writer.Write((ushort)offset);
                }

                // Zeros after the page map bring the stream to exactly MaxBlockSize, and
                // _freeSpace keeps that count.
                if (filled)
                {
                    _freeSpace = MaxBlockSize - (int)writer.BaseStream.Length;
                    writer.Write(new byte[_freeSpace]);
                }
                writer.Flush();
                result = ms.ToArray();
            }
            finally
            {
                if (ms != null) ms.Dispose();
            }
            return result;
        }

        private void UpdateFreeSpace()
        {
            _freeSpace = MaxBlockSize - UsedBytes();
        }

        private int UsedBytes()
        {
            // Counts the header height, the entry bytes and the page map: 4 bytes for count and
            // free count plus 2 per offset.
            int used = _node.Height();
            foreach (var entry in Entries.Values)
            {
                used += entry.Length;
            }
            used += 4 + _offsets.Offsets.Length * 2;
            return used;
        }

        private uint LastOffset()
        {
            // The final offset marks the end of the last entry.
            return _offsets.Offsets[_offsets.Offsets.Length - 1];
        }
    }
    #endregion
}
