/*
 * Reads and rewrites a heap stored across one or more pages of a node's data. Each page is a block
 * with a small header, variable-length items and a trailing map of ushort offsets. An item is
 * addressed by a NodeId whose Type is the page index and whose Index is its 1-based slot in that
 * page's offset map. Construction loads the node's root block, caches page 0 and makes the last
 * page the active page that receives new items. WritePage stores page bytes, reloads the root
 * block and refreshes the cached page 0. Pages 0, 8, 136 and every 128th page after 8 also carry
 * fill levels for the pages they cover, and a static builder produces the bytes of a fresh
 * single-page heap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ltp.Structures.Enums;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.Enums;

internal class PropertyContext2
{
    private readonly PstContainer _pstFileReference;
    /// <summary>
    /// Root block of the node's data; it is replaced after every page write so that later lookups
    /// resolve the new block ids.
    /// </summary>
    private Block2 _btreeOnHeapHeader;
    /// <summary>
    /// Cached copy of page 0; LocateSpan reads items on page 0 from here, and it is reloaded
    /// whenever page 0 is written.
    /// </summary>
    private BufferHolder _pageMap;
    /// <summary>
    /// Page that receives new items; changes to it stay in memory until Flush, WritePage or a full
    /// page forces a write.
    /// </summary>
    private HeapPage _activePage;
    private NodeId2 _allocId;
    /// <summary>
    /// Besides counting pages, this is the index that AddNewEntry gives the next new page;
    /// WritePage increments it when a page beyond the stored ones is written.
    /// </summary>
    private ushort _activePageNumber;

    public PropertyContext2(uint nid, PstContainer reader) : this(new NodeId2(nid), reader)
    {
    }

    /// <summary>
    ///     Creates a heap on the given node.
    /// </summary>
    /// <param name="nid">Node ID of the heap.</param>
    /// <param name="reader">The OST-file that the Data resides in.</param>
    public PropertyContext2(NodeId2 nid, PstContainer reader)
    {
        if (nid.gxx() == 0) throw new ArgumentException("Node Id can not be zero", nameof(nid));
        if (reader == null) throw new ArgumentNullException(nameof(reader));
        _allocId = nid;
        _pstFileReference = reader;
        // The constructor without a block must fetch the root block itself before the header
        // fields below can be checked.
        _btreeOnHeapHeader = _pstFileReference.mxl(_allocId);
        // A header whose three fields are all zero is treated as corrupt, so a node with no usable
        // data is rejected at construction.
        if (_btreeOnHeapHeader.__nd4735e3a265e16eee03f5971().jns().GetMaskedId() == 0
            && _btreeOnHeapHeader.__nd4735e3a265e16eee03f5971().jnu() == 0
            && _btreeOnHeapHeader.__nd4735e3a265e16eee03f5971().jnt() == 0)
            throw new CorruptFileException("The file appears to be corrupted.");

        // Initialize dispatches on the root block's type, so the root block must be assigned
        // first.
        Initialize();
    }

    /// <summary>
    ///     Creates a heap on the given node from a block that is already known.
    /// </summary>
    /// <param name="nid">Node ID to create this heap on.</param>
    /// <param name="reader">The OST-file that the Data resides in.</param>
    /// <param name="block">The OST-block that represents this heap</param>
    public PropertyContext2(NodeId2 nid, PstContainer reader, Block2 block)
    {
        if (nid.gxx() == 0) throw new ArgumentException("Node Id can not be zero", nameof(nid));
        if (reader == null) throw new ArgumentNullException(nameof(reader));
        if (block == null) throw new ArgumentNullException(nameof(block));

        _allocId = nid;
        _pstFileReference = reader;
        _btreeOnHeapHeader = block;

        Initialize();
    }

    /// <summary>
    ///     The first page of the heap.
    /// </summary>
    internal BufferHolder Heap
    {
        get { return _pageMap; }
    }

    /// <summary>
    ///     The node this heap lives on.
    /// </summary>
    internal NodeId2 NodeId
    {
        get { return _allocId; }
        // CreateNodeFor passes this id on every write, so changing it redirects later page writes
        // to another node.
        set { _allocId = value; }
    }

    /// <summary>
    ///     The block that holds the heap data.
    /// </summary>
    internal Block2 Block
    {
        get { return _btreeOnHeapHeader; }
    }

    internal PstContainer Store
    {
        get { return _pstFileReference; }
    }

    /// <summary>
    ///     The number of pages of the heap.
    /// </summary>
    internal ushort Type
    {
        get { return _activePageNumber; }
        set { _activePageNumber = value; }
    }

    /// <summary>
    ///     Helper function to create The Heap inmemory representation
    /// </summary>
    /// <param name="userData"></param>
    /// <param name="clientSignature"></param>
    /// <returns></returns>
    public static byte[] BuildHeapOnNode(Dictionary<uint, byte[]> userData, ClientSignature clientSignature)
    {
        byte[] storage;
        NodeId userRootHid;
        // Starts at 12, the length of the header BuildHeader writes (2 + 1 + 1 + 4 + 4 bytes), so
        // the first item begins right after it.
        ushort offsetFromFront = 12;
        switch (clientSignature)
        {
            // A TC heap gets NodeId(2, 0) as its root item; every other signature gets NodeId(1,
            // 0).
            case ClientSignature.TypeTC:
                userRootHid = new NodeId(2, 0);
                break;
            default:
                userRootHid = new NodeId(1, 0);
                break;
        }

        // userData must hold keys NodeId(i, 0).Value for i = 1..count; a missing key makes the
        // dictionary indexer throw.
        var count = (ushort)userData.Count;
        // One more slot than items because slot i holds the end of item i and slot 0 the start.
        // For items of 5 and 4 bytes the table is 12, 17, 21.
        var pageMapAllocationTable = new uint[count + 1];
        pageMapAllocationTable[0] = 12; // the Start offset to the first allocation.
        for (ushort i = 1; i <= count; i++)
        {
            offsetFromFront += (ushort)userData[new NodeId(i, 0).Value].Length;
            pageMapAllocationTable[i] = offsetFromFront;
        }

        using (var ms = new MemoryStream())
        {
            var padded = false;
            // The page map must start on an even offset; with the 5- and 4-byte example 21 becomes
            // 22 and one zero byte is written after the items.
            if (offsetFromFront % 2 != 0)
            {
                offsetFromFront++;
                padded = true;
            }

            var wtr = new BinaryWriter(ms);
            // The header records the padded offset, so a reader finds the map after the padding
            // byte.
            wtr.Write(BuildHeader(offsetFromFront, clientSignature, userRootHid));

            //now write all the allocations
            for (ushort i = 1; i <= count; i++)
            {
                wtr.Write(userData[new NodeId(i, 0).Value]);
            }

            if (padded)
            {
                wtr.Write((byte)0);
            }

            //create the pagemap footer
            wtr.Write(BuildPageMap(count, 0, pageMapAllocationTable));

            //last write and store
            wtr.Flush();
            storage = ms.ToArray();
        }

        return storage;
    }

    /// <summary>
    /// Reads the heap page with the index provided
    /// </summary>
    /// <param name="pageIndex"></param>
    /// <returns></returns>
    public BufferHolder ReadHeap(int pageIndex)
    {
        // The XxBlock path passes pageIndex by ref and may change it, so the original index is
        // kept for choosing the header reader below.
        var requestedIndex = pageIndex;
        DataBlock2 block = null;
        var heap = new BufferHolder();
        // A single data block holds only page 0.
        if (_btreeOnHeapHeader.__n6b86b273ff34fce19d6b804e() == BlockType.DataBlock && pageIndex > 0)
            throw new ArgumentOutOfRangeException(pageIndex.ToString(), "Index out of range. This is a single-block configuration");

        // Page 0 always carries the heap header, so its header is read with mxh.
        if (pageIndex == 0)
        {
            switch (_btreeOnHeapHeader.__n6b86b273ff34fce19d6b804e())
            {
                case BlockType.DataBlock:
                    block = _btreeOnHeapHeader as DataBlock2;
                    break;
                case BlockType.XBlock:
                    var tree = _btreeOnHeapHeader as DataTree;
                    if (tree != null)
                    {
                        block = tree.mwc(_pstFileReference.mxh(), pageIndex);
                    }
                    break;
                case BlockType.XxBlock:
                    var writer = _btreeOnHeapHeader as BlockWriter;
                    if (writer != null)
                    {
                        block = writer.GetEntryAt(_pstFileReference.mxh(), ref pageIndex);
                    }
                    break;
            }

            if (block != null)
            {
                heap.SetHeader((BlockBase)_pstFileReference.mxh(block));
            }
        }
        else if (pageIndex > 0)
        {
            switch (_btreeOnHeapHeader.__n6b86b273ff34fce19d6b804e())
            {
                case BlockType.XBlock:
                    var tree = _btreeOnHeapHeader as DataTree;
                    if (tree != null)
                    {
                        block = tree.mwc(_pstFileReference.mxh(), pageIndex);
                    }
                    break;
                case BlockType.XxBlock:
                    var writer = _btreeOnHeapHeader as BlockWriter;
                    if (writer != null)
                    {
                        block = writer.GetEntryAt(_pstFileReference.mxh(), ref pageIndex);
                    }
                    break;
            }

            // Pages 8, 136, 264 and so on use the fill-level header read by mxk. For indices 1 to
            // 7 the C# remainder is negative, so they take the plain header path.
            if (requestedIndex != 0 && (requestedIndex - 8) % 128 == 0)
            {
                heap.SetHeader((BlockBase)_pstFileReference.mxk(block));
            }
            else
            {
                heap.SetHeader((BlockBase)_pstFileReference.mxi(block));
            }
        }

        // The trailer is read using the header just set, so SetHeader must run first; the payload
        // is the whole block data that the trailer offsets point into.
        heap.SetTrailer(_pstFileReference.mxk(block, heap.GetHeader()));
        heap.SetPayload(block.Data);
        return heap;
    }

    /// <summary>
    /// Retrieves the data of the item with the index provided
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public byte[] GetValueBytes(NodeId index)
    {
        // Index 0 addresses no item and yields null rather than an empty array.
        if (index.Index == 0)
        {
            return null;
        }

        var span = LocateSpan(index);
        var payload = span.Heap != null ? span.Heap.GetPayload() : null;
        // The cast to long keeps offset plus length from wrapping before it is compared with the
        // payload size.
        if (payload != null && (long)span.Offset + span.Length > payload.Length)
            throw new CorruptFileException("The file appears to be corrupted.");

        var itemBytes = new byte[span.Length];
        if (span.Heap != null)
        {
            // Offsets in the trailer are absolute positions in the page payload, so the item is
            // copied straight from there.
            Buffer.BlockCopy(payload, (int)span.Offset, itemBytes, 0, itemBytes.Length);
        }
        return itemBytes;
    }

    internal BlockSpan LocateSpan(NodeId index)
    {
        BufferHolder heap = null;
        uint itemLength = 0;
        uint startOfItem = 0;
        if (index.Index != 0)
        {
            // Page 0 is served from the cached _pageMap; any other page is read from the store on
            // each call.
            heap = index.Type == 0 ? Heap : ReadHeap((int)index.Type);
            var indexArray = heap.GetTrailer().aij();
            // Index must be below the slot count because slot Index is read as the item's end.
            if (indexArray == null || index.Index >= indexArray.Length)
                throw new CorruptFileException("The file appears to be corrupted.");
            // Item i spans from slot i-1 to slot i. With slots 12, 17, 21, index 2 gives offset 17
            // and length 4.
            startOfItem = indexArray[index.Index - 1];
            var endOfItem = indexArray[index.Index];
            if (endOfItem < startOfItem)
                throw new CorruptFileException("The file appears to be corrupted.");
            itemLength = endOfItem - startOfItem;
        }
        return new BlockSpan(startOfItem, itemLength, heap);
    }

    internal HeapPage GetPage(ushort pageIndex)
    {
        var entries = new Dictionary<NodeId, byte[]>();
        var heap = ReadHeap(pageIndex);
        // ail() gives the item count from the trailer; items are collected as slots 1..count, each
        // read again through GetValueBytes.
        for (ushort i = 1; i <= heap.GetTrailer().ail(); i++)
        {
            var itemIndex = new NodeId(i, pageIndex);
            entries.Add(itemIndex, GetValueBytes(itemIndex));
        }
        return new HeapPage(pageIndex, heap.GetHeader(), heap.GetTrailer(), entries);
    }

    internal NodeId AddNewEntry(byte[] data)
    {
        var pageNumber = Type;
        BlockBase pageSource;
        // The new page gets index Type, the current page count; pages 8, 136 and so on are
        // fill-level pages and start with every level empty.
        if ((pageNumber - 8) % 128 == 0)
        {
            // 66 is the 2-byte leading field plus the 64 fill-level bytes ToBytes writes for a
            // TableContext; 2 below is that field alone. Adding data.Length gives where the single
            // item ends.
            var context = new TableContext((ushort)(66 + data.Length));
            for (var i = 0; i < context.aip().Length; i++)
            {
                context.aip()[i] = FillLevel.FILL_LEVEL_EMPTY;
            }
            pageSource = context;
        }
        else
        {
            pageSource = new TagHolder((ushort)(2 + data.Length));
        }

        // The offset map gets two slots: the start after the page header and the end of the one
        // item.
        var newIndex = new IndexArray(0, 1);
        newIndex.aij()[0] = (uint)pageSource.__n6b86b273ff34fce19d6b804e();
        newIndex.aij()[1] = (uint)(pageSource.__n6b86b273ff34fce19d6b804e() + data.Length);
        //return the index to the item
        var ltpRowId = new NodeId(1, pageNumber);
        var dataPages = new Dictionary<NodeId, byte[]>();
        dataPages.Add(ltpRowId, data);
        // The new page replaces the active page only in memory; it reaches the store when written,
        // and that write increments Type.
        _activePage = new HeapPage(ltpRowId.Type, pageSource, newIndex, dataPages);
        return ltpRowId;
    }

    internal void Flush(bool fillPage)
    {
        WritePage(_activePage, fillPage);
    }

    internal BlockReference WriteCurrentPage(bool fillPage)
    {
        var pageBytes = _activePage.ToBytes(fillPage);
        // Unlike WritePage, this path stores the bytes as a fresh block, registers a descriptor
        // for it and leaves Type unchanged.
        var reference = _pstFileReference.mxh().phs(pageBytes, true);
        var descriptor = new BlockDescriptor(reference, (ushort)pageBytes.Length, 2);
        _pstFileReference.mxh().phv(descriptor);
        // The root block is reloaded from the new block id so later reads see the written page.
        _btreeOnHeapHeader = _pstFileReference.mxk(reference.BlockId);
        if (_activePage.Index == 0)
        {
            _pageMap = ReadHeap(0);
        }
        return reference;
    }

    internal void WritePage(HeapPage page, bool fillPage)
    {
        var pageBytes = page.ToBytes(fillPage);
        BlockReference reference;
        // Type - 1 is computed as an int, so with Type 0 any index counts as new; an index at or
        // past Type means the page has no stored block yet.
        if (page.Index > Type - 1)
        {
            reference = CreateNodeFor(null, pageBytes);
            Type++;
        }
        else
        {
            // An existing page is rewritten at the block id it already occupies.
            var blockId = GetBlockIdAt(page.Index);
            reference = CreateNodeFor(blockId, pageBytes);
        }

        _btreeOnHeapHeader = _pstFileReference.mxk(reference.BlockId);
        // Page 0 is cached in _pageMap, so the cache is reloaded after it changes.
        if (page.Index == 0)
        {
            _pageMap = ReadHeap(0);
        }
    }

    internal BlockReference CreateNodeFor(BlockId blockId, byte[] data)
    {
        if (blockId == null)
        {
            // Without a block id the root block adds a new page; with one it replaces that page.
            return _btreeOnHeapHeader.__n5feceb66ffc86f38d952786c(_allocId, data, _pstFileReference.mxh());
        }
        return _btreeOnHeapHeader.__n5feceb66ffc86f38d952786c(_allocId, blockId, data, _pstFileReference.mxh());
    }

    internal NodeId AppendValue(byte[] data)
    {
        return InsertValue(data, true);
    }

    internal NodeId InsertValue(byte[] data, bool writeToStream)
    {
        // Room for the item plus its 2-byte offset slot means the item joins the active page in
        // memory only.
        if (_activePage.HasSpaceFor(data.Length))
        {
            return _activePage.AddEntry(data);
        }

        // writeToStream decides whether the full page is padded to the full page size when
        // written.
        if (writeToStream)
        {
            WritePage(_activePage, true);
        }
        else
        {
            WritePage(_activePage, false);
        }

        // The page is written first so that Type already counts it when AddNewEntry picks the next
        // page index. For example, with Type 3 and full active page 2, page 2 is rewritten, marked
        // full in page 0, and the new item starts page 3.
        MarkPageFull(_activePage);
        return AddNewEntry(data);
    }

    internal HeapReference StoreAsNode(byte[] data, out BlockId blockId)
    {
        // An item that does not fit the active page is stored as a block of its own, wrapped in a
        // one-entry block table.
        if (!_activePage.HasSpaceFor(data.Length))
        {
            NdbRoots createBlock = _pstFileReference.mxh().phs(data, (BlockId)null, NidType.NID_TYPE_LTP);
            IList<NdbRoots> nodeBlocks = new List<NdbRoots>();
            nodeBlocks.Add(createBlock);
            var xBlock = new BlockTable(nodeBlocks);
            var reference = _pstFileReference.mxh().phs((Block2)xBlock);
            blockId = reference.BlockId;
            // The caller tells the two outcomes apart by blockId: set for an item stored as its
            // own block, null for an item in the active page.
            return new HeapReference(createBlock.Index.gxx());
        }

        blockId = null;
        var hid = _activePage.AddEntry(data);
        return new HeapReference(hid.Value);
    }

    internal bool TryWriteValue(NodeId index, byte[] data, bool writeToStream)
    {
        // Items on the active page are changed in memory only; items on other pages are loaded,
        // changed and written at once.
        if (_activePage.Index == index.Type)
        {
            // Returns false without changing anything when the resized page would exceed the
            // maximum page size.
            if (!_activePage.CanResize(index, data.Length))
            {
                return false;
            }

            _activePage.SetEntry(index, data);
            return true;
        }

        var page = GetPage(index.Type);
        if (!page.CanResize(index, data.Length))
        {
            return false;
        }

        page.SetEntry(index, data);
        WritePage(page, writeToStream);
        return true;
    }

    internal bool SetValue(NodeId index, byte[] data)
    {
        return TryWriteValue(index, data, true);
    }

    internal void WriteEntries(NodeId index, SortedList<long, NodeIndex.NodeEntry> entries)
    {
        // The active page is used directly so its unsaved items are not lost by reloading it from
        // the store.
        var page = _activePage.Index == index.Type ? _activePage : GetPage(index.Type);

        // The first entry that passes the fcv and fcw checks and fits replaces the item at index;
        // the loop stops after it.
        foreach (var entry in entries.Values)
        {
            if (!entry.fcv() || entry.fcw() || !page.CanResize(index, entry.fcx().Length))
            {
                continue;
            }

            page.SetEntry(index, entry.fcx());
            entry.fcv(index);
            break;
        }

        // Eligible entries with room for the item and its offset slot are appended as new items on
        // the same page.
        foreach (var entry in entries.Values)
        {
            if (!entry.fcv() || entry.fcw() || !page.HasSpaceFor(entry.fcx().Length))
            {
                continue;
            }

            var newIndex = page.AddEntry(entry.fcx());
            entry.fcv(newIndex);
        }

        // Page 0 and the fill-level pages mark themselves full in their own slot 0. MarkPageFull
        // would reload that page from the store and write it, and the write below would then
        // overwrite its own change.
        if (page.Index == 0)
        {
            var header = (HeapHeader)page.CurrentNode;
            header.qlr()[0] = FillLevel.FILL_LEVEL_FULL;
            page.CurrentNode = header;
        }
        else if ((page.Index - 8) % 128 == 0)
        {
            var context = (TableContext)page.CurrentNode;
            context.aip()[0] = FillLevel.FILL_LEVEL_FULL;
            page.CurrentNode = context;
        }
        else
        {
            MarkPageFull(page);
        }

        // The page is always padded to the full page size here.
        WritePage(page, true);
    }

    private void MarkPageFull(HeapPage page)
    {
        ushort mapPageIndex;
        // Pages 0 to 7 are tracked in page 0's header; from page 8, each block of 128 pages is
        // tracked by its first page. Page 150 gives group 1, map page 136, slot 14.
        if (page.Index >= 8)
        {
            var group = (page.Index - 8) / 128;
            mapPageIndex = (ushort)(8 + 128 * group);
        }
        else
        {
            mapPageIndex = 0;
        }

        // The map page is read from the store, so unsaved changes to it in memory are not
        // included.
        var mapPage = GetPage(mapPageIndex);
        if (mapPageIndex == 0)
        {
            var header = (HeapHeader)mapPage.CurrentNode;
            header.qlr()[page.Index - mapPageIndex] = FillLevel.FILL_LEVEL_FULL;
            mapPage.CurrentNode = header;
        }
        else
        {
            var context = (TableContext)mapPage.CurrentNode;
            context.aip()[page.Index - mapPageIndex] = FillLevel.FILL_LEVEL_FULL;
            mapPage.CurrentNode = context;
        }

        // The map page is rewritten at once with padding to the full page size.
        WritePage(mapPage, true);
    }

    private static byte[] BuildHeader(ushort pageMapOffset, ClientSignature clientSignature, NodeId userRootHid)
    {
        byte[] header;
        using (var ms = new MemoryStream())
        {
            var wtr = new BinaryWriter(ms);
            // Writes 12 bytes: the page map offset, the signature byte, the client signature, the
            // root item id and a zero 4-byte field.
            wtr.Write(pageMapOffset);
            wtr.Write((byte)0xEC); //signature
            wtr.Write((byte)clientSignature);
            wtr.Write(userRootHid.Value);
            wtr.Write(0u);
            wtr.Flush();
            header = ms.ToArray();
        }
        return header;
    }

    private static byte[] BuildPageMap(ushort allocationCount, ushort freedCount, uint[] allocations)
    {
        byte[] pageMap;
        using (var ms = new MemoryStream())
        {
            var wtr = new BinaryWriter(ms);
            // Layout is item count, freed count, then every slot as a ushort, so offsets above
            // 65535 are truncated.
            wtr.Write(allocationCount);
            wtr.Write(freedCount);
            foreach (var allocAddr in allocations)
            {
                wtr.Write((ushort)allocAddr);
            }
            wtr.Flush();
            pageMap = ms.ToArray();
        }
        return pageMap;
    }

    /// <summary>
    /// Loads the first heap page and the last page of the heap
    /// </summary>
    private void Initialize()
    {
        // Page 0 is read first; CountPages then sets Type, and the last page, index Type - 1,
        // becomes the active page.
        _pageMap = ReadHeap(0);
        Type = CountPages();
        _activePage = GetPage((ushort)(Type - 1));
    }

    private ushort CountPages()
    {
        // A single data block is a one-page heap.
        if (_btreeOnHeapHeader is DataBlock2)
        {
            return 1;
        }

        if (_btreeOnHeapHeader is DataTree)
        {
            return ((DataTree)_btreeOnHeapHeader).mwe();
        }

        // A two-level tree's page count is the sum of the page counts of its child trees.
        if (_btreeOnHeapHeader is BlockWriter)
        {
            var count = 0;
            var writer = (BlockWriter)_btreeOnHeapHeader;
            foreach (BlockId blockId in writer.Children)
            {
                var tree = (DataTree)_pstFileReference.mxk(blockId);
                count += tree.mwe();
            }
            return (ushort)count;
        }

        // Any other root block type counts as zero pages.
        return 0;
    }

    private BlockId GetBlockIdAt(int pageIndex)
    {
        if (_btreeOnHeapHeader.__n6b86b273ff34fce19d6b804e() == BlockType.DataBlock && pageIndex > 0)
            throw new ArgumentOutOfRangeException(pageIndex.ToString(), "Index out of range. This is a single-block configuration");

        // For a single data block the page's block id comes from the block's own header.
        if (_btreeOnHeapHeader is DataBlock2 && pageIndex == 0)
        {
            return _btreeOnHeapHeader.__nd4735e3a265e16eee03f5971().jns();
        }

        if (_btreeOnHeapHeader is DataTree)
        {
            return ((DataTree)_btreeOnHeapHeader).mwb()[pageIndex];
        }

        // Walks the child trees, subtracting each tree's size until the index falls inside one.
        // With children of 5 and 7 pages, index 9 becomes 4 in the second tree.
        if (_btreeOnHeapHeader is BlockWriter)
        {
            var writer = (BlockWriter)_btreeOnHeapHeader;
            foreach (BlockId blockId in writer.Children)
            {
                var tree = (DataTree)_pstFileReference.mxk(blockId);
                if (tree == null)
                {
                    continue;
                }

                if (pageIndex < tree.mwb().Count)
                {
                    return tree.mwb()[pageIndex];
                }

                pageIndex -= tree.mwb().Count;
            }
        }

        // An index past all pages gives null, which CreateNodeFor treats as a request for a new
        // page.
        return null;
    }

    /// <summary>
    /// Location of one item: an absolute offset and length in the payload of the page in Heap. Heap
    /// is null only for index 0.
    /// </summary>
    internal class BlockSpan
    {
        private readonly uint _offset;
        private readonly uint _length;
        private readonly BufferHolder _heap;

        public BlockSpan(uint offset, uint length, BufferHolder heap)
        {
            _offset = offset;
            _length = length;
            _heap = heap;
        }

        public uint Offset
        {
            get { return _offset; }
        }

        public uint Length
        {
            get { return _length; }
        }

        public BufferHolder Heap
        {
            get { return _heap; }
        }
    }

    /// <summary>
    /// In-memory form of one heap page. Entries are keyed by NodeId(i, page index) for i = 1..count
    /// without gaps, because serialisation and offset recalculation look them up by position.
    /// </summary>
    internal class HeapPage
    {
        /// <summary>
        /// Upper bound for one serialised page; free space and CanResize are measured against it.
        /// </summary>
        private const int maxPageSize = 8176;
        private readonly ushort ibHnpage;
        private BlockBase _currentNode;
        private IndexArray _offsets;
        /// <summary>
        /// Bytes still unused before the page reaches maxPageSize; ToBytes may change it.
        /// </summary>
        private int _freeSpace;
        private readonly Dictionary<NodeId, byte[]> _entries = new Dictionary<NodeId, byte[]>();

        public HeapPage(ushort index, BlockBase ps, IndexArray alloc, Dictionary<NodeId, byte[]> data)
        {
            _currentNode = ps;
            _offsets = alloc;
            _entries = data;
            ibHnpage = index;
            SetFreeSpace();
        }

        public ushort Index
        {
            get { return ibHnpage; }
        }

        public BlockBase CurrentNode
        {
            get { return _currentNode; }
            set { _currentNode = value; }
        }

        public IndexArray Offsets
        {
            get { return _offsets; }
            set { _offsets = value; }
        }

        public Dictionary<NodeId, byte[]> Entries
        {
            get { return _entries; }
        }

        public NodeId AddEntry(byte[] data)
        {
            // The new slot number is the next one after the existing items, so items must never be
            // removed from Entries.
            var ltpRowId = new NodeId((ushort)(Entries.Count + 1), ibHnpage);
            Entries.Add(ltpRowId, data);
            // aim() is called before the new last slot is filled; that slot gets the previous end
            // plus the item length.
            _offsets.aim();
            _offsets.aij()[_offsets.ail()] = (uint)(_offsets.aij()[_offsets.ail() - 1] + data.Length);

            // The page's leading field is set to the new data end, the value ToBytes writes first.
            _currentNode.__n5feceb66ffc86f38d952786c((ushort)_offsets.aij()[_offsets.ail()]);
            SetFreeSpace();
            return ltpRowId;
        }

        public void SetEntry(NodeId index, byte[] data)
        {
            // All offsets are rebuilt from the header start because changing one item's length
            // moves every later item. With start 66 and items of 10 and 20 bytes, the slots become
            // 66, 76, 96.
            Entries[index] = data; //Place the data in the collection

            //Recalculate the offsets.
            var end = (ushort)_currentNode.__n6b86b273ff34fce19d6b804e();

            //First element is the start of allocation
            _offsets.aij()[0] = end;
            for (ushort pos = 1; pos <= _offsets.ail(); pos++)
            {
                // Add On Item Offset To Address Of Beginning of free space
                end += (ushort)_entries[new NodeId(pos, ibHnpage)].Length;
                _offsets.aij()[pos] = end;
            }

            _currentNode.__n5feceb66ffc86f38d952786c(end);
            SetFreeSpace();
        }

        public bool CanResize(NodeId index, int size)
        {
            // The size check swaps the current item length for the new one; a page of 8000 bytes
            // changing a 100-byte item to 300 reaches 8200 and fails. index must already exist in
            // Entries.
            var newPageSize = GetPageSize() - _entries[index].Length + size;
            return maxPageSize - newPageSize >= 0;
        }

        public bool HasSpaceFor(int size)
        {
            // The extra 2 bytes are the ushort offset slot the new item adds to the map.
            return _freeSpace >= size + 2;
        }

        public byte[] ToBytes(bool fillPage)
        {
            byte[] result;
            var padded = false;
            var fillRemaining = false;
            using (var ms = new MemoryStream())
            {
                var binaryWriter = new BinaryWriter(ms);
                // With fillPage the output is padded to exactly maxPageSize. An odd data end first
                // gets one padding byte so the map stays on an even offset; zeros then go after
                // the map.
                if (fillPage)
                {
                    if (_freeSpace >= 2)
                    {
                        if (GetLastOffset() % 2 == 0)
                        {
                            fillRemaining = true;
                        }
                        else
                        {
                            //pad so it's evenly divisble by 2
                            _currentNode.__n5feceb66ffc86f38d952786c((ushort)(GetLastOffset() + 1));
                            _freeSpace--;
                            padded = true;
                            fillRemaining = true;
                        }
                    }
                    else if (_freeSpace != 1)
                    {
                        // Free space of zero or less needs no alignment byte, so only the trailing
                        // fill runs.
                        fillRemaining = true;
                    }
                    else
                    {
                        // With exactly one spare byte, that byte becomes the alignment byte and is
                        // written before the map by the fill below.
                        _currentNode.__n5feceb66ffc86f38d952786c((ushort)(GetLastOffset() + 1));
                    }
                }
                else if (_currentNode.__n5feceb66ffc86f38d952786c() % 2 != 0)
                {
                    // Without fillPage, only an odd data end is padded to keep the map aligned.
                    _currentNode.__n5feceb66ffc86f38d952786c((ushort)(GetLastOffset() + 1));
                    padded = true;
                }

                binaryWriter.Write(_currentNode.__n5feceb66ffc86f38d952786c());

                var header = _currentNode as HeapHeader;
                if (header != null)
                {
                    binaryWriter.Write(header.qlu());
                    binaryWriter.Write((byte)header.qlt());
                    binaryWriter.Write(header.qls().Value);
                    // Fill levels are packed two per byte: level 2i+1 in the high nibble and level
                    // 2i in the low nibble. The 4 bytes cover pages 0 to 7.
                    var fillLevels = new byte[4];
                    var level = 0;
                    for (var i = 0; i < fillLevels.Length; i++)
                    {
                        fillLevels[i] |= (byte)header.qlr()[level + 1];
                        fillLevels[i] = (byte)(fillLevels[i] << 4);
                        level++;
                        fillLevels[i] |= (byte)header.qlr()[level - 1];
                        level++;
                    }
                    binaryWriter.Write(fillLevels);
                }

                var context = _currentNode as TableContext;
                if (context != null)
                {
                    // 64 bytes with two levels each cover the 128 pages of this fill-level page's
                    // group.
                    var fillLevels = new byte[64];
                    var level = 0;
                    for (var i = 0; i < fillLevels.Length; i++)
                    {
                        fillLevels[i] |= (byte)context.aip()[level + 1];
                        fillLevels[i] = (byte)(fillLevels[i] << 4);
                        level++;
                        fillLevels[i] |= (byte)context.aip()[level - 1];
                        level++;
                    }
                    binaryWriter.Write(fillLevels);
                }

                // Items are written in slot order, matching the offsets computed by AddEntry and
                // SetEntry.
                for (ushort i = 1; i <= _entries.Count; i++)
                {
                    binaryWriter.Write(_entries[new NodeId(i, ibHnpage)]);
                }

                if (padded)
                {
                    binaryWriter.Write((byte)0);
                }

                if (fillPage && !fillRemaining)
                {
                    binaryWriter.Write(new byte[_freeSpace]);
                }

                // write the the containing page map
                binaryWriter.Write(_offsets.ail());
                // The map is written as count, aik(), then each slot as a ushort, mirroring the
                // layout of BuildPageMap.
                binaryWriter.Write(_offsets.aik());
                foreach (var rowId in _offsets.aij())
                {
                    binaryWriter.Write((ushort)rowId);
                }

                if (fillRemaining)
                {
                    // Free space is recomputed from the bytes written so far, so the page ends at
                    // exactly maxPageSize and _freeSpace holds the size of the trailing fill.
                    _freeSpace = maxPageSize - (int)binaryWriter.BaseStream.Length;
                    binaryWriter.Write(new byte[_freeSpace]);
                }

                binaryWriter.Flush();
                result = ms.ToArray();
            }

            return result;
        }

        private void SetFreeSpace()
        {
            // Free space depends on the header start, the item bytes and the map size, so it is
            // recomputed after every add or resize.
            _freeSpace = maxPageSize - GetPageSize();
        }

        private int GetPageSize()
        {
            var totalRead = _currentNode.__n6b86b273ff34fce19d6b804e();
            foreach (var tempA in Entries.Values)
            {
                totalRead += tempA.Length;
            }
            // Adds 4 bytes for the two leading ushorts of the map and 2 per slot. A 2-byte header
            // with items of 10 and 20 bytes and 3 slots gives 2 + 30 + 4 + 6 = 42.
            totalRead += 4 + _offsets.aij().Length * 2;
            return totalRead;
        }

        private uint GetLastOffset()
        {
            // The last slot is the end of the last item.
            return _offsets.aij()[_offsets.aij().Length - 1];
        }
    }
}
