/*
 * Keeps a page that lists the addresses of level-1 BlockBuilder pages, and the builders list data
 * blocks that the methods here cap at 0x1ff0 bytes, all read and written through a DataStore.
 * SplitIntoBlocks builds such a page from one byte array. WriteData then adds bytes, either by
 * merging them into a builder's available block through UpdateBlock or by AppendBlock. AppendBlock
 * adds a block to a builder with room, or starts a new builder while the page has fewer than 0x40.
 * After an update or append, the changed builder and this page are saved again, and the new
 * addresses replace the old ones in this.blocks and through UpdateItem or MoveItem. ResolveEntry
 * maps a flat block index onto the builders in list order.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Xml.Serialization;

internal partial class BlockPage : IStorageRecord
{
    public System.Collections.Generic.IList<AddressPair> Blocks()
    {
        return this.blocks;
    }

    public void Blocks(System.Collections.Generic.IList<AddressPair> value)
    {
        this.blocks = value;
    }

    public byte MajorVersion()
    {
        return this.majorVersion;
    }

    public void MajorVersion(byte value)
    {
        this.majorVersion = value;
    }

    public byte MinorVersion()
    {
        return this.minorVersion;
    }

    public void MinorVersion(byte value)
    {
        this.minorVersion = value;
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
    /// Eight bytes per builder address plus eight more; with three builders this gives 8 * (3 + 1)
    /// = 32, the size recorded in the page's BlockLocator.
    /// </summary>
    public int EncodedSize()
    {
        return (8 * (this.Blocks().Count + 1));
    }

    public BorderStyle Header
    {
        get { return BorderStyle.Node_Structure; }
    }

    public EntryLocation Metadata()
    {
        return this.metadata;
    }

    public void Metadata(EntryLocation value)
    {
        this.metadata = value;
    }

    public byte[] Payload()
    {
        return this.payload;
    }

    public void Payload(byte[] value)
    {
        this.payload = value;
    }

    /// <summary>
    /// Finds the builder whose block list holds an address with blockId.Value, lets that builder
    /// rewrite the block, then saves this page so it points at the builder's new address. Returns
    /// the page's new handle, or null when no builder lists the block. With a nodeId the new
    /// locator is stored under that node; otherwise it replaces this page's existing locator and
    /// keeps its Flags.
    /// </summary>
    public BlockHandle UpdateBlock(NodeId nodeId, AddressPair blockId, byte[] data, DataStore store)
    {
        if (data == null || data.Length == 0)
        {
            throw new System.ArgumentNullException("data", "The data of block cannot be null or empty.");
        }
        // The limit is inclusive: 8176 bytes are accepted and 8177 are rejected.
        if (data.Length > 0x1ff0)
        {
            throw new System.InvalidOperationException("The data of block cannot be exceeds 8176 bytes in size");
        }
        for (int i = 0; i < this.blocks.Count; i++)
        {
            BlockLocator btreeEntry = store.GetItem(this.blocks[i]);
            // Each listed page is cast to BlockBuilder, so a page of another type makes the cast
            // throw.
            BlockBuilder btree = (BlockBuilder) store.LoadPageNode(btreeEntry);
            foreach (AddressPair handle in btree.Blocks())
            {
                if (handle.Value == blockId.Value)
                {
                    BlockHandle result = btree.UpdateBlock(null, blockId, data, store);
                    // The returned handle replaces the builder's entry so that the page saved next
                    // refers to it.
                    this.blocks[i] = result.Id();
                    // The page's current locator is fetched before SaveNode, so it can be handed
                    // to MoveItem as the entry being replaced and its Flags carried over.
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
            }
        }
        return null;
    }

    /// <summary>
    /// Writes blockData as a new block, attaches it to this page and returns the page's new handle.
    /// If FindAvailableBuilder finds a builder below 0x3fd blocks, the block goes there and that
    /// builder is saved and relinked. Otherwise a new level-1 builder holding only this block is
    /// created, unless the page already lists 0x40 builders.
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
        // The block and its locator, with flag value 2, are stored first; the builder only records
        // key.Id().
        BlockHandle key = store.WriteBlock(blockData, true);
        BlockLocator entry1 = new BlockLocator(key, (ushort) blockData.Length, 2);
        store.PersistItem(entry1);
        BlockBuilder node = this.FindAvailableBuilder(store);
        if (node != null)
        {
            node.Blocks().Add(key.Id());
            node.EntryCount((ushort) (node.EntryCount() + 1));
            node.DataSize((uint) (node.DataSize() + blockData.Length));
            // The builder's old locator is read before saving, so MoveItem can replace it and its
            // address can be matched in this.blocks below.
            BlockLocator node1Entry = store.GetItem(node.Metadata().Owner());
            BlockHandle node1Key = store.SaveNode(node);
            BlockLocator node1entry = new BlockLocator(node1Key, (ushort) node.EncodedSize(), 2);
            store.MoveItem(node1Entry, node1entry, true);
            // Matches on the Value of the address held in the builder's old locator, and every
            // matching entry is switched to the new handle.
            for (int i = 0; i < this.blocks.Count; i++)
            {
                if (this.blocks[i].Value == node1Entry.Address.Id().Value)
                {
                    this.blocks[i] = node1Key.Id();
                }
            }
            // Only the total size grows here; EntryCount counts builders and stays the same when
            // an existing builder takes the block.
            this.DataSize(this.DataSize() + (uint) blockData.Length);
            BlockLocator parentEntry = store.GetItem(this.metadata.Owner());
            BlockHandle parentKey = store.SaveNode(this);
            if (nodeId != null)
            {
                store.UpdateItem(nodeId, new BlockLocator(parentKey, (ushort) this.EncodedSize(), parentEntry.Flags));
                return parentKey;
            }
            store.MoveItem(parentEntry, new BlockLocator(parentKey, (ushort) this.EncodedSize(), parentEntry.Flags), true);
            return parentKey;
        }
        if (this.Blocks().Count == 0x40)
        {
            throw new System.InvalidOperationException("Unable to perform operation. Data structure limit reached.");
        }
        // A fresh builder starts at level 1 with one entry and this block's length as its size. It
        // is saved and persisted before the page adds its address and raises its own EntryCount.
        BlockBuilder btree = new BlockBuilder();
        btree.Level(1);
        btree.EntryCount(1);
        btree.DataSize((uint) blockData.Length);
        btree.Blocks().Add(key.Id());
        BlockHandle btreeKey = store.SaveNode(btree);
        store.PersistItem(new BlockLocator(btreeKey, (ushort) btree.EncodedSize(), 2));
        this.EntryCount((ushort) (this.EntryCount() + 1));
        this.DataSize((uint) (this.DataSize() + ((ulong) blockData.Length)));
        this.Blocks().Add(btreeKey.Id());
        BlockLocator parentno1Entry = store.GetItem(this.metadata.Owner());
        BlockHandle parentno1 = store.SaveNode(this);
        if (nodeId != null)
        {
            store.UpdateItem(nodeId, new BlockLocator(parentno1, (ushort) this.EncodedSize(), parentno1Entry.Flags));
            return parentno1;
        }
        store.MoveItem(parentno1Entry, new BlockLocator(parentno1, (ushort) this.EncodedSize(), parentno1Entry.Flags), true);
        return parentno1;
    }

    /// <summary>
    /// Adds data to the page's content and prefers to grow an existing block. If the available
    /// builder offers an available block and the two lengths sum to at most 0x1ff0, the bytes are
    /// concatenated and rewritten through UpdateBlock. For example, 8000 existing plus 100 new
    /// gives 8100 and merges, while 8000 plus 200 gives 8200 and goes to AppendBlock as a separate
    /// block.
    /// </summary>
    public BlockHandle WriteData(NodeId nodeId, byte[] data, DataStore store)
    {
        BlockBuilder builder = this.FindAvailableBuilder(store);
        // When no builder has room there is no merge candidate, so the data falls through to
        // AppendBlock.
        DataBlock availableBlock = builder != null ? builder.FindAvailableBlock(store) : null;
        if (availableBlock != null && ((availableBlock.Data.Length + data.Length) <= 0x1ff0))
        {
            byte[] merged = ByteUtil.Concat(availableBlock.Data, data);
            // The page's total is raised here because UpdateBlock itself leaves DataSize
            // unchanged.
            this.DataSize(this.DataSize() + (uint) data.Length);
            return this.UpdateBlock(nodeId, availableBlock.Metadata.Owner(), merged, store);
        }
        return this.AppendBlock(nodeId, data, store);
    }

    /// <summary>
    /// Asks the store to shrink this page's own item, passing metadata.FirstIndex() and the payload
    /// length. Only if that reports success does it release every builder page the page lists; a
    /// false result leaves the builders untouched.
    /// </summary>
    public void Shrink(DataStore store)
    {
        BlockLocator p1no1Entry = store.GetItem(this.metadata.Owner());
        if (store.TryShrinkItem(p1no1Entry, this.metadata.FirstIndex(), this.Payload().Length))
        {
            foreach (AddressPair btree in this.Blocks())
            {
                BlockLocator handle = store.GetItem(btree);
                IStorageRecord btreeLock = store.LoadPageNode(handle);
                btreeLock.Release(store);
            }
        }
    }

    /// <summary>
    /// Cuts data into consecutive chunks of 0x1ff0 bytes, with the last one shorter, and stores
    /// each chunk as a block. It groups the block addresses into builders of at most 0x3fd entries,
    /// then saves each builder and adds it to a new page, whose handle is returned. A 20000-byte
    /// array gives chunks of 8176, 8176 and 3648 in one builder. Empty data skips the loop and
    /// saves a page with no builders.
    /// </summary>
    internal static BlockHandle SplitIntoBlocks(byte[] data, DataStore store)
    {
        byte[] bytes = new byte[0x1ff0];
        int i = 0;
        int builderSize = 0;
        BlockPage p1no0 = new BlockPage();
        p1no0.MinorVersion(2);
        p1no0.DataSize((uint) data.Length);
        BlockBuilder parentNode = new BlockBuilder();
        parentNode.Level(1);
        while (i != data.Length)
        {
            // Only the final chunk can be shorter; the buffer is replaced by one of exactly the
            // remaining length, so the copy and the locator size match it.
            if ((data.Length - i) < bytes.Length)
            {
                bytes = new byte[data.Length - i];
            }
            Buffer.BlockCopy(data, i, bytes, 0, bytes.Length);
            i += bytes.Length;
            builderSize += bytes.Length;
            BlockHandle key = store.WriteBlock(bytes, true);
            BlockLocator entry = new BlockLocator(key, (ushort) bytes.Length, 2);
            store.PersistItem(entry);
            parentNode.Blocks().Add(key.Id());
            // A builder is closed either when it reaches 0x3fd addresses or when the last chunk
            // has been written, so the final partial builder is saved too.
            if (parentNode.Blocks().Count == 0x3fd || i == data.Length)
            {
                parentNode.EntryCount((ushort) parentNode.Blocks().Count);
                parentNode.DataSize((uint) builderSize);
                BlockHandle leaf = store.SaveNode(parentNode);
                store.PersistItem(new BlockLocator(leaf, (ushort) parentNode.EncodedSize(), 2));
                p1no0.Blocks().Add(leaf.Id());
                builderSize = 0;
                parentNode = new BlockBuilder();
                parentNode.Level(1);
            }
        }
        p1no0.EntryCount((ushort) p1no0.Blocks().Count);
        BlockHandle parentno1Key = store.SaveNode(p1no0);
        store.PersistItem(new BlockLocator(parentno1Key, (ushort) p1no0.EncodedSize(), 2));
        return parentno1Key;
    }

    /// <summary>
    /// Treats index as a position across all builders' block lists in order. It subtracts each
    /// builder's count until the index falls inside one, then lets that builder resolve it. With
    /// counts 0x3fd and 5 and index 1023, the first builder lowers index to 2 and the second
    /// resolves position 2. Pages that are not BlockBuilders are skipped without changing index.
    /// Past the end null is returned, with index already reduced by the counts of the builders
    /// walked.
    /// </summary>
    internal DataBlock ResolveEntry(DataStore store, ref int index)
    {
        for (int i = 0; i < this.Blocks().Count; i++)
        {
            BlockLocator handle = store.GetItem(this.Blocks()[i]);
            BlockBuilder node = store.LoadPageNode(handle) as BlockBuilder;
            if (node == null)
            {
                continue;
            }
            if (index < node.Blocks().Count)
            {
                return node.ResolveEntry(store, index);
            }
            index -= node.Blocks().Count;
        }
        return null;
    }

    /// <summary>
    /// Returns a builder with fewer than 0x3fd blocks, checking the last listed builder first and
    /// then all builders from the start; null when every one is full. The list must not be empty,
    /// since the first lookup indexes Count - 1.
    /// </summary>
    private BlockBuilder FindAvailableBuilder(DataStore store)
    {
        BlockLocator parentHandle = store.GetItem(this.Blocks()[this.Blocks().Count - 1]);
        BlockBuilder node = (BlockBuilder) store.LoadPageNode(parentHandle);
        if (node.Blocks().Count < 0x3fd)
        {
            return node;
        }
        foreach (AddressPair handle in this.Blocks())
        {
            parentHandle = store.GetItem(handle);
            node = (BlockBuilder) store.LoadPageNode(parentHandle);
            if (node.Blocks().Count < 0x3fd)
            {
                return node;
            }
        }
        return null;
    }

    /// <summary>
    /// Addresses of this page's builder pages, in the order ResolveEntry and FindAvailableBuilder
    /// walk them.
    /// </summary>
    private System.Collections.Generic.IList<AddressPair> blocks = new System.Collections.Generic.List<AddressPair>();
    private byte majorVersion;
    private byte minorVersion;
    private ushort entryCount;
    private uint dataSize;
    /// <summary>
    /// metadata.Owner() is the address used to fetch this page's current locator before each save.
    /// </summary>
    private EntryLocation metadata;
    private byte[] payload;
}
