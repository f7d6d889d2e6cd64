/*
 * Reads and builds a paged heap of variable-length items held in one data block or a tree of data
 * blocks reached through a BlockStore. Each item is addressed by a NodeId that combines a
 * one-based item index with a page index. Pages are decoded into HeapPage objects, which hold a
 * header, an offset map and the item bytes. Only the last page (_leafBlock) stays in memory, and
 * other pages are reloaded from _idClient on each access. New items go to the last page; when it
 * fills, it is written, marked full in a fill-level map on page 0 or a bitmap page, and a new page
 * starts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ltp.Structures.Enums;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.Enums;

/// <summary>
/// Every write replaces _idClient with the id returned by the store, so reads after a write see the
/// updated block tree.
/// </summary>
internal class HeapOnNode
{
    /// <summary>
    /// Node whose data holds the heap. It is null for heaps built from raw bytes or created new,
    /// and in that case null is passed on to the block's AppendData.
    /// </summary>
    private readonly NodeId2 _nodeDescriptor;

    private readonly BlockStore _pstIo;

    /// <summary>
    /// Id of the root block (a single data block or a tree of them) holding all pages. It is null
    /// until the first write of a new heap, which makes WriteBlock create a block instead of
    /// appending.
    /// </summary>
    private BlockId _idClient;

    /// <summary>
    /// Number of pages. The last page has index _pageCount - 1, and CreatePage gives the next page
    /// index _pageCount.
    /// </summary>
    private int _pageCount;

    /// <summary>
    /// The last page: the only page kept in memory and the only one that receives new items.
    /// </summary>
    private HeapPage _leafBlock;

    /// <summary>
    /// Opens an existing node's heap by looking the node up in the store, taking its data block id
    /// if it is found, and then decoding the last page.
    /// </summary>
    internal HeapOnNode(NodeId2 nodeDescriptor, BlockStore pstIo)
    {
        if (nodeDescriptor.Value == 0)
        {
            throw new ArgumentException("Node Id can not be zero", "nid");
        }

        if (pstIo == null)
        {
            throw new ArgumentNullException("reader");
        }

        _nodeDescriptor = nodeDescriptor;
        _pstIo = pstIo;

        var subNid = _pstIo.FindNode(_nodeDescriptor);

        if (subNid != null)
        {
            _idClient = subNid.DataBlockId;
        }

        _leafBlock = InitializeHeap();
    }

    /// <summary>
    /// Wraps one raw page as a single-page heap with index 0, no node and no block id, so its items
    /// and GetHeapId are served from the in-memory page.
    /// </summary>
    internal HeapOnNode(byte[] blockData, BlockStore pstIo)
    {
        if (blockData == null)
        {
            throw new ArgumentNullException("blockData");
        }

        if (pstIo == null)
        {
            throw new ArgumentNullException("reader");
        }

        _nodeDescriptor = null;
        _idClient = null;

        _pstIo = pstIo;
        _pageCount = 1;

        _leafBlock = InitializeHeap(blockData, _idClient, 0);
    }

    /// <summary>
    /// Opens a heap stored under a subnode: nodeDescriptor is resolved through the subnode tree
    /// rooted at idClient to its data block, then the last page is loaded.
    /// </summary>
    internal HeapOnNode(BlockId idClient, NodeId2 nodeDescriptor, BlockStore pstIo)
    {
        if (nodeDescriptor.Value == 0)
        {
            throw new ArgumentException("Node Id can not be zero", "nidSub");
        }

        if (pstIo == null)
        {
            throw new ArgumentNullException("reader");
        }

        _nodeDescriptor = nodeDescriptor;
        _pstIo = pstIo;
        _idClient = LoadIdClient(idClient, nodeDescriptor);

        _leafBlock = InitializeHeap();
    }

    /// <summary>
    /// Starts an empty heap of the given client type with only page 0. TypePC and TypeTC then get
    /// an 8-byte tree header as their first item; other types start with no items.
    /// </summary>
    internal HeapOnNode(ClientSignature typeCode, BlockStore pstIo)
    {
        if (pstIo == null)
        {
            throw new ArgumentNullException("reader");
        }

        _nodeDescriptor = null;
        _idClient = null;
        _pstIo = pstIo;
        // InitializeHeap(typeCode) increments the count, so it must start at zero to end up at 1.
        _pageCount = 0;

        _leafBlock = InitializeHeap(typeCode);

        switch (typeCode)
        {
            case ClientSignature.TypePC:
            {
                // The header becomes item 1 of page 0, which is the NodeId(1, 0) that
                // InitializeHeap(typeCode) set as user root for non-TC types.
                AllocateUserRootBlock();
                break;
            }
            case ClientSignature.TypeTC:
            {
                AllocateUserHeaderBlock();
                break;
            }
        }
    }

    /// <summary>
    /// Compares the NodeId's Type with the page index. Items on the last page come from memory. For
    /// any other page, that page is decoded again from the block tree. An item index that the page
    /// lacks throws KeyNotFoundException from the dictionary.
    /// </summary>
    internal byte[] ReadHeapItem(NodeId index)
    {
        if (_leafBlock.GetIndex() == index.Type)
        {
            return _leafBlock.GetItems()[index];
        }

        var block = AllocateHeap((int)index.Type);

        if (block != null)
        {
            return block.GetItems()[index];
        }

        return null;
    }

    /// <summary>
    /// HasRoom reserves two extra bytes for the item's new offset entry. Writing the page before
    /// MarkPageFull updates _idClient, so the map page that MarkPageFull reloads from the store is
    /// read from a tree that already holds this page.
    /// </summary>
    internal NodeId AppendHeapItem(byte[] data)
    {
        if (!_leafBlock.HasRoom(data.Length))
        {
            WritePage(_leafBlock, true);
            MarkPageFull(_leafBlock);
            _leafBlock = CreatePage();
        }

        return _leafBlock.AddItem(data);
    }

    /// <summary>
    /// Replaces an item only if the page's used size, minus the old length and plus the new length,
    /// stays within 8176 bytes. For example, 8000 used, a 100-byte old item and a 250-byte new one
    /// give 8150, which fits. An item on another page is reloaded, updated and written back at
    /// once; the last page stays in memory.
    /// </summary>
    internal bool TryReplaceItem(NodeId hidIndex, byte[] data)
    {
        if (_leafBlock.GetIndex() == hidIndex.Type)
        {
            if (!_leafBlock.CanFit(hidIndex, data.Length))
            {
                return false;
            }

            _leafBlock.UpdateItem(hidIndex, data);
            return true;
        }

        var block = AllocateHeap((int)hidIndex.Type);

        if (!block.CanFit(hidIndex, data.Length))
        {
            return false;
        }

        block.UpdateItem(hidIndex, data);
        WritePage(block, true);
        return true;
    }

    /// <summary>
    /// Writes the in-memory last page to the store with completed false, so it is evened out but
    /// not padded to 8176 bytes, and returns the resulting reference.
    /// </summary>
    internal BlockReference ReadBlockData()
    {
        var data = _leafBlock.Serialize(false);

        var reference = WriteBlock(_leafBlock.GetBlockId(), data);

        return reference;
    }

    /// <summary>
    /// The user root lives in the page 0 header. It is taken from memory when the only page is
    /// loaded page 0; otherwise page 0 is decoded again.
    /// </summary>
    internal NodeId GetHeapId()
    {
        if (_pageCount == 1 && _leafBlock.GetIndex() == 0)
        {
            return ((HeapHeader)_leafBlock.GetHeapNode()).UserRoot;
        }

        var firstPage = AllocateHeap(0);

        return ((HeapHeader)firstPage.GetHeapNode()).UserRoot;
    }

    /// <summary>
    /// Builds an empty page numbered _pageCount. Pages 8, 136, 264 and so on ((index - 8) % 128 ==
    /// 0) get a TableContext header with every fill level empty, and all other pages get a
    /// TagHolder. The first offset is the header's SchemaVersion, which is where item data begins.
    /// </summary>
    private HeapPage CreatePage()
    {
        var pageIndex = _pageCount;
        BlockBase heapNode;

        if ((pageIndex - 8) % 128 == 0)
        {
            var bitmapHeader = new TableContext(66);

            for (var i = 0; i < bitmapHeader.FillLevels.Length; i++)
            {
                bitmapHeader.FillLevels[i] = FillLevel.FILL_LEVEL_EMPTY;
            }

            heapNode = bitmapHeader;
        }
        else
        {
            heapNode = new TagHolder(2);
        }

        var offsets = new IndexArray(0, 0);
        offsets.Offsets[0] = (uint)heapNode.SchemaVersion;

        // Incremented only after the index is captured, so this page gets the old count and the
        // next page gets the following index.
        _pageCount++;

        return new HeapPage(null, (ushort)pageIndex, heapNode, offsets, new Dictionary<NodeId, byte[]>());
    }

    /// <summary>
    /// Builds page 0 of a new heap: a HeapHeader with the client signature, 12 passed as
    /// headerSize, and a user root of item 2 for TypeTC or item 1 otherwise. It has an offset map
    /// starting at the header's SchemaVersion and no items.
    /// </summary>
    private HeapPage InitializeHeap(ClientSignature typeCode)
    {
        ushort headerSize = 12;

        var userRoot = typeCode == ClientSignature.TypeTC ? new NodeId(2, 0) : new NodeId(1, 0);

        var header = new HeapHeader(userRoot.Value, typeCode, headerSize);

        var offsets = new IndexArray(0, 0);
        offsets.Offsets[0] = (uint)header.SchemaVersion;

        _pageCount++;

        return new HeapPage(null, 0, header, offsets, new Dictionary<NodeId, byte[]>());
    }

    /// <summary>
    /// Serializes the page and stores it, then keeps the returned block id as the new root. If the
    /// written page is the last one, _leafBlock is decoded again from the updated tree.
    /// </summary>
    private BlockReference WritePage(HeapPage page, bool completed)
    {
        var data = page.Serialize(completed);

        var reference = WriteBlock(page.GetBlockId(), data);

        _idClient = reference.BlockId;

        if (page.GetIndex() == _pageCount - 1)
        {
            _leafBlock = InitializeHeap();
        }

        return reference;
    }

    /// <summary>
    /// With no tree yet, a new block holding the data is created and a descriptor carrying its
    /// length is registered. Otherwise the current root block is read and takes the page through
    /// AppendData.
    /// </summary>
    private BlockReference WriteBlock(BlockId blockId, byte[] data)
    {
        if (_idClient != null)
        {
            var block = ReadBlock(_idClient);

            return AppendData(block, blockId, data);
        }

        var reference = _pstIo.CreateBlock(data, true);

        var descriptor = new BlockDescriptor(reference, (ushort)data.Length, 2);

        _pstIo.AddBlock(descriptor);

        return reference;
    }

    /// <summary>
    /// A page with no block id has never been stored and goes through the overload without an id. A
    /// stored page passes its existing id along with the new data.
    /// </summary>
    private BlockReference AppendData(Block2 block, BlockId blockId, byte[] data)
    {
        if (blockId == null)
        {
            return block.AppendData(_nodeDescriptor, data, _pstIo);
        }

        return block.AppendData(_nodeDescriptor, blockId, data, _pstIo);
    }

    /// <summary>
    /// Finds the page holding this page's fill level: page 0 for pages 0 to 7, otherwise the bitmap
    /// page that starts its group of 128. For example, page 150 gives group (150 - 8) / 128 = 1,
    /// map page 8 + 128 = 136, and slot 150 - 136 = 14 set to full. The map page is reloaded,
    /// changed and written back.
    /// </summary>
    private void MarkPageFull(HeapPage page)
    {
        ushort mapPageIndex = 0;

        if (page.GetIndex() >= 8)
        {
            var group = (page.GetIndex() - 8) / 128;
            mapPageIndex = (ushort)(8 + 128 * group);
        }

        var mapPage = AllocateHeap(mapPageIndex);

        if (mapPageIndex == 0)
        {
            var header = (HeapHeader)mapPage.GetHeapNode();
            header.FillLevels[page.GetIndex() - mapPageIndex] = FillLevel.FILL_LEVEL_FULL;
            mapPage.SetHeapNode(header);
        }
        else
        {
            var bitmapHeader = (TableContext)mapPage.GetHeapNode();
            bitmapHeader.FillLevels[page.GetIndex() - mapPageIndex] = FillLevel.FILL_LEVEL_FULL;
            mapPage.SetHeapNode(bitmapHeader);
        }

        WritePage(mapPage, true);
    }

    /// <summary>
    /// Counts pages from the shape of the root block and decodes the last one, which becomes the
    /// page that new items are appended to.
    /// </summary>
    private HeapPage InitializeHeap()
    {
        var block = ReadBlock(_idClient);

        _pageCount = GetSlots(block);

        var lastIndex = _pageCount - 1;

        return LoadPage(block, lastIndex);
    }

    /// <summary>
    /// Reads the root block again on every call, so the page reflects the latest _idClient; no page
    /// other than _leafBlock is cached.
    /// </summary>
    private HeapPage AllocateHeap(int index)
    {
        var block = ReadBlock(_idClient);

        return LoadPage(block, index);
    }

    /// <summary>
    /// Resolves the page index to the id of the block holding it, reads that block's bytes and
    /// decodes them as page index.
    /// </summary>
    private HeapPage LoadPage(Block2 block, int index)
    {
        var blockId = GetPageBlockId(block, index);

        var data = ReadPageData(block, blockId);

        return InitializeHeap(data, blockId, index);
    }

    /// <summary>
    /// Decodes the header at the start, then the offset map at the header's PageMapOffset, then
    /// each item i from 1 to AllocationCount under NodeId(i, index). Item i spans Offsets[i - 1] up
    /// to Offsets[i].
    /// </summary>
    private HeapPage InitializeHeap(byte[] data, BlockId blockId, int index)
    {
        var blockData = new Dictionary<NodeId, byte[]>();

        var heapNode = ReadHeapNode(data, index);

        var offsets = ReadPageMap(data, heapNode.PageMapOffset);

        for (ushort i = 1; i <= offsets.AllocationCount; i++)
        {
            var hidType = new NodeId(i, (ushort)index);

            var actual = ExtractBlockData(data, hidType, offsets);

            blockData.Add(hidType, actual);
        }

        return new HeapPage(blockId, (ushort)index, heapNode, offsets, blockData);
    }

    /// <summary>
    /// A single data block is one page, a one-level tree has one page per child, and a two-level
    /// tree sums the child counts of its intermediate trees. Any other block gives zero.
    /// </summary>
    private ushort GetSlots(Block2 block)
    {
        if (block is DataBlock2)
        {
            return 1;
        }

        if (block is DataTree dataTree)
        {
            return dataTree.ChildCount;
        }

        if (block is BlockWriter blockWriter)
        {
            var totalSize = 0;

            foreach (var childId in blockWriter.Children)
            {
                var child = (DataTree)ReadBlock(childId);

                totalSize += child.ChildCount;
            }

            return (ushort)totalSize;
        }

        return 0;
    }

    /// <summary>
    /// Maps a page index to its data block id. A single data block only has page 0, whose id is
    /// _idClient itself. In a two-level tree the index is walked across children: with children of
    /// 5 and 7 pages, index 9 skips the first (9 - 5 = 4) and returns entry 4 of the second.
    /// Children that are not DataTree are skipped, and an index past the end gives null.
    /// </summary>
    private BlockId GetPageBlockId(Block2 block, int index)
    {
        if (block.Type == BlockType.DataBlock && index != 0)
        {
            throw new ArgumentOutOfRangeException(index.ToString(CultureInfo.InvariantCulture), "Index out of range. This is a single-block configuration");
        }

        switch (block.Type)
        {
            case BlockType.DataBlock:
            {
                return _idClient;
            }
            case BlockType.XBlock:
            {
                var dataTree = block as DataTree;

                if (dataTree == null)
                {
                    return null;
                }

                return dataTree.ChildIds[index];
            }
            case BlockType.XxBlock:
            {
                var blockWriter = block as BlockWriter;
                var remaining = index;

                if (blockWriter == null)
                {
                    return null;
                }

                foreach (var childId in blockWriter.Children)
                {
                    var child = ReadBlock(childId) as DataTree;

                    if (child == null)
                    {
                        continue;
                    }

                    if (remaining < child.ChildIds.Count)
                    {
                        return child.ChildIds[remaining];
                    }

                    remaining -= child.ChildIds.Count;
                }

                return null;
            }
        }

        return null;
    }

    /// <summary>
    /// A single data block already holds the bytes, so it is not read again by id; for trees the
    /// leaf block is read. Returns null for a null id, an unknown block type, or a block that isn't
    /// a DataBlock2.
    /// </summary>
    private byte[] ReadPageData(Block2 block, BlockId blockId)
    {
        if (blockId == null)
        {
            return null;
        }

        DataBlock2 dataBlock;

        switch (block.Type)
        {
            case BlockType.DataBlock:
            {
                dataBlock = block as DataBlock2;
                break;
            }
            case BlockType.XBlock:
            case BlockType.XxBlock:
            {
                dataBlock = ReadBlock(blockId) as DataBlock2;
                break;
            }
            default:
            {
                return null;
            }
        }

        if (dataBlock == null)
        {
            return null;
        }

        return dataBlock.Data;
    }

    /// <summary>
    /// Page 0 is read as a HeapHeader: page map offset at bytes 0-1, client signature at byte 3,
    /// user root at bytes 4-7, and packed fill levels at bytes 8-11. Bitmap pages carry 64 bytes of
    /// fill levels from byte 2. Every other page has only the 2-byte map offset.
    /// </summary>
    private BlockBase ReadHeapNode(byte[] data, int index)
    {
        if (index == 0)
        {
            var header = new HeapHeader(BitConverter.ToUInt32(data, 4), (ClientSignature)data[3], BitConverter.ToUInt16(data, 0));

            var fillLevels = BitConverter.ToUInt32(data, 8);

            for (var i = 0; i < header.FillLevels.Length; i++)
            {
                // Four bits per page, lowest nibble first; for example, 0x21 gives level 1 for
                // page 0 and level 2 for page 1.
                header.FillLevels[i] = (FillLevel)(fillLevels & 15);
                fillLevels >>= 4;
            }

            return header;
        }

        if ((index - 8) % 128 != 0)
        {
            return new TagHolder(BitConverter.ToUInt16(data, 0));
        }

        var bitmapHeader = new TableContext(BitConverter.ToUInt16(data, 0));

        var packedLevels = new byte[64];
        Buffer.BlockCopy(data, 2, packedLevels, 0, packedLevels.Length);

        var k = 0;
        // Each byte yields two levels, the low nibble for the even slot and the high nibble for
        // the odd one, so 64 bytes give 128 levels. The shifts only change the local copy.
        for (var i = 0; i < packedLevels.Length; i++)
        {
            bitmapHeader.FillLevels[k] = (FillLevel)(packedLevels[i] & 15);
            packedLevels[i] = (byte)(packedLevels[i] >> 4);
            k++;

            bitmapHeader.FillLevels[k] = (FillLevel)(packedLevels[i] & 15);
            packedLevels[i] = (byte)(packedLevels[i] >> 4);
            k++;
        }

        return bitmapHeader;
    }

    /// <summary>
    /// The map at offset holds two 16-bit counts, read from bytes 2 and 0, then one 16-bit offset
    /// per entry. Each check runs before the bytes it guards are read: offset past the data, a map
    /// under 4 bytes, and a map shorter than its entry list all throw InvalidDataException.
    /// </summary>
    private IndexArray ReadPageMap(byte[] data, ushort offset)
    {
        if (offset > data.Length || data.Length - offset < 4)
        {
            throw new InvalidDataException("Heap page map offset is out of range.");
        }

        var pageMap = new byte[data.Length - offset];

        Buffer.BlockCopy(data, offset, pageMap, 0, pageMap.Length);

        var offsets = new IndexArray(BitConverter.ToUInt16(pageMap, 2), BitConverter.ToUInt16(pageMap, 0));

        if ((long)pageMap.Length < 4L + (long)offsets.Offsets.Length * 2)
        {
            throw new InvalidDataException("Heap page map is truncated.");
        }

        for (var i = 0; i < offsets.Offsets.Length; i++)
        {
            offsets.Offsets[i] = BitConverter.ToUInt16(pageMap, 4 + i * 2);
        }

        return offsets;
    }

    /// <summary>
    /// Item indexes are one-based, so item n starts at Offsets[n - 1].
    /// </summary>
    private uint GetDataOffset(NodeId index, IndexArray idType)
    {
        return idType.Offsets[index.Index - 1];
    }

    /// <summary>
    /// Length is the next offset minus this one; for example, offsets 12, 20 and 35 give item 2 a
    /// length of 15.
    /// </summary>
    private uint GetDataLength(NodeId index, IndexArray idType)
    {
        var offset = idType.Offsets[index.Index];

        return offset - idType.Offsets[index.Index - 1];
    }

    /// <summary>
    /// Index 0 carries no data and gives null. Otherwise the end offset must be inside the offset
    /// array and the data, and not before the start.
    /// </summary>
    private byte[] ExtractBlockData(byte[] data, NodeId index, IndexArray idType)
    {
        if (index.Index == 0)
        {
            return null;
        }

        if (index.Index >= idType.Offsets.Length)
        {
            throw new InvalidDataException("Heap item index is out of range.");
        }

        var offset = GetDataOffset(index, idType);
        var end = idType.Offsets[index.Index];

        if (end < offset || end > (uint)data.Length)
        {
            throw new InvalidDataException("Heap item offsets are out of range.");
        }

        var dataLength = GetDataLength(index, idType);

        var value = new byte[(long) dataLength];

        Buffer.BlockCopy(data, (int) offset, value, 0, value.Length);
        return value;
    }

    /// <summary>
    /// Resolves the id to its descriptor through the store, then reads the block it describes.
    /// </summary>
    private Block2 ReadBlock(BlockId blockId)
    {
        var descriptor = _pstIo.FindBlock(blockId);

        return _pstIo.ReadBlock(descriptor);
    }

    /// <summary>
    /// Searches a subnode tree depth-first. A SlBlock is scanned for an entry whose node value
    /// matches, and that entry's BlockTree id is returned. A SiBlock recurses into each child in
    /// order and returns the first match. Null means no match or a different block type.
    /// </summary>
    private BlockId LoadIdClient(BlockId idClient, NodeId2 nodeDescriptor)
    {
        var block = ReadBlock(idClient);

        if (block.Type == BlockType.SlBlock)
        {
            var blockTable = (BlockTable)block;

            foreach (var root in blockTable.Blocks)
            {
                if (root.Index.Value == nodeDescriptor.Value)
                {
                    return root.BlockTree;
                }
            }

            return null;
        }

        if (block.Type == BlockType.SiBlock)
        {
            var indexBlock = (IndexBlock)block;

            foreach (var record in indexBlock.Records)
            {
                var result = LoadIdClient(record.ChildId, nodeDescriptor);

                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        return null;
    }

    /// <summary>
    /// TypePC tree header with key size 2, entry size 6, zero levels and root NodeId(2, 0), which
    /// points at the item that will follow this header on page 0.
    /// </summary>
    private void AllocateUserRootBlock()
    {
        var userRoot = new NodeId(2, 0);

        var header = CreateBTreeHeader(ClientSignature.TypeBTH, 2, 6, 0, userRoot);

        AppendHeapItem(header);
    }

    /// <summary>
    /// TypeTC tree header with key and entry size 4 and zero levels; its root is a NodeId built
    /// from the raw value 96.
    /// </summary>
    private void AllocateUserHeaderBlock()
    {
        var userRoot = new NodeId(96u);

        var header = CreateBTreeHeader(ClientSignature.TypeBTH, 4, 4, 0, userRoot);

        AppendHeapItem(header);
    }

    /// <summary>
    /// Eight bytes: signature, key size, entry size and level count, then the 4-byte root value in
    /// BitConverter byte order.
    /// </summary>
    private byte[] CreateBTreeHeader(ClientSignature typeCode, byte keySize, byte entrySize, byte levels, NodeId root)
    {
        var header = new byte[8];

        header[0] = (byte)typeCode;
        header[1] = keySize;
        header[2] = entrySize;
        header[3] = levels;

        Buffer.BlockCopy(BitConverter.GetBytes(root.Value), 0, header, 4, 4);

        return header;
    }

    /// <summary>
    /// In-memory form of one heap page: header, offset map and item bytes keyed by NodeId. After
    /// each change _freeSpace is recomputed from these parts, and it drives HasRoom and the padding
    /// choices in Serialize.
    /// </summary>
    private class HeapPage
    {
        /// <summary>
        /// Size limit of a page; completed pages are padded up to exactly this many bytes.
        /// </summary>
        private const int MaximumHeapBlockSize = 8176;

        private readonly ushort _index;

        private BlockBase _heapNode;

        private IndexArray _offsets;

        private int _freeSpace;

        private BlockId _blockId;

        /// <summary>
        /// The constructor replaces this with the dictionary it is given, so the page and its
        /// creator share that dictionary.
        /// </summary>
        private readonly Dictionary<NodeId, byte[]> _items = new Dictionary<NodeId, byte[]>();

        public HeapPage(BlockId blockId, ushort index, BlockBase heapNode, IndexArray offsets, Dictionary<NodeId, byte[]> items)
        {
            _heapNode = heapNode;
            _offsets = offsets;
            _items = items;
            _index = index;
            _blockId = blockId;

            HeapSizeUpdated();
        }

        public ushort GetIndex()
        {
            return _index;
        }

        public BlockBase GetHeapNode()
        {
            return _heapNode;
        }

        public void SetHeapNode(BlockBase heapNode)
        {
            _heapNode = heapNode;
        }

        public IndexArray GetOffsets()
        {
            return _offsets;
        }

        public void SetOffsets(IndexArray offsets)
        {
            _offsets = offsets;
        }

        public Dictionary<NodeId, byte[]> GetItems()
        {
            return _items;
        }

        public BlockId GetBlockId()
        {
            return _blockId;
        }

        /// <summary>
        /// The new id is item count + 1 on this page, so items must stay numbered 1..n without
        /// gaps. The new offset is the previous end plus the length; for example, an end of 40 and
        /// 10 bytes give 50, which also becomes the page map offset because the map follows the
        /// data.
        /// </summary>
        public NodeId AddItem(byte[] data)
        {
            var hidType = new NodeId((ushort)(GetItems().Count + 1), _index);

            GetItems().Add(hidType, data);

            _offsets.AddAllocation();

            _offsets.Offsets[(int)_offsets.AllocationCount] = (uint)(_offsets.Offsets[_offsets.AllocationCount - 1] + data.Length);

            _heapNode.PageMapOffset = (ushort)_offsets.Offsets[(int)_offsets.AllocationCount];

            HeapSizeUpdated();

            return hidType;
        }

        /// <summary>
        /// Rebuilds every offset from the header's SchemaVersion by adding item lengths in index
        /// order, so items after this one move when its length changes.
        /// </summary>
        public void UpdateItem(NodeId hidIndex, byte[] data)
        {
            GetItems()[hidIndex] = data;

            var currentHeapOffset = (ushort)_heapNode.SchemaVersion;

            _offsets.Offsets[0] = currentHeapOffset;

            for (ushort i = 1; i <= _offsets.AllocationCount; i++)
            {
                currentHeapOffset += (ushort)_items[new NodeId(i, _index)].Length;

                _offsets.Offsets[i] = currentHeapOffset;
            }

            _heapNode.PageMapOffset = currentHeapOffset;
            HeapSizeUpdated();
        }

        /// <summary>
        /// Computes the page size as if this item's bytes had length bytes, with no extra offset
        /// entry because the item already has one.
        /// </summary>
        public bool CanFit(NodeId index, int length)
        {
            int fillLevel = GetUsedSize() - _items[index].Length + length;

            return MaximumHeapBlockSize - fillLevel >= 0;
        }

        public bool HasRoom(int length)
        {
            return _freeSpace >= length + 2;
        }

        /// <summary>
        /// Writes the map offset, then the header fields (HeapHeader) or 64 packed fill bytes
        /// (TableContext), then the items in index order, then allocation count, free count and
        /// offsets. An odd end of data gets one zero byte, and the map offset moves past it. When
        /// completed, the page is padded with zeros to 8176 bytes after the map; with exactly one
        /// byte free, that byte is written before the map instead.
        /// </summary>
        public byte[] Serialize(bool completed)
        {
            byte[] data;
            var padded = false;
            var filled = false;

            using (var ms = new MemoryStream())
            {
                using (var writer = new BinaryWriter(ms))
                {
                    if (completed)
                    {
                        if (_freeSpace >= 2)
                        {
                            if (HeapSize() % 2 == 0)
                            {
                                filled = true;
                            }
                            else
                            {
                                _heapNode.PageMapOffset = (ushort)(HeapSize() + 1);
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
                            _heapNode.PageMapOffset = (ushort)(HeapSize() + 1);
                        }
                    }
                    else if (HeapSize() % 2 != 0)
                    {
                        _heapNode.PageMapOffset = (ushort)(HeapSize() + 1);
                        padded = true;
                    }

                    writer.Write(_heapNode.PageMapOffset);

                    if (_heapNode is HeapHeader header)
                    {
                        writer.Write(header.Signature);
                        writer.Write((byte)header.ClientSignature);
                        writer.Write(header.UserRoot.Value);

                        var userData = new byte[4];

                        var i = 0;
                        for (var j = 0; j < userData.Length; j++)
                        {
                            // Two fill levels per byte, level i + 1 in the high nibble and level i
                            // in the low, matching how ReadHeapNode unpacks them.
                            userData[j] |= (byte)header.FillLevels[i + 1];
                            userData[j] = (byte)(userData[j] << 4);

                            i++;

                            userData[j] |= (byte)header.FillLevels[i - 1];

                            i++;
                        }

                        writer.Write(userData);
                    }

                    if (_heapNode is TableContext bitmapHeader)
                    {
                        var closeFill = new byte[64];

                        var k = 0;
                        for (var i1 = 0; i1 < closeFill.Length; i1++)
                        {
                            closeFill[i1] |= (byte)bitmapHeader.FillLevels[k + 1];
                            closeFill[i1] = (byte)(closeFill[i1] << 4);

                            k++;

                            closeFill[i1] |= (byte)bitmapHeader.FillLevels[k - 1];

                            k++;
                        }

                        writer.Write(closeFill);
                    }

                    // Items are looked up by index 1..Count, so a gap in numbering throws
                    // KeyNotFoundException here.
                    for (ushort itemIndex = 1; itemIndex <= _items.Count; itemIndex++)
                    {
                        writer.Write(_items[new NodeId(itemIndex, _index)]);
                    }

                    if (padded)
                    {
                        writer.Write((byte)0);
                    }

                    if (completed && !filled)
                    {
                        writer.Write(new byte[_freeSpace]);
                    }

                    writer.Write(_offsets.AllocationCount);
                    writer.Write(_offsets.FreeCount);

                    var blockOffsets = _offsets.Offsets;
                    foreach (var offset in blockOffsets)
                    {
                        var item = (ushort)offset;
                        writer.Write(item);
                    }

                    // The pad size is stored back in _freeSpace, so a later call sees the page as
                    // filled to the limit.
                    if (filled)
                    {
                        _freeSpace = MaximumHeapBlockSize - (int)writer.BaseStream.Length;
                        writer.Write(new byte[_freeSpace]);
                    }

                    writer.Flush();
                    data = ms.ToArray();
                }
            }

            return data;
        }

        private void HeapSizeUpdated()
        {
            _freeSpace = MaximumHeapBlockSize - GetUsedSize();
        }

        /// <summary>
        /// Header size (SchemaVersion) plus item bytes plus the map's 4 count bytes and 2 bytes per
        /// offset. For example, a 12-byte header, items of 8 and 20 bytes and three offsets give 12
        /// + 28 + 4 + 6 = 50.
        /// </summary>
        private int GetUsedSize()
        {
            int currentFill = _heapNode.SchemaVersion;

            foreach (var data in GetItems().Values)
            {
                currentFill += data.Length;
            }

            currentFill += 4 + _offsets.Offsets.Length * 2;

            return currentFill;
        }

        /// <summary>
        /// The end of the item data is the last offset entry.
        /// </summary>
        private uint HeapSize()
        {
            return _offsets.Offsets[_offsets.Offsets.Length - 1];
        }
    }
}
