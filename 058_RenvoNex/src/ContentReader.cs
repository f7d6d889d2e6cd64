/*
 * Turns a node's property table into PropertyRecord values one at a time. Each constructor reads
 * the header through the base class's NodeReader and builds an OffsetTable over the table's 8-byte
 * entries. ReadNextRecord splits each entry into id, type and a 32-bit value. ReadValue then
 * treats that value as the data itself, as a heap reference read through the same NodeReader, or
 * as a subnode id that ReadStream and ReadBlocks resolve through the DataStore. The OffsetTable
 * cursor is shared across calls, so records come out in table order and null marks the end.
 */
using System;
using System.Collections.Generic;

internal class ContentReader : ValueReaderBase
{
    /// <summary>
    /// Holds the read position between ReadNextRecord calls, so it is built once per reader.
    /// </summary>
    private readonly ContentReader.OffsetTable offsetTable;

    internal ContentReader(uint nodeId, DataStore store)
        : base(nodeId, store)
    {
        PropertyTag header = bufferReader.ReadHeader();
        offsetTable = new OffsetTable(bufferReader, header);
    }

    /// <summary>
    /// The base class fills rootNode here instead of primaryRef, which changes where ReadValue
    /// looks for subnodes.
    /// </summary>
    internal ContentReader(AddressPair address, uint nodeId, DataStore store)
        : base(address, nodeId, store)
    {
        PropertyTag header = bufferReader.ReadHeader();
        offsetTable = new OffsetTable(bufferReader, header);
    }

    internal override PropertyRecord ReadNextRecord()
    {
        ulong? entry = offsetTable.NextValue();
        if (!entry.HasValue)
            return null;

        // The entry holds, from low bits to high: a 16-bit id, a 16-bit type and a 32-bit value.
        // For example, 0x0000002A00030037 gives id 0x37, type 3 and value 42.
        ushort propertyId = (ushort)(entry.Value & 0xFFFF);
        ushort propertyType = (ushort)((entry.Value & 0xFFFFFFFF) >> 16);
        uint value = (uint)(entry.Value >> 32);
        byte[] content = ReadValue(propertyType, value);
        return new PropertyRecord(ByteUtil.voj(propertyId, propertyType), content);
    }

    /// <summary>
    /// Returns null for a zero reference, or when a heap-only type's value is not a heap node id.
    /// </summary>
    private byte[] ReadValue(ushort propertyType, uint value)
    {
        ProcessPriority priority;
        switch (propertyType)
        {
            case 2:
            case 3:
            case 4:
            case 10:
            case 11:
                priority = ProcessPriority.Inline;
                break;
            case 5:
            case 6:
            case 7:
            case 20:
            case 64:
            case 72:
                // These types must live on the heap, so a nonzero NodeType yields no content.
                if (new NodeId(value).NodeType() != 0)
                    return null;
                priority = ProcessPriority.HeapValue;
                break;
            default:
                priority = new NodeId(value).NodeType() == 0 ? ProcessPriority.HeapData : ProcessPriority.Subnode;
                break;
        }

        switch (priority)
        {
            case ProcessPriority.Inline:
                // Widened to 8 bytes in BitConverter's platform byte order.
                return BitConverter.GetBytes((long)value);
            case ProcessPriority.HeapValue:
            case ProcessPriority.HeapData:
                if (value == 0)
                    return null;
                return bufferReader.ReadValue(new PropertyTag(value));
            case ProcessPriority.Subnode:
                if (value == 0)
                    return null;
                NodeId node = new KeyResult(value).ToNodeId();
                // The id constructor sets only primaryRef and the address constructor sets only
                // rootNode, so this picks the subnode block of whichever path built the reader.
                AddressPair address = primaryRef != null ? primaryRef.SubnodeBlock : rootNode.SecondRegion;
                return ReadStream(address, node, resolver);
        }
        return null;
    }

    private byte[] ReadStream(AddressPair address, NodeId node, DataStore store)
    {
        // A RecordTable is scanned for a matching id, and an ArchiveIndex is searched child by
        // child; the first non-null content wins.
        BlockLocator locator = store.GetItem(address);
        IStorageRecord record = store.LoadPageNode(locator);
        if (record.Header == BorderStyle.RecordTable)
        {
            foreach (StreamLayout layout in (record as RecordTable).GetEntries())
            {
                if (layout.Header.Id != node.Id)
                    continue;

                BlockLocator dataLocator = store.GetItem(layout.FirstRegion);
                IStorageRecord data = store.LoadPageNode(dataLocator);
                // Any other header leaves the scan running over the remaining entries.
                switch (data.Header)
                {
                    case BorderStyle.DataBlock:
                        return (data as DataBlock).Data;
                    case BorderStyle.BlockPage:
                    case BorderStyle.BlockBuilder:
                        return ReadBlocks(data, store);
                }
            }
        }
        else if (record.Header == BorderStyle.ArchiveIndex)
        {
            foreach (SectionEntry entry in (record as ArchiveIndex).Entries)
            {
                byte[] content = ReadStream(entry.Reference, node, store);
                if (content != null)
                    return content;
            }
        }
        return null;
    }

    /// <summary>
    /// A BlockPage recurses into each child, and a BlockBuilder takes each child's DataBlock bytes.
    /// The results are folded in address order with ByteUtil.voj, with the first taken as is. No
    /// children yields null.
    /// </summary>
    private byte[] ReadBlocks(IStorageRecord record, DataStore store)
    {
        byte[] current = null;
        byte[] result = null;
        if (record.Header == BorderStyle.BlockPage)
        {
            foreach (AddressPair address in (record as BlockPage).Blocks())
            {
                BlockLocator locator = store.GetItem(address);
                IStorageRecord child = store.LoadPageNode(locator);
                current = ReadBlocks(child, store);
                result = result != null ? ByteUtil.voj(result, current) : current;
            }
            return result;
        }
        if (record.Header == BorderStyle.BlockBuilder)
        {
            foreach (AddressPair address in (record as BlockBuilder).qza())
            {
                BlockLocator locator = store.GetItem(address);
                IStorageRecord child = store.LoadPageNode(locator);
                if (child.Header == BorderStyle.DataBlock)
                    current = (child as DataBlock).Data;
                result = result != null ? ByteUtil.voj(result, current) : current;
            }
            return result;
        }
        return null;
    }

    private class OffsetTable
    {
        private readonly NodeReader reader;
        private readonly IList<uint> offsets;
        private byte[] buffer;
        private int index;
        private int position;

        public OffsetTable(NodeReader reader, PropertyTag tag)
        {
            this.reader = reader;
            byte[] headerData = this.reader.ReadValue(tag);
            ChunkHeader header = new ChunkHeader(headerData);
            buffer = this.reader.ReadValue(header.Sequence());
            index = 0;
            offsets = new List<uint>();
            // Counter is the number of index levels above the entry buffers; with 0, the Sequence
            // tag is the only buffer.
            Collect(header.Sequence(), header.Counter());
            position = 0;
        }

        public ulong? NextValue()
        {
            // With three listed tags, the reader stops once index reaches 2 and that buffer is
            // spent.
            if (position >= buffer.Length)
            {
                if (index >= offsets.Count - 1)
                    return null;
                buffer = NextBuffer();
                position = 0;
            }
            ulong value = BitConverter.ToUInt64(buffer, position);
            position += 8;
            return value;
        }

        /// <summary>
        /// Only the low 16 bits of each 8-byte entry serve as the next tag. Depth 1 lists those
        /// tags directly, and deeper levels recurse.
        /// </summary>
        private void Collect(PropertyTag tag, int depth)
        {
            if (depth == 0)
                offsets.Add(tag.RawValue());

            byte[] data = reader.ReadValue(tag);
            for (int offset = 0; offset < data.Length; offset += 8)
            {
                uint id = (uint)(BitConverter.ToUInt64(data, offset) & 0xFFFF);
                if (depth > 1)
                    Collect(new PropertyTag(id), depth - 1);
                else if (depth == 1)
                    offsets.Add(id);
            }
        }

        private byte[] NextBuffer()
        {
            // Incrementing first keeps index on the buffer currently held.
            index++;
            return reader.ReadValue(new PropertyTag(offsets[index]));
        }
    }
}
