using System;
using System.Collections.Generic;

// Written from its callers (DataStore.LoadPageNode/SaveNode, BlockPage, DataBlock, ContentReader, NodeReader,
// NodeRecord, PstWriter, TableWriter, TnefWriter, PstStore): the one-level block list of a pst node
// (XBLOCK: btype 1, cLevel 1, entry count, total data size, then the ids of up to 1021 data blocks of
// at most 8176 bytes). Laid out and named as its two-level twin BlockPage (XXBLOCK), whose pages
// address these builders.
internal class BlockBuilder : IStorageRecord
{
    public BorderStyle Header
    {
        get { return BorderStyle.Extended; }
    }

    public System.Collections.Generic.IList<AddressPair> Blocks()
    {
        return this.blocks;
    }

    public void Blocks(System.Collections.Generic.IList<AddressPair> value)
    {
        this.blocks = value;
    }

    public byte BlockType()
    {
        return this.blockType;
    }

    public void BlockType(byte value)
    {
        this.blockType = value;
    }

    public byte Level()
    {
        return this.level;
    }

    public void Level(byte value)
    {
        this.level = value;
    }

    public ushort EntryCount()
    {
        return this.entryCount;
    }

    public void EntryCount(ushort value)
    {
        this.entryCount = value;
    }

    public uint DataSize()
    {
        return this.dataSize;
    }

    public void DataSize(uint value)
    {
        this.dataSize = value;
    }

    /// <summary>
    /// Eight bytes per block address plus an eight-byte header, as BlockPage counts it.
    /// </summary>
    public int EncodedSize()
    {
        return (8 * (this.Blocks().Count + 1));
    }

    public EntryLocation Metadata()
    {
        return this.metadata;
    }

    public void Metadata(EntryLocation value)
    {
        this.metadata = value;
    }

    public byte[] Padding()
    {
        return this.padding;
    }

    public void Padding(byte[] value)
    {
        this.padding = value;
    }

    // IStorageRecord in its property form (DataStore.SaveNode/TryRemoveItem), over the method pairs above.
    EntryLocation IStorageRecord.Metadata
    {
        get { return this.Metadata(); }
        set { this.Metadata(value); }
    }

    int IStorageRecord.ContentLength
    {
        get { return this.EncodedSize(); }
    }

    byte[] IStorageRecord.Padding
    {
        get { return this.Padding(); }
    }

    /// <summary>
    /// Drops one reference to this list's own block; once it is freed, drops one reference to each
    /// data block it lists (as the twin BlockChain.Save does).
    /// </summary>
    public void Release(DataStore store)
    {
        BlockLocator own = store.GetItem(this.metadata.Owner());
        if (store.TryShrinkItem(own, this.metadata.FirstIndex(), this.padding != null ? this.padding.Length : 0))
        {
            foreach (AddressPair block in this.Blocks())
            {
                store.TryRemoveItem(block);
            }
        }
    }

    // The coded names DataBlock/ContentReader/PstStore/TnefWriter call: qza() is the block list,
    // qzb(x) sets the level (byte), entry count (ushort) or data size (uint), qzb() is the encoded size.
    public System.Collections.Generic.IList<AddressPair> qza()
    {
        return this.Blocks();
    }

    public void qzb(byte value)
    {
        this.Level(value);
    }

    public void qzb(ushort value)
    {
        this.EntryCount(value);
    }

    public void qzb(uint value)
    {
        this.DataSize(value);
    }

    public int qzb()
    {
        return this.EncodedSize();
    }

    public static BlockHandle qzb(byte[] data, DataStore store)
    {
        return Build(data, store);
    }

    /// <summary>
    /// The data block at the given index of the list, or null past its end.
    /// </summary>
    internal DataBlock ResolveEntry(DataStore store, int index)
    {
        if (index < 0 || index >= this.Blocks().Count)
        {
            return null;
        }
        BlockLocator handle = store.GetItem(this.Blocks()[index]);
        return store.LoadPageNode(handle) as DataBlock;
    }

    /// <summary>
    /// The last data block of the list, where appended data lands (BlockPage.WriteData merges into it).
    /// </summary>
    public DataBlock FindAvailableBlock(DataStore store)
    {
        if (this.Blocks().Count == 0)
        {
            return null;
        }
        return this.ResolveEntry(store, this.Blocks().Count - 1);
    }

    /// <summary>
    /// Writes the data as a new block in place of the block with the given id, saves this list again
    /// and repoints its owner (the node when a node id is given, else this list's own item); returns
    /// the saved list, or null when no entry holds the block.
    /// </summary>
    public BlockHandle UpdateBlock(NodeId nodeId, AddressPair blockId, byte[] data, DataStore store)
    {
        if (data == null || data.Length == 0)
        {
            throw new System.ArgumentNullException("data", "The data of block cannot be null or empty.");
        }
        if (data.Length > 0x1ff0)
        {
            throw new System.InvalidOperationException("The data of block cannot be exceeds 8176 bytes in size");
        }
        for (int i = 0; i < this.blocks.Count; i++)
        {
            if (this.blocks[i].Value != blockId.Value)
            {
                continue;
            }
            BlockLocator old = store.GetItem(this.blocks[i]);
            BlockHandle key = store.WriteBlock(data, true);
            store.PersistItem(new BlockLocator(key, (ushort) data.Length, 2));
            this.blocks[i] = key.Id();
            int oldLength = old != null ? old.Length : 0;
            this.DataSize((uint) (this.DataSize() - oldLength + data.Length));
            BlockLocator parentEntry = store.GetItem(this.metadata.Owner());
            BlockHandle self = store.SaveNode(this);
            if (nodeId != null)
            {
                store.UpdateItem(nodeId, new BlockLocator(self, (ushort) this.EncodedSize(), parentEntry.Flags));
            }
            else
            {
                store.MoveItem(parentEntry, new BlockLocator(self, (ushort) this.EncodedSize(), parentEntry.Flags), true);
            }
            return self;
        }
        return null;
    }

    BlockHandle IStorageRecord.WriteData(NodeId nodeId, AddressPair blockId, byte[] data, DataStore store)
    {
        return this.UpdateBlock(nodeId, blockId, data, store);
    }

    /// <summary>
    /// Appends data to the first block that still has room (as the twin BlockChain.WriteData): if it
    /// would pass 8176 bytes, that block is zero-padded to 8176 and the data starts a new block;
    /// when every block is full the data starts a new block.
    /// </summary>
    public BlockHandle WriteData(NodeId nodeId, byte[] data, DataStore store)
    {
        DataBlock open = this.FindOpenBlock(store);
        if (open == null)
        {
            return this.AppendBlock(nodeId, data, store);
        }
        if (open.Data.Length + data.Length > 0x1ff0)
        {
            byte[] padded = ByteUtil.Concat(open.Data, new byte[0x1ff0 - open.Data.Length]);
            this.UpdateBlock(nodeId, open.Metadata.Owner(), padded, store);
            return this.AppendBlock(nodeId, data, store);
        }
        return this.UpdateBlock(nodeId, open.Metadata.Owner(), ByteUtil.Concat(open.Data, data), store);
    }

    /// <summary>
    /// Adds one block of at most 8176 bytes to the end of the list and saves the list again; a full
    /// list (1021 blocks) gets a new list with the new block and a block tree above both.
    /// </summary>
    public BlockHandle AppendBlock(NodeId nodeId, byte[] blockData, DataStore store)
    {
        if (blockData == null || blockData.Length == 0)
        {
            throw new System.ArgumentNullException("blockData", "The data of block cannot be null or empty.");
        }
        if (blockData.Length > 0x1ff0)
        {
            throw new System.InvalidOperationException("The data of block cannot be exceeds 8176 bytes in size");
        }
        BlockHandle key = store.WriteBlock(blockData, true);
        store.PersistItem(new BlockLocator(key, (ushort) blockData.Length, 2));
        BlockLocator own = store.GetItem(this.metadata.Owner());
        if (this.blocks.Count == 1021)
        {
            BlockBuilder next = new BlockBuilder();
            next.EntryCount(1);
            next.DataSize((uint) blockData.Length);
            next.Blocks().Add(key.Id());
            BlockHandle nextKey = store.SaveNode(next);
            store.PersistItem(new BlockLocator(nextKey, (ushort) next.EncodedSize(), 2));
            BlockPage page = new BlockPage();
            page.MinorVersion(2);
            page.EntryCount(2);
            page.DataSize((uint) (this.DataSize() + blockData.Length));
            page.Blocks().Add(this.metadata.Owner());
            page.Blocks().Add(nextKey.Id());
            BlockHandle pageKey = store.SaveNode(page);
            BlockLocator pageLocator = new BlockLocator(pageKey, (ushort) page.EncodedSize(), own.Flags);
            if (nodeId == null)
            {
                store.PersistItem(pageLocator);
            }
            else
            {
                store.WriteItem(nodeId, pageLocator, true);
            }
            return pageKey;
        }
        this.blocks.Add(key.Id());
        this.entryCount++;
        this.dataSize += (uint) blockData.Length;
        BlockHandle self = store.SaveNode(this);
        BlockLocator selfLocator = new BlockLocator(self, (ushort) this.EncodedSize(), own.Flags);
        if (nodeId == null)
        {
            store.MoveItem(own, selfLocator, true);
        }
        else
        {
            store.UpdateItem(nodeId, selfLocator);
        }
        return self;
    }

    /// <summary>
    /// Removes the fixed-size item at the given index (as the twin BlockChain does): the blocks before
    /// the item's block are kept, the rest are repacked without it and the old ones released. A list
    /// left with one block is replaced by that block.
    /// </summary>
    public BlockHandle RemoveItem(int index, ushort itemSize, DataStore store)
    {
        int blockIndex = GetBlockIndex(index, itemSize);
        BlockBuilder list = new BlockBuilder();
        list.DataSize((this.DataSize() - itemSize));
        for (int position = 0; position < this.blocks.Count && position < blockIndex; position++)
        {
            list.Blocks().Add(this.blocks[position]);
        }
        IList<AddressPair> repacked = this.RepackBlocks(index, itemSize, blockIndex, store);
        for (int removed = blockIndex; removed < this.blocks.Count; removed++)
        {
            store.TryRemoveItem(this.blocks[removed]);
        }
        foreach (AddressPair id in repacked)
        {
            list.Blocks().Add(id);
        }
        list.EntryCount((ushort) list.Blocks().Count);
        BlockLocator own = store.GetItem(this.metadata.Owner());
        if (list.Blocks().Count == 1)
        {
            BlockLocator single = store.GetItem(list.Blocks()[0]);
            store.MoveItem(own, single, true);
            return single.Address;
        }
        BlockHandle handle = store.SaveNode(list);
        store.MoveItem(own, new BlockLocator(handle, (ushort) list.EncodedSize(), own.Flags), true);
        return handle;
    }

    // The last block, or when it is full the first block that still has room; null when all are full.
    private DataBlock FindOpenBlock(DataStore store)
    {
        DataBlock block = this.FindAvailableBlock(store);
        if (block == null || block.Data.Length < 0x1ff0)
        {
            return block;
        }
        for (int i = 0; i < this.blocks.Count; i++)
        {
            block = this.ResolveEntry(store, i);
            if (block != null && block.Data.Length < 0x1ff0)
            {
                return block;
            }
        }
        return null;
    }

    // The block holding item index; with 16-byte items 511 fit per block, so index 511 is in block 1.
    private static int GetBlockIndex(int index, int itemSize)
    {
        int itemsPerBlock = 0x1ff0 / itemSize;
        int position = index + 1;
        int count = 1;
        while (position > itemsPerBlock * count)
        {
            count++;
        }
        return count - 1;
    }

    // Copies every item from startBlock on except the one at index into new blocks of whole items,
    // each zero-padded to 8176 bytes; the remainder goes into a shorter final block.
    private IList<AddressPair> RepackBlocks(int index, ushort itemSize, int startBlock, DataStore store)
    {
        IList<AddressPair> result = new List<AddressPair>();
        byte[] buffer = null;
        int itemsPerBlock = 0x1ff0 / itemSize;
        int usedSize = itemsPerBlock * itemSize;
        int position = startBlock * itemsPerBlock;
        for (int block = startBlock; block < this.blocks.Count; block++)
        {
            DataBlock data = this.ResolveEntry(store, block);
            int items = data.Data.Length / itemSize;
            for (int item = 0; item < items; item++)
            {
                if (position != index)
                {
                    byte[] itemData = new byte[itemSize];
                    Buffer.BlockCopy(data.Data, item * itemSize, itemData, 0, itemSize);
                    buffer = ByteUtil.Concat(buffer, itemData);
                    if (buffer.Length == usedSize)
                    {
                        buffer = ByteUtil.Concat(buffer, new byte[0x1ff0 - usedSize]);
                        result.Add(WriteListedBlock(buffer, store));
                        buffer = null;
                    }
                }
                position++;
            }
        }
        if (buffer != null)
        {
            result.Add(WriteListedBlock(buffer, store));
        }
        return result;
    }

    private static AddressPair WriteListedBlock(byte[] data, DataStore store)
    {
        BlockHandle key = store.WriteBlock(data, true);
        store.PersistItem(new BlockLocator(key, (ushort) data.Length, 2));
        return key.Id();
    }

    /// <summary>
    /// Cuts data of at most 1021 * 8176 bytes into 8176-byte blocks under one list and returns the
    /// saved list (larger data goes to BlockPage.SplitIntoBlocks).
    /// </summary>
    internal static BlockHandle Build(byte[] data, DataStore store)
    {
        byte[] bytes = new byte[0x1ff0];
        int i = 0;
        BlockBuilder builder = new BlockBuilder();
        builder.Level(1);
        builder.DataSize((uint) data.Length);
        while (i != data.Length)
        {
            if ((data.Length - i) < bytes.Length)
            {
                bytes = new byte[data.Length - i];
            }
            Buffer.BlockCopy(data, i, bytes, 0, bytes.Length);
            i += bytes.Length;
            BlockHandle key = store.WriteBlock(bytes, true);
            store.PersistItem(new BlockLocator(key, (ushort) bytes.Length, 2));
            builder.Blocks().Add(key.Id());
        }
        builder.EntryCount((ushort) builder.Blocks().Count);
        BlockHandle handle = store.SaveNode(builder);
        store.PersistItem(new BlockLocator(handle, (ushort) builder.EncodedSize(), 2));
        return handle;
    }

    private System.Collections.Generic.IList<AddressPair> blocks = new System.Collections.Generic.List<AddressPair>();
    private byte blockType = 1;
    private byte level = 1;
    private ushort entryCount;
    private uint dataSize;
    private EntryLocation metadata;
    private byte[] padding;
}
