/*
 * Reads and writes a node's items, which live in a chain of data blocks of at most 0x1ff0 (8176)
 * bytes each, through a DataStore. A reader is built from a node id, a subnode tree, raw block
 * bytes or a new context type, and in each case ends up holding one parsed block as currentBlock.
 * Items are addressed by a PropertyTag: its type part picks the block number and its id part is
 * the 1-based item number inside that block. Appends go to the current block until it is full. The
 * full block is then written padded, marked Full in a map, and a fresh block is started. Each
 * write replaces rootAddress with the handle the store returns, so later loads read through the
 * updated record.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

internal class NodeReader
{
    /// <summary>
    /// Null for readers built from raw bytes or from a context type; StoreInRecord passes it to the
    /// record as the writing node.
    /// </summary>
    private readonly NodeId nodeId;
    private readonly DataStore store;
    /// <summary>
    /// Address of the record that lists this node's blocks. Null until a lookup or write sets it,
    /// which makes StoreData create a new stored block.
    /// </summary>
    private AddressPair rootAddress;
    /// <summary>
    /// Number of blocks the node has. It is also the number CreateBlock gives the next new block,
    /// and it is re-read from the record by LoadLastBlock.
    /// </summary>
    private int blockCount;
    /// <summary>
    /// The block that appends go to. Reads check it first so they avoid a load from the store.
    /// </summary>
    private DataBlock currentBlock;

    internal NodeReader(NodeId nid, DataStore reader)
    {
        if (nid.Id() == 0)
        {
            throw new ArgumentException("Node Id can not be zero", "nid");
        }
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        this.nodeId = nid;
        this.store = reader;
        // An unknown id leaves rootAddress null, so LoadLastBlock below then works from a null
        // address.
        IndexEntry entry = reader.GetEntry(this.nodeId);
        if (entry != null)
        {
            this.rootAddress = entry.DataBlock;
        }
        // Reading resumes at the last block, which is where AppendValue adds new items.
        this.currentBlock = this.LoadLastBlock();
    }

    internal NodeReader(byte[] blockData, DataStore reader)
    {
        if (blockData == null)
        {
            throw new ArgumentNullException("blockData");
        }
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        this.nodeId = null;
        this.rootAddress = null;
        this.store = reader;
        // The bytes are taken as a single block 0 with no owner address, so ParseBlockHeader reads
        // them as a Descriptor block.
        this.blockCount = 1;
        this.currentBlock = this.ParseBlock(blockData, null, 0);
    }

    internal NodeReader(AddressPair subnodeAddress, NodeId nidSub, DataStore reader)
    {
        if (nidSub.Id() == 0)
        {
            throw new ArgumentException("Node Id can not be zero", "nidSub");
        }
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        this.nodeId = nidSub;
        this.store = reader;
        // The subnode's first region is found by walking the subnode tree from subnodeAddress; if
        // no entry matches, the result is null.
        this.rootAddress = this.FindSubnodeAddress(subnodeAddress, nidSub);
        this.currentBlock = this.LoadLastBlock();
    }

    internal NodeReader(ResponseCode type, DataStore reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        this.nodeId = null;
        this.rootAddress = null;
        this.store = reader;
        // Starts at zero because CreateHeaderBlock raises it to 1 when it makes block 0.
        this.blockCount = 0;
        this.currentBlock = this.CreateHeaderBlock(type);
        // Only these two types get an initial heap-tree header item appended as item 1 of block 0.
        // Any other type gets an empty block 0.
        if (type == ResponseCode.PropertyContext)
        {
            this.InitializePropertyContext();
        }
        else if (type == ResponseCode.TableContext)
        {
            this.InitializeTableContext();
        }
    }

    /// <summary>
    /// The key's type part is the block number. A key whose id is not in that block's dictionary
    /// makes the indexer throw KeyNotFoundException. Null is returned only when the block cannot be
    /// loaded.
    /// </summary>
    internal byte[] ReadValue(PropertyTag key)
    {
        if (this.currentBlock.BlockNumber() == key.PropertyType())
        {
            return this.currentBlock.Items()[key];
        }
        DataBlock block = this.LoadBlock(key.PropertyType());
        if (block != null)
        {
            return block.Items()[key];
        }
        return null;
    }

    /// <summary>
    /// Returns the new item's key, whose block part is the block that received it, so callers must
    /// keep that key to read the item back.
    /// </summary>
    internal PropertyTag AppendValue(byte[] value)
    {
        // HasRoom also counts the 2 bytes of the new offset entry. The order matters here: the
        // full block is written padded, its map slot is set to Full, and only then does
        // CreateBlock take the next block number from blockCount.
        if (!this.currentBlock.HasRoom(value.Length))
        {
            this.WriteBlock(this.currentBlock, true);
            this.MarkBlockFull(this.currentBlock);
            this.currentBlock = this.CreateBlock();
        }
        return this.currentBlock.AddItem(value);
    }

    /// <summary>
    /// Returns false without changing anything when the new length would push the block past its
    /// size limit. Otherwise the item is replaced and the offsets of all later items shift.
    /// </summary>
    internal bool TryUpdateValue(PropertyTag key, byte[] value)
    {
        if (this.currentBlock.BlockNumber() == key.PropertyType())
        {
            if (!this.currentBlock.CanFit(key, value.Length))
            {
                return false;
            }
            // The current block is only changed in memory; it reaches the store on a later Flush
            // or when it fills.
            this.currentBlock.StoreItem(key, value);
        }
        else
        {
            DataBlock block = this.LoadBlock(key.PropertyType());
            if (!block.CanFit(key, value.Length))
            {
                return false;
            }
            block.StoreItem(key, value);
            // A block other than the current one is written back at once, since the reader keeps
            // no other copy of it.
            this.WriteBlock(block, true);
        }
        return true;
    }

    /// <summary>
    /// Writes the current block without padding it to full size, at its owner address when it has
    /// one.
    /// </summary>
    internal BlockHandle Flush()
    {
        byte[] bytes = this.currentBlock.Serialize(false);
        return this.StoreData(this.currentBlock.Owner(), bytes);
    }

    /// <summary>
    /// The node's header key is stored in the Descriptor of block 0. A reader holding only block 0
    /// answers without loading it again.
    /// </summary>
    internal PropertyTag ReadHeader()
    {
        if ((this.blockCount == 1) && (this.currentBlock.BlockNumber() == 0))
        {
            return ((Descriptor) this.currentBlock.Payload()).Key();
        }
        DataBlock block = this.LoadBlock(0);
        return ((Descriptor) block.Payload()).Key();
    }

    /// <summary>
    /// Makes an empty block numbered blockCount. Block 8 and every 128th block after it (136, 264,
    /// ...) carry a bitmap of 4-bit codes that tracks the fill state of its group of 128 blocks;
    /// other blocks carry a two-byte header.
    /// </summary>
    private DataBlock CreateBlock()
    {
        IMeasuredValue header;
        NibbleArray bitmap;
        int number = this.blockCount;
        // For numbers 0 to 7 the remainder is -8 to -1, so they never get a bitmap. For number
        // 136, (136 - 8) % 128 = 0, so it does.
        if (((number - 8) % 0x80) == 0)
        {
            bitmap = new NibbleArray(0x42);
            for (int i = 0; i < bitmap.Codes.Length; i++)
            {
                bitmap.Codes[i] = HourCode.Empty;
            }
            header = bitmap;
        }
        else
        {
            header = new PageSlot(2);
        }
        OffsetTable offsets = new OffsetTable(0, 0);
        // Offset entry 0 is where item data starts, right after the header.
        offsets.Offsets[0] = (uint) header.Height();
        this.blockCount++;
        return new DataBlock(null, (ushort) number, header, offsets, new Dictionary<PropertyTag, byte[]>());
    }

    /// <summary>
    /// Makes block 0 with a Descriptor whose key is (2, 0) for a table context and (1, 0)
    /// otherwise.
    /// </summary>
    private DataBlock CreateHeaderBlock(ResponseCode type)
    {
        ushort count;
        Descriptor header;
        PropertyTag key;
        count = 12;
        if (type == ResponseCode.TableContext)
        {
            key = new PropertyTag(2, 0);
        }
        else
        {
            key = new PropertyTag(1, 0);
        }
        header = new Descriptor(key.RawValue(), type, count);
        OffsetTable offsets = new OffsetTable(0, 0);
        offsets.Offsets[0] = (uint) header.Height();
        this.blockCount++;
        return new DataBlock(null, 0, header, offsets, new Dictionary<PropertyTag, byte[]>());
    }

    /// <summary>
    /// After a store write the record's address may have changed, so rootAddress is replaced. When
    /// the block written is the last one, currentBlock is reloaded from the store so that it
    /// matches what was stored.
    /// </summary>
    private BlockHandle WriteBlock(DataBlock block, bool fill)
    {
        byte[] bytes = block.Serialize(fill);
        BlockHandle handle = this.StoreData(block.Owner(), bytes);
        this.rootAddress = handle.Id();
        if (block.BlockNumber() == (this.blockCount - 1))
        {
            this.currentBlock = this.LoadLastBlock();
        }
        return handle;
    }

    /// <summary>
    /// With a root record, the data goes into it, at the given address when there is one. With no
    /// root yet, a new block is written and a locator for it is kept in the store.
    /// </summary>
    private BlockHandle StoreData(AddressPair address, byte[] data)
    {
        if (this.rootAddress != null)
        {
            IStorageRecord record = this.LoadRecord(this.rootAddress);
            return this.StoreInRecord(record, address, data);
        }
        BlockHandle handle = this.store.WriteBlock(data, true);
        BlockLocator locator = new BlockLocator(handle, (ushort) data.Length, 2);
        this.store.PersistItem(locator);
        return handle;
    }

    private BlockHandle StoreInRecord(IStorageRecord record, AddressPair address, byte[] data)
    {
        if (address == null)
        {
            return record.WriteData(this.nodeId, data, this.store);
        }
        return record.WriteData(this.nodeId, address, data, this.store);
    }

    /// <summary>
    /// Sets the Full code for a block in whichever map tracks it. Blocks 0 to 7 use the Descriptor
    /// slots of block 0. Block 150, for example, gives group (150 - 8) / 128 = 1, map block 136,
    /// and code index 14. The map block is then written back.
    /// </summary>
    private void MarkBlockFull(DataBlock block)
    {
        ushort mapBlock = 0;
        if (block.BlockNumber() >= 8)
        {
            int group = (block.BlockNumber() - 8) / 0x80;
            mapBlock = (ushort) (8 + (0x80 * group));
        }
        DataBlock owner = this.LoadBlock(mapBlock);
        if (mapBlock == 0)
        {
            Descriptor descriptor = (Descriptor) owner.Payload();
            descriptor.Slots()[block.BlockNumber() - mapBlock] = HourCode.Full;
            owner.Payload(descriptor);
        }
        else
        {
            NibbleArray bitmap = (NibbleArray) owner.Payload();
            bitmap.Codes[block.BlockNumber() - mapBlock] = HourCode.Full;
            owner.Payload(bitmap);
        }
        this.WriteBlock(owner, true);
    }

    /// <summary>
    /// Also resets blockCount from the record, so the count follows what the store holds rather
    /// than what this reader created.
    /// </summary>
    private DataBlock LoadLastBlock()
    {
        IStorageRecord record = this.LoadRecord(this.rootAddress);
        this.blockCount = this.CountBlocks(record);
        int index = this.blockCount - 1;
        return this.LoadBlock(record, index);
    }

    private DataBlock LoadBlock(int index)
    {
        IStorageRecord record = this.LoadRecord(this.rootAddress);
        return this.LoadBlock(record, index);
    }

    /// <summary>
    /// Resolves the block's address in the record, reads its bytes and parses them into items keyed
    /// with this block number.
    /// </summary>
    private DataBlock LoadBlock(IStorageRecord record, int index)
    {
        AddressPair address = this.GetBlockAddress(record, index);
        byte[] data = this.ReadBlockData(record, address);
        return this.ParseBlock(data, address, index);
    }

    /// <summary>
    /// Reads the header first, because the header's PageMapOffset says where the offset table
    /// starts. The table's Count then gives the items, numbered 1 through Count.
    /// </summary>
    private DataBlock ParseBlock(byte[] data, AddressPair address, int index)
    {
        Dictionary<PropertyTag, byte[]> dictionary = new Dictionary<PropertyTag, byte[]>();
        IMeasuredValue header = this.ParseBlockHeader(data, index);
        OffsetTable offsets = this.ParseOffsets(data, header.PageMapOffset());
        ushort num = 1;
        while (num <= offsets.Count)
        {
            PropertyTag key = new PropertyTag(num, (ushort) index);
            byte[] buffer = this.ReadItem(data, key, offsets);
            dictionary.Add(key, buffer);
            num = (ushort) (num + 1);
        }
        return new DataBlock(address, (ushort) index, header, offsets, dictionary);
    }

    /// <summary>
    /// A single data record is one block, and a builder lists its blocks directly. A page of
    /// builders is the sum of its children's counts, and any other record counts as zero.
    /// </summary>
    private ushort CountBlocks(IStorageRecord record)
    {
        if (record is global::DataBlock)
        {
            return 1;
        }
        if (record is BlockBuilder)
        {
            return ((BlockBuilder) record).EntryCount();
        }
        if (record is BlockPage)
        {
            int num = 0;
            foreach (AddressPair address in ((BlockPage) record).Blocks())
            {
                BlockBuilder builder = (BlockBuilder) this.LoadRecord(address);
                num += builder.EntryCount();
            }
            return (ushort) num;
        }
        return 0;
    }

    /// <summary>
    /// Maps a block number to its address according to the record's layout. In the two-level case
    /// it skips whole children: with children of 3 and 5 blocks, index 4 gives remaining 1 and
    /// returns the second child's block 1. Null is returned when the index is past the end.
    /// </summary>
    private AddressPair GetBlockAddress(IStorageRecord record, int index)
    {
        if ((record.Header == BorderStyle.Data) && (index != 0))
        {
            throw new ArgumentOutOfRangeException(index.ToString(CultureInfo.InvariantCulture), "Index out of range. This is a single-block configuration");
        }
        switch (record.Header)
        {
            case BorderStyle.Data:
                // In the single-block layout the root record is the block itself.
                return this.rootAddress;
            case BorderStyle.Extended:
            {
                BlockBuilder builder = record as BlockBuilder;
                if (builder != null)
                {
                    return builder.Blocks()[index];
                }
                return null;
            }
            case BorderStyle.DoubleExtended:
            {
                BlockPage page = record as BlockPage;
                if (page == null)
                {
                    return null;
                }
                int remaining = index;
                foreach (AddressPair address in page.Blocks())
                {
                    BlockBuilder child = this.LoadRecord(address) as BlockBuilder;
                    if (child != null)
                    {
                        if (remaining < child.Blocks().Count)
                        {
                            return child.Blocks()[remaining];
                        }
                        remaining -= child.Blocks().Count;
                    }
                }
                return null;
            }
        }
        return null;
    }

    /// <summary>
    /// A single-block record already holds the data, so the address is not used to load anything.
    /// In the other layouts the block at the address is loaded. A null address or an unexpected
    /// record gives null.
    /// </summary>
    private byte[] ReadBlockData(IStorageRecord record, AddressPair address)
    {
        if (address != null)
        {
            switch (record.Header)
            {
                case BorderStyle.Data:
                {
                    global::DataBlock single = record as global::DataBlock;
                    if (single != null)
                    {
                        return single.Data;
                    }
                    return null;
                }
                case BorderStyle.Extended:
                case BorderStyle.DoubleExtended:
                {
                    global::DataBlock block = this.LoadRecord(address) as global::DataBlock;
                    if (block != null)
                    {
                        return block.Data;
                    }
                    return null;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Block 0 layout: a 16-bit value at 0, the type byte at 3, the 32-bit key at 4, and 32 bits of
    /// 4-bit slot codes at 8, lowest nibble first.
    /// </summary>
    private IMeasuredValue ParseBlockHeader(byte[] data, int index)
    {
        if (index == 0)
        {
            Descriptor descriptor = new Descriptor(BitConverter.ToUInt32(data, 4), (ResponseCode) data[3], BitConverter.ToUInt16(data, 0));
            uint levels = BitConverter.ToUInt32(data, 8);
            for (int i = 0; i < descriptor.Slots().Length; i++)
            {
                descriptor.Slots()[i] = (HourCode) (levels & 15);
                levels = levels >> 4;
            }
            return descriptor;
        }
        // A block that is neither block 0 nor a bitmap block has only a 16-bit value, which is
        // kept as the PageSlot.
        if (((index - 8) % 0x80) != 0)
        {
            return new PageSlot(BitConverter.ToUInt16(data, 0));
        }
        // Bitmap blocks hold 64 bytes from offset 2, giving 128 codes. Each byte gives its low
        // nibble to the even code and its high nibble to the next one, so 0x3A becomes codes 0xA
        // and 0x3.
        NibbleArray bitmap = new NibbleArray(BitConverter.ToUInt16(data, 0));
        byte[] dst = new byte[0x40];
        Buffer.BlockCopy(data, 2, dst, 0, dst.Length);
        int slot = 0;
        int num2 = 0;
        while (num2 < dst.Length)
        {
            bitmap.Codes[slot] = (HourCode) (dst[num2] & 15);
            dst[num2] = (byte) (dst[num2] >> 4);
            slot++;
            bitmap.Codes[slot] = (HourCode) (dst[num2] & 15);
            dst[num2] = (byte) (dst[num2] >> 4);
            slot++;
            num2++;
        }
        return bitmap;
    }

    private OffsetTable ParseOffsets(byte[] data, ushort offset)
    {
        // At least 4 bytes must remain for the two 16-bit count fields of the table.
        if (offset > (data.Length - 4))
        {
            throw new InvalidDataException("Offset table position is outside the block data");
        }
        byte[] dst = new byte[data.Length - offset];
        Buffer.BlockCopy(data, offset, dst, 0, dst.Length);
        OffsetTable table = new OffsetTable(BitConverter.ToUInt16(dst, 2), BitConverter.ToUInt16(dst, 0));
        for (int i = 0; i < table.Offsets.Length; i++)
        {
            // The offset entries follow the two count fields as 16-bit values.
            table.Offsets[i] = BitConverter.ToUInt16(dst, 4 + (i * 2));
        }
        return table;
    }

    /// <summary>
    /// Item n starts at entry n - 1 and ends at entry n. With offsets {12, 20, 28}, item 2 starts
    /// at 20 and is 8 bytes long.
    /// </summary>
    private uint GetItemOffset(PropertyTag key, OffsetTable offsets)
    {
        return offsets.Offsets[key.PropertyId() - 1];
    }

    private uint GetItemLength(PropertyTag key, OffsetTable offsets)
    {
        uint num = offsets.Offsets[key.PropertyId()];
        return (num - offsets.Offsets[key.PropertyId() - 1]);
    }

    private byte[] ReadItem(byte[] data, PropertyTag key, OffsetTable offsets)
    {
        if (key.PropertyId() == 0)
        {
            return null;
        }
        uint offset = this.GetItemOffset(key, offsets);
        uint length = this.GetItemLength(key, offsets);
        // The length is compared against the space left after the offset, so the check cannot
        // overflow the way offset + length could.
        if ((offset > (uint) data.Length) || (length > ((uint) data.Length - offset)))
        {
            throw new InvalidDataException("Item offset or length is outside the block data");
        }
        byte[] dst = new byte[(int) length];
        Buffer.BlockCopy(data, (int) offset, dst, 0, dst.Length);
        return dst;
    }

    private IStorageRecord LoadRecord(AddressPair address)
    {
        BlockLocator locator = this.store.GetItem(address);
        return this.store.LoadPageNode(locator);
    }

    /// <summary>
    /// Depth-first search of the subnode tree. Leaf entries are matched on id, index entries are
    /// searched in order, and the first match wins. Null is returned when nothing matches.
    /// </summary>
    private AddressPair FindSubnodeAddress(AddressPair address, NodeId subnodeId)
    {
        IStorageRecord record = this.LoadRecord(address);
        if (record.Header == BorderStyle.SubnodeLeaf)
        {
            RecordTable table = (RecordTable) record;
            foreach (StreamLayout current in table.GetEntries())
            {
                if (current.Header.Id() == subnodeId.Id())
                {
                    return current.FirstRegion;
                }
            }
        }
        else if (record.Header == BorderStyle.SubnodeIndex)
        {
            ArchiveIndex index = (ArchiveIndex) record;
            foreach (SectionEntry entry in index.Entries)
            {
                AddressPair found = this.FindSubnodeAddress(entry.Reference, subnodeId);
                if (found != null)
                {
                    return found;
                }
            }
        }
        return null;
    }

    private void InitializePropertyContext()
    {
        PropertyTag root = new PropertyTag(2, 0);
        // The 8-byte header is appended as the first item, so it gets key (1, 0) in block 0.
        byte[] buffer = this.BuildTableHeader(ResponseCode.HeapTree, 2, 6, 0, root);
        this.AppendValue(buffer);
    }

    private void InitializeTableContext()
    {
        PropertyTag root = new PropertyTag(0x60);
        byte[] buffer = this.BuildTableHeader(ResponseCode.HeapTree, 4, 4, 0, root);
        this.AppendValue(buffer);
    }

    /// <summary>
    /// Layout: type, key size, entry size and level count in bytes 0 to 3, then the root key's raw
    /// value in bytes 4 to 7, in the platform's byte order.
    /// </summary>
    private byte[] BuildTableHeader(ResponseCode type, byte keySize, byte entrySize, byte levels, PropertyTag root)
    {
        byte[] dst = new byte[8];
        dst[0] = (byte) type;
        dst[1] = keySize;
        dst[2] = entrySize;
        dst[3] = levels;
        Buffer.BlockCopy(BitConverter.GetBytes(root.RawValue()), 0, dst, 4, 4);
        return dst;
    }

    /// <summary>
    /// One block held in memory. Its items are kept in a dictionary keyed (id, block number), and
    /// its offset table must list their ends in id order. It tracks free space against the
    /// 0x1ff0-byte limit, and owner is the address it was read from (null for new blocks).
    /// </summary>
    private class DataBlock
    {
        private const int MaxBlockSize = 0x1ff0;
        private readonly Dictionary<PropertyTag, byte[]> items = new Dictionary<PropertyTag, byte[]>();
        private readonly ushort blockNumber;
        private IMeasuredValue header;
        private OffsetTable offsets;
        private int freeSpace;
        private AddressPair owner;

        public DataBlock(AddressPair owner, ushort blockNumber, IMeasuredValue header, OffsetTable offsets, Dictionary<PropertyTag, byte[]> items)
        {
            this.header = header;
            this.offsets = offsets;
            this.items = items;
            this.blockNumber = blockNumber;
            this.owner = owner;
            this.UpdateFreeSpace();
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public ushort BlockNumber()
        {
            return this.blockNumber;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public IMeasuredValue Payload()
        {
            return this.header;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public void Payload(IMeasuredValue value)
        {
            this.header = value;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public OffsetTable Offsets()
        {
            return this.offsets;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public void Offsets(OffsetTable value)
        {
            this.offsets = value;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public Dictionary<PropertyTag, byte[]> Items()
        {
            return this.items;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public AddressPair Owner()
        {
            return this.owner;
        }

        /// <summary>
        /// Ids are Count + 1, so items stay numbered 1..Count with no gaps. Starting from offsets
        /// {12}, adding 8 bytes gives id 1, offsets {12, 20} and PageMapOffset 20; the offset table
        /// follows the data.
        /// </summary>
        public PropertyTag AddItem(byte[] item)
        {
            PropertyTag index = new PropertyTag((ushort) (this.Items().Count + 1), this.blockNumber);
            this.Items().Add(index, item);
            this.offsets.AddSlot();
            this.offsets.Offsets[this.offsets.Count] = (uint) (this.offsets.Offsets[this.offsets.Count - 1] + item.Length);
            this.header.PageMapOffset((ushort) this.offsets.Offsets[this.offsets.Count]);
            this.UpdateFreeSpace();
            return index;
        }

        /// <summary>
        /// A replaced item can change size, so every offset is rebuilt from the header end. This
        /// needs items 1..Count to all be present.
        /// </summary>
        public void StoreItem(PropertyTag key, byte[] item)
        {
            this.Items()[key] = item;
            ushort offset = (ushort) this.header.Height();
            this.offsets.Offsets[0] = offset;
            for (ushort i = 1; i <= this.offsets.Count; i = (ushort) (i + 1))
            {
                offset = (ushort) (offset + this.items[new PropertyTag(i, this.blockNumber)].Length);
                this.offsets.Offsets[i] = offset;
            }
            this.header.PageMapOffset(offset);
            this.UpdateFreeSpace();
        }

        /// <summary>
        /// The space used is computed with the old item swapped for the new length, and the result
        /// must stay within 0x1ff0.
        /// </summary>
        public bool CanFit(PropertyTag key, int length)
        {
            return ((0x1ff0 - ((this.UsedSpace() - this.items[key].Length) + length)) >= 0);
        }

        public bool HasRoom(int length)
        {
            return (this.freeSpace >= (length + 2));
        }

        /// <summary>
        /// With fill, the result is padded to the full 0x1ff0 bytes, and an odd data end gets one
        /// zero byte so the offset table starts on an even offset. A free space of exactly 1 has
        /// that byte written as padding before the table instead. Without fill, only the odd-offset
        /// padding is applied.
        /// </summary>
        public byte[] Serialize(bool fill)
        {
            byte[] result;
            bool padded = false;
            bool filled = false;
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                if (fill)
                {
                    if (this.freeSpace >= 2)
                    {
                        if ((this.DataEnd() % 2) != 0)
                        {
                            this.header.PageMapOffset((ushort) (this.DataEnd() + 1));
                            this.freeSpace--;
                            padded = true;
                        }
                        filled = true;
                    }
                    else if (this.freeSpace != 1)
                    {
                        filled = true;
                    }
                    else
                    {
                        this.header.PageMapOffset((ushort) (this.DataEnd() + 1));
                    }
                }
                else if ((this.header.PageMapOffset() % 2) != 0)
                {
                    this.header.PageMapOffset((ushort) (this.DataEnd() + 1));
                    padded = true;
                }
                // The block starts with PageMapOffset, which is where ParseOffsets will look for
                // the table.
                writer.Write(this.header.PageMapOffset());
                if (this.header is Descriptor)
                {
                    Descriptor current = (Descriptor) this.header;
                    writer.Write(current.Kind());
                    writer.Write((byte) current.Owner());
                    writer.Write(current.Key().RawValue());
                    byte[] levels = new byte[4];
                    int slot = 0;
                    int index = 0;
                    // Packs 8 slot codes into 4 bytes, with the even slot in the low nibble. This
                    // is the reverse of ParseBlockHeader, so slot values must fit in 4 bits.
                    while (index < levels.Length)
                    {
                        levels[index] = (byte) current.Slots()[slot + 1];
                        levels[index] = (byte) (levels[index] << 4);
                        slot++;
                        levels[index] = (byte) (levels[index] | ((byte) current.Slots()[slot - 1]));
                        slot++;
                        index++;
                    }
                    writer.Write(levels);
                }
                else if (this.header is NibbleArray)
                {
                    NibbleArray bitmap = (NibbleArray) this.header;
                    byte[] levels = new byte[0x40];
                    int slot = 0;
                    int index = 0;
                    // The same nibble packing for the bitmap's 128 codes in 64 bytes.
                    while (index < levels.Length)
                    {
                        levels[index] = (byte) bitmap.Codes[slot + 1];
                        levels[index] = (byte) (levels[index] << 4);
                        slot++;
                        levels[index] = (byte) (levels[index] | ((byte) bitmap.Codes[slot - 1]));
                        slot++;
                        index++;
                    }
                    writer.Write(levels);
                }
                // Items are written in id order, so their positions match the offset table written
                // after them.
                for (ushort i = 1; i <= this.items.Count; i = (ushort) (i + 1))
                {
                    writer.Write(this.items[new PropertyTag(i, this.blockNumber)]);
                }
                if (padded)
                {
                    writer.Write((byte) 0);
                }
                if (fill && !filled)
                {
                    writer.Write(new byte[this.freeSpace]);
                }
                // The two count fields, then the offset entries, form the table that ParseOffsets
                // reads back.
                writer.Write(this.offsets.Count);
                writer.Write(this.offsets.FreeCount());
                uint[] numArray = this.offsets.Offsets;
                for (int i = 0; i < numArray.Length; i++)
                {
                    uint num2 = numArray[i];
                    writer.Write((ushort) num2);
                }
                if (filled)
                {
                    // The zero tail brings the block to exactly 0x1ff0 bytes.
                    this.freeSpace = 0x1ff0 - ((int) writer.BaseStream.Length);
                    writer.Write(new byte[this.freeSpace]);
                }
                writer.Flush();
                result = stream.ToArray();
            }
            return result;
        }

        private void UpdateFreeSpace()
        {
            this.freeSpace = 0x1ff0 - this.UsedSpace();
        }

        /// <summary>
        /// Header size, plus all item bytes, plus 4 for the two count fields, plus 2 per offset
        /// entry. For example, a header of 12, one 8-byte item and 2 entries gives 12 + 8 + 4 + 4 =
        /// 28.
        /// </summary>
        private int UsedSpace()
        {
            int num = this.header.Height();
            using (Dictionary<PropertyTag, byte[]>.ValueCollection.Enumerator enumerator = this.Items().Values.GetEnumerator())
            {
                byte[] current;
                while (enumerator.MoveNext())
                {
                    current = enumerator.Current;
                    num += current.Length;
                }
            }
            return ((num + 4) + (this.offsets.Offsets.Length * 2));
        }

        /// <summary>
        /// The last offset entry marks the end of the item data.
        /// </summary>
        private uint DataEnd()
        {
            return this.offsets.Offsets[this.offsets.Offsets.Length - 1];
        }
    }
}
