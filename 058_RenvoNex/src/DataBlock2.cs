/*
 * Holds one data block's bytes, trailer and entry, and writes changes back through a BlockStore.
 * SetData stores new bytes, points the old descriptor or the given node at them, then rebuilds the
 * entry from the new reference. AppendData grows the block in place while the result stays within
 * 8176 bytes. Past that, it fills the block to that size and calls AddOverflowData, which builds a
 * level-1 data tree over the old and new blocks. RemoveEntry treats the bytes as fixed-size
 * records and writes back all but one through SetData.
 */
using System;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.Enums;

internal class DataBlock2 : Block2
{
    #region Fields

    /// <summary>
    /// Upper bound checked by SetData and AddOverflowData; AppendData pads the current block to
    /// exactly this size before overflowing.
    /// </summary>
    private const int MaxBlockDataSize = 8176;

    private byte[] _blockData;
    private byte[] _blockTrailerData;
    private BlockEntry _entryPointer;

    #endregion

    #region Constructors

    public DataBlock2(byte[] blockData, byte[] blockTrailerData, BlockEntry entryPointer)
    {
        _blockData = blockData;
        _blockTrailerData = blockTrailerData;
        _entryPointer = entryPointer;
    }

    #endregion

    #region Props

    public byte[] Data
    {
        get { return _blockData; }
    }

    public int Size
    {
        get { return Data.Length; }
    }

    public BlockType Type
    {
        get { return BlockType.DataBlock; }
    }

    public BlockEntry Header
    {
        get { return _entryPointer; }
        set { _entryPointer = value; }
    }

    public byte[] TrailerData
    {
        get { return _blockTrailerData; }
        set { _blockTrailerData = value; }
    }

    #endregion Props

    #region Methods

    /// <summary>
    /// With a null nodeId the old descriptor is replaced in the store; otherwise the node is
    /// updated to the new descriptor. Either way the old reference count is kept. The ushort casts
    /// cannot lose bits because the length check caps data at 8176.
    /// </summary>
    public BlockReference SetData(NodeId2 nodeId, BlockId blockId, byte[] blockData, BlockStore store)
    {
        if (blockData == null || blockData.Length == 0)
            throw new ArgumentNullException("blockData", "The data of block cannot be null or empty.");

        if (blockData.Length > MaxBlockDataSize)
            throw new InvalidOperationException("The data of block cannot be exceeds 8176 bytes in size");

        BlockReference dataKey = store.AddData(blockData, true);
        BlockDescriptor oldDescriptor = store.FindDescriptor(_entryPointer.BlockReference);

        if (nodeId == null)
            store.ReplaceDescriptor(oldDescriptor, new BlockDescriptor(dataKey, (ushort)blockData.Length, oldDescriptor.ReferenceCount), true);
        else
            store.UpdateNode(nodeId, new BlockDescriptor(dataKey, (ushort)blockData.Length, oldDescriptor.ReferenceCount));

        _blockData = blockData;
        // The signature comes from the new offset and block id and the CRC from the new bytes, so
        // the entry matches the stored data.
        _entryPointer = new BlockEntry((ushort)blockData.Length,
            ByteArrayHelper.ComputeSignature(dataKey.Offset, dataKey.BlockId),
            ByteArrayHelper.ComputeCrc(blockData),
            dataKey.BlockId);
        return dataKey;
    }

    public BlockReference AddOverflowData(NodeId2 nodeId, byte[] blockData, BlockStore store)
    {
        if (blockData == null || blockData.Length == 0)
            throw new ArgumentNullException("blockData", "The data of block cannot be null or empty.");

        if (blockData.Length > MaxBlockDataSize)
            throw new InvalidOperationException("The data of block cannot be exceeds 8176 bytes in size");

        BlockReference dataKey = store.AddData(blockData, true);
        // The overflow block's descriptor starts with a reference count of 2.
        BlockDescriptor dataDescriptor = new BlockDescriptor(dataKey, (ushort)blockData.Length, (ushort)2);
        store.AddDescriptor(dataDescriptor);

        // Two entries in order: the existing block's reference, then the new overflow block's id.
        DataTree tree = new DataTree();
        tree.Level = (byte)1;
        tree.EntryCount = (ushort)2;
        tree.TotalSize = (uint)(_entryPointer.Id + blockData.Length);
        tree.Entries.Add(_entryPointer.BlockReference);
        tree.Entries.Add(dataKey.BlockId);

        BlockDescriptor entryDescriptor = store.FindDescriptor(_entryPointer.BlockReference);
        BlockReference treeKey = store.AddBlock(tree);

        if (nodeId == null)
            store.AddDescriptor(new BlockDescriptor(treeKey, (ushort)tree.Length, entryDescriptor.ReferenceCount));
        else
            store.UpdateNode(nodeId, new BlockDescriptor(treeKey, (ushort)tree.Length, entryDescriptor.ReferenceCount), true);

        return treeKey;
    }

    public BlockReference AppendData(NodeId2 nodeId, byte[] blockData, BlockStore store)
    {
        // Example: 8000 existing bytes plus 100 gives 8100 and is rewritten in place. Plus 300
        // instead pads with 176 zero bytes and puts the 300 in an overflow block.
        if (Data.Length + blockData.Length <= MaxBlockDataSize)
        {
            byte[] combined = ByteArrayHelper.Concat(Data, blockData);
            return SetData(nodeId, null, combined, store);
        }

        byte[] padded = ByteArrayHelper.Concat(Data, new byte[MaxBlockDataSize - Data.Length]);
        SetData(nodeId, null, padded, store);
        return AddOverflowData(nodeId, blockData, store);
    }

    public BlockReference RemoveEntry(int index, ushort entrySize, BlockStore store)
    {
        // Example: 24 bytes with entrySize 8 gives count 3. Removing index 1 keeps bytes 0–7 and
        // moves bytes 16–23 to offset 8. A lone entry at index 0 returns null and leaves the store
        // unchanged.
        int count = Data.Length / entrySize;
        if (count == 1 && index == 0)
            return null;

        byte[] remaining = new byte[(count - 1) * entrySize];
        int next = index + 1;
        int sourceOffset = index == 0 ? entrySize : 0;

        Buffer.BlockCopy(Data, sourceOffset, remaining, 0, index * entrySize);
        Buffer.BlockCopy(Data, next * entrySize, remaining, index * entrySize, (count - next) * entrySize);
        return SetData(null, _entryPointer.BlockReference, remaining, store);
    }

    public void UpdateTrailer(BlockStore store)
    {
        BlockDescriptor descriptor = store.FindDescriptor(_entryPointer.BlockReference);
        // A missing trailer counts as empty, so a length of 0 is passed to the store.
        if (_blockTrailerData == null)
            _blockTrailerData = new byte[0];

        store.SetBlockLength(descriptor, _entryPointer.Id, _blockTrailerData.Length);
    }

    #endregion
}
