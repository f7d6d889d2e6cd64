internal partial class DataBlock : IStorageRecord
{
    /// <summary>
    /// Holds the payload bytes, and Size is computed from this array. StoreData replaces it after
    /// each write.
    /// </summary>
    private byte[] data;

    private byte[] extraData;

    private EntryLocation metadata;

    public DataBlock(byte[] data, byte[] extraData, EntryLocation metadata)
    {
        this.data = data;
        this.extraData = extraData;
        this.metadata = metadata;
    }

    public byte[] Data
    {
        get
        {
            return this.data;
        }
    }

    public int Size
    {
        get
        {
            return this.Data.Length;
        }
    }

    public BorderStyle Header
    {
        get
        {
            return BorderStyle.Default;
        }
    }

    public EntryLocation Metadata
    {
        get
        {
            return this.metadata;
        }
        set
        {
            this.metadata = value;
        }
    }

    public byte[] ExtraData
    {
        get
        {
            return this.extraData;
        }
        set
        {
            this.extraData = value;
        }
    }

    /// <summary>
    /// Writes a payload of 1 to 8176 bytes as a new block. It then points the owner's locator at
    /// that block, keeping the locator's flags: with a node, the entry for that node is updated,
    /// and without one, the old locator is moved. Finally the cached data and metadata are changed
    /// to describe the new block.
    /// </summary>
    public BlockHandle StoreData(NodeId node, AddressPair address, byte[] blockData, DataStore store)
    {
        BlockHandle handle;
        if (blockData == null || blockData.Length == 0)
        {
            throw new System.ArgumentNullException("blockData", "The data of block cannot be null or empty.");
        }
        if (blockData.Length > 8176)
        {
            throw new System.InvalidOperationException("The data of block cannot be exceeds 8176 bytes in size");
        }
        handle = store.WriteBlock(blockData, true);
        BlockLocator locator = store.GetItem(this.metadata.Owner());
        if (node != null)
        {
            // The length fits in a ushort because it was capped at 8176 above.
            store.UpdateItem(node, new BlockLocator(handle, (ushort)blockData.Length, locator.Flags));
        }
        else
        {
            store.MoveItem(locator, new BlockLocator(handle, (ushort)blockData.Length, locator.Flags), true);
        }
        this.data = blockData;
        this.metadata = new EntryLocation((ushort)blockData.Length, ByteUtil.ComputeSignature(handle.Offset(), handle.Id()), ByteUtil.voj(blockData), handle.Id());
        return handle;
    }

    /// <summary>
    /// When the combined length fits, both parts are rewritten as one block; for example, 8000 +
    /// 100 gives one block of 8100 bytes. When it does not fit, as with 8000 + 500, the current
    /// block is filled with 176 zero bytes up to 8176 and stored, and the 500 new bytes go to
    /// ChainBlock. ChainBlock applies the same size limit to those bytes.
    /// </summary>
    public BlockHandle AppendData(NodeId node, byte[] blockData, DataStore store)
    {
        if (this.Data.Length + blockData.Length <= 8176)
        {
            byte[] bytes = ByteUtil.voj(this.Data, blockData);
            return this.StoreData(node, null, bytes, store);
        }
        byte[] padded = ByteUtil.voj(this.Data, new byte[8176 - this.Data.Length]);
        this.StoreData(node, null, padded, store);
        return this.ChainBlock(node, blockData, store);
    }

    /// <summary>
    /// Writes the bytes as a separate block with a locator flagged 2. It then saves a node record
    /// built from the constants 1 and 2, the metadata's FirstIndex plus the new length, and the ids
    /// of the owner and of the new block. That node is attached either to the given node or as a
    /// standalone persisted item.
    /// </summary>
    public BlockHandle ChainBlock(NodeId node, byte[] blockData, DataStore store)
    {
        if (blockData == null || blockData.Length == 0)
        {
            throw new System.ArgumentNullException("blockData", "The data of block cannot be null or empty.");
        }
        if (blockData.Length > 8176)
        {
            throw new System.InvalidOperationException("The data of block cannot be exceeds 8176 bytes in size");
        }
        BlockHandle handle = store.WriteBlock(blockData, true);
        BlockLocator locator = new BlockLocator(handle, (ushort)blockData.Length, 2);
        store.PersistItem(locator);
        BlockBuilder builder = new BlockBuilder();
        builder.qzb(1);
        builder.qzb((ushort)2);
        builder.qzb((uint)(this.metadata.FirstIndex() + blockData.Length));
        builder.qza().Add(this.metadata.Owner());
        builder.qza().Add(handle.Id());
        // The owner's flags are read here so that the locator of the new node can reuse them.
        BlockLocator ownerLocator = store.GetItem(this.metadata.Owner());
        BlockHandle result = store.SaveNode(builder);
        if (node != null)
        {
            store.WriteItem(node, new BlockLocator(result, (ushort)builder.qzb(), ownerLocator.Flags), true);
        }
        else
        {
            store.PersistItem(new BlockLocator(result, (ushort)builder.qzb(), ownerLocator.Flags));
        }
        return result;
    }

    /// <summary>
    /// Treats Data as items of equal size: count = length / itemSize. For example, with 30 bytes,
    /// itemSize 10 and index 1, bytes 0–9 are kept and bytes 20–29 are moved to 10–19, leaving 20
    /// bytes. Removing the only item returns null and writes nothing.
    /// </summary>
    public BlockHandle RemoveItem(int index, ushort itemSize, DataStore store)
    {
        int count = this.Data.Length / itemSize;
        if (count == 1 && index == 0)
        {
            return null;
        }
        int newLength = (count - 1) * itemSize;
        byte[] array = new byte[newLength];
        int nextIndex = index + 1;
        int sourceOffset = (index == 0) ? itemSize : 0;
        System.Buffer.BlockCopy(this.Data, sourceOffset, array, 0, index * itemSize);
        System.Buffer.BlockCopy(this.Data, nextIndex * (int)itemSize, array, index * (int)itemSize, (count - nextIndex) * (int)itemSize);
        return this.StoreData(null, this.metadata.Owner(), array, store);
    }

    /// <summary>
    /// Missing extra data is treated as empty, so zero is passed as its length.
    /// </summary>
    public void ShrinkItem(DataStore store)
    {
        BlockLocator locator = store.GetItem(this.metadata.Owner());
        if (this.extraData == null)
        {
            this.extraData = new byte[0];
        }
        store.TryShrinkItem(locator, this.metadata.FirstIndex(), this.extraData.Length);
    }
}
