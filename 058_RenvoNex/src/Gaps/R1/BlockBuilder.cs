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

    /// <summary>
    /// Cuts data of at most 1021 * 8176 bytes into 8176-byte blocks under one list and returns the
    /// saved list (larger data goes to BlockPage.SplitIntoBlocks).
    /// </summary>
    internal static BlockHandle Build(byte[] data, DataStore store)
    {
        byte[] bytes = new byte[0x1ff0];
        int i = 0;
        BlockBuilder builder = new BlockBuilder();
        builder.Level((byte) 1);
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
