using System;
using System.Collections.Generic;
using System.ComponentModel;

// RecordReader reads through the PageFile copy of the PST store (NodeResolver/PageFile, left out in RenvoNex.Mime.props);
// OutlookTaskRecord below is the task data TaskItem uses.
#if RENVONEX_PAGEFILE_COPY
internal class RecordReader : NodeResolver
{
    private readonly RecordReader.ChunkIndex chunkIndex;

    internal RecordReader(uint id, PageFile pageFile)
        : base(id, pageFile)
    {
        PropertyTag a = cursor.GetLeafKey();

        chunkIndex = new RecordReader.ChunkIndex(cursor, a);
    }

    internal RecordReader(BlockReference reference, uint id, PageFile pageFile)
        : base(reference, id, pageFile)
    {
        PropertyTag a = cursor.GetLeafKey();

        chunkIndex = new RecordReader.ChunkIndex(cursor, a);
    }

    internal override PropertyRecord ReadNext()
    {
        ulong? entry = chunkIndex.NextValue();
        if (!entry.HasValue)
        {
            return null;
        }

        // Each table entry is a 64-bit row: the low 16 bits are the property id, bits 16 to 31 the
        // property type, and the high 32 bits either the value itself or a reference to it. For
        // example, 0x0000002A_0003_0037 gives id 0x0037, type 3 and value 42.
        ushort propertyId = (ushort)(entry & 65535uL).Value;
        ushort propertyType = (ushort)((entry & 4294967295uL) >> 16).Value;
        uint valueId = (uint)(entry >> 32).Value;

        byte[] value = ReadPropertyValue(propertyType, valueId);
        return new PropertyRecord(ByteUtil.vpd(propertyId, propertyType), value);
    }

    private byte[] ReadPropertyValue(ushort propertyType, uint valueId)
    {
        ValueKind2 kind;
        switch (propertyType)
        {
            case 2:
            case 3:
            case 4:
            case 10:
            case 11:
                kind = ValueKind2.Inline;
                break;
            case 5:
            case 6:
            case 7:
            case 20:
            case 64:
            case 72:
                // Fixed-size types that do not fit inline are looked up by where the reference
                // points: a node kind of 0 means the heap, anything else means a sub-node.
                kind = (int)new NodeId(valueId).NodeKind() == 0 ? ValueKind2.HeapFixed : ValueKind2.SubNodeFixed;
                break;
            default:
                kind = (int)new NodeId(valueId).NodeKind() == 0 ? ValueKind2.HeapVariable : ValueKind2.SubNodeVariable;
                break;
        }

        switch (kind)
        {
            case ValueKind2.Inline:
                // Inline values are returned as 8 bytes even when the type is narrower, so callers
                // must read only the width the type calls for.
                return BitConverter.GetBytes((long)valueId);
            case ValueKind2.HeapFixed:
            case ValueKind2.HeapVariable:
                // A zero reference means the property has no stored value, and null is returned
                // instead of attempting a lookup.
                if (valueId == 0)
                {
                    return null;
                }
                return cursor.ReadValue(new PropertyTag(valueId));
            case ValueKind2.SubNodeVariable:
                if (valueId == 0)
                {
                    return null;
                }
                NodeId subNode = new Decoder2(valueId).eyu();
                // The sub-node tree is taken from this node's own identity when one is set, and
                // from the parent otherwise.
                BlockReference reference = identity != null ? identity.awj() : parent.hml();
                return ReadSubNodeData(reference, subNode, context);
            default:
                return null;
        }
    }

    private byte[] ReadSubNodeData(BlockReference reference, NodeId nodeId, PageFile pageFile)
    {
        return ReadSubNodeData(reference, nodeId, pageFile, true);
    }

    /// <summary>
    /// Returns null when no entry in the sub-node tree matches the id. Branches are followed only
    /// one level deep, so a branch found below a branch is never searched.
    /// </summary>
    private byte[] ReadSubNodeData(BlockReference reference, NodeId nodeId, PageFile pageFile, bool branchAllowed)
    {
        LocatorRecord record = pageFile.FindRecord(reference);
        Chunk chunk = pageFile.ReadNode(record);

        if (chunk.Kind() == FilterOperator.SubnodeLeaf)
        {
            EntryTable table = chunk as EntryTable;
            foreach (StreamSet entry in table.Items())
            {
                // Entries are matched on the packed id, so two ids that pack to the same value
                // cannot be told apart here.
                if (entry.Start().Packed() != nodeId.Packed())
                {
                    continue;
                }

                LocatorRecord dataRecord = pageFile.FindRecord(entry.Fat());
                Chunk dataChunk = pageFile.ReadNode(dataRecord);
                switch (dataChunk.Kind())
                {
                    case FilterOperator.Data:
                        StorageBlock block = dataChunk as StorageBlock;
                        return block.Data();
                    case FilterOperator.Extended:
                    case FilterOperator.DoubleExtended:
                        return ReadChunkData(dataChunk, pageFile);
                }
            }
            return null;
        }

        if (branchAllowed && chunk.Kind() == FilterOperator.SubnodeBranch)
        {
            Collection2 branch = chunk as Collection2;
            foreach (SectionPair pair in branch.xup())
            {
                byte[] data = ReadSubNodeData(pair.Sequence(), nodeId, pageFile, false);
                if (data != null)
                {
                    return data;
                }
            }
        }

        return null;
    }

    private byte[] ReadChunkData(Chunk chunk, PageFile pageFile)
    {
        byte[] current = null;
        byte[] result = null;

        if (chunk.Kind() == FilterOperator.Extended)
        {
            BlockChain chain = chunk as BlockChain;
            foreach (BlockReference reference in chain.Blocks())
            {
                LocatorRecord record = pageFile.FindRecord(reference);
                Chunk child = pageFile.ReadNode(record);
                if (child.Kind() == FilterOperator.Data)
                {
                    StorageBlock block = child as StorageBlock;
                    current = block.Data();
                }
                // Blocks are concatenated in the order the chain lists them. A block that is not a
                // data block adds the previous block's bytes again, and if the first block is not
                // a data block, the result stays null until a data block is reached.
                result = result != null ? ByteUtil.vpd(result, current) : current;
            }
            return result;
        }

        if (chunk.Kind() == FilterOperator.DoubleExtended)
        {
            BlockChainWriter writer = chunk as BlockChainWriter;
            foreach (BlockReference reference in writer.Entries())
            {
                LocatorRecord record = pageFile.FindRecord(reference);
                Chunk child = pageFile.ReadNode(record);
                // A double-extended chunk nested inside another double-extended chunk contributes
                // null, so only one level of that nesting is read.
                current = child.Kind() == FilterOperator.DoubleExtended ? null : ReadChunkData(child, pageFile);
                result = result != null ? ByteUtil.vpd(result, current) : current;
            }
            return result;
        }

        return null;
    }

    private class ChunkIndex
    {
        private readonly BlockTreeReader reader;
        private readonly IList<uint> leafIds;
        private byte[] buffer;
        private int leafIndex;
        private int offset;

        public ChunkIndex(BlockTreeReader reader, PropertyTag key)
        {
            this.reader = reader;
            byte[] headerData = this.reader.ReadValue(key);
            RecordHeader header = new RecordHeader(headerData);
            leafIndex = 0;
            leafIds = new List<uint>();
            // Leaf ids are collected depth-first, which keeps them in the same order as the tree,
            // so rows are returned in key order.
            CollectLeaves(header.Id(), (int)header.Level());
            buffer = leafIds.Count > 0 ? this.reader.ReadValue(new PropertyTag(leafIds[0])) : new byte[0];
            offset = 0;
        }

        public ulong? NextValue()
        {
            if (offset >= buffer.Length)
            {
                // The first leaf is already in the buffer, so leafIds[0] is never loaded again.
                // Iteration stops once the last leaf has been used up.
                if (leafIndex >= leafIds.Count - 1)
                {
                    return null;
                }
                buffer = LoadNextLeaf();
                offset = 0;
            }

            // This assumes every leaf buffer is a whole multiple of 8 bytes. An empty leaf that is
            // not the last one causes the read at offset 0 to fail.
            ulong value = BitConverter.ToUInt64(buffer, offset);
            offset += 8;
            return value;
        }

        private void CollectLeaves(PropertyTag key, int level)
        {
            if (level == 0)
            {
                // At level 0 the header id is itself the only leaf. Its bytes are still read and
                // scanned below, but nothing more is added for this level.
                leafIds.Add(key.RawValue());
            }

            byte[] data = reader.ReadValue(key);
            for (int position = 0; position < data.Length; position += 8)
            {
                ulong entry = BitConverter.ToUInt64(data, position);
                // Only the low 16 bits of each 8-byte entry are used as the child id.
                uint child = (uint)(entry & 65535uL);
                if (level > 1)
                {
                    CollectLeaves(new PropertyTag(child), level - 1);
                }
                else if (level == 1)
                {
                    leafIds.Add(child);
                }
            }
        }

        private byte[] LoadNextLeaf()
        {
            leafIndex++;
            return reader.ReadValue(new PropertyTag(leafIds[leafIndex]));
        }
    }
}
#endif

internal sealed class OutlookTaskRecord
{
    private string subject;
    private string owner;
    private string location;
    private string contact;
    private string comment;
    private int ownership;

    public OutlookTaskRecord()
    {
    }

    internal OutlookTaskRecord(OutlookMessage2 message)
    {
        // Subject and Owner are both read from the same assigner value, so the two fields always
        // start out equal.
        subject = message.ReadText(message.FindValueById(ErrorCode2.TaskAssigner));

        owner = message.ReadText(message.FindValueById(ErrorCode2.TaskAssigner));

        location = message.ReadText(message.FindValueById(ErrorCode2.TaskLastUser));

        contact = message.ReadText(message.FindValueById(ErrorCode2.TaskLastDelegate));

        comment = message.ReadText(message.FindValueById(ErrorCode2.TaskOwner));

        // Ownership is left at 0 when the value is absent or cannot be read as an integer.
        message.TryReadInt(message.FindValueById(ErrorCode2.TaskOwnership), ref ownership);
    }

    public string Owner
    {
        get { return owner; }
        set { owner = value; }
    }

    public string Subject
    {
        get { return subject; }
        set { subject = value; }
    }

    public string Location
    {
        get { return location; }
        set { location = value; }
    }

    public string Contact
    {
        get { return contact; }
        set { contact = value; }
    }

    public string Comment
    {
        get { return comment; }
        set { comment = value; }
    }

    public RenvoNex.Outlook.OutlookTaskOwnership Ownership
    {
        get { return (RenvoNex.Outlook.OutlookTaskOwnership)ownership; }
        set
        {
            // Only defined enum members are stored. The getter, however, casts the stored int
            // directly, so a value read from a message may still fall outside the defined members.
            if (Enum.IsDefined(typeof(RenvoNex.Outlook.OutlookTaskOwnership), value))
            {
                ownership = (int)value;
                return;
            }
            throw new InvalidEnumArgumentException("Unexpected enum value");
        }
    }
}
