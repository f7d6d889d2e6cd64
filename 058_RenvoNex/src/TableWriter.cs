using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Property table of a node, read from a store or built for writing.
/// </summary>
internal class TableWriter
{
    readonly RecordStore store;
    readonly StreamLayout root;
    readonly NodeReader reader;
    readonly SortedList<long, PropertyValue> entries = new SortedList<long, PropertyValue>(UpperWordComparer.GetInstance());
    readonly RecordTable journal = new RecordTable();

    /// <summary>
    /// Loads the property table of an existing node.
    /// </summary>
    public TableWriter(RecordStore owner, DataStore service)
    { 
        this.store = owner;
        this.LoadEntries(service);
    }

    /// <summary>
    /// Builds a property table from the given properties.
    /// </summary>
    public TableWriter(LongKeyDictionary model, PstWriter package)
    {
        this.entries = new SortedList<long, PropertyValue>(UpperWordComparer.GetInstance());
        this.journal = new RecordTable();
        this.reader = new NodeReader(ResponseCode.PropertyContext, package.PstFile);
        // Reserves the first heap item so that it receives the table rows at the end; each row is
        // 8 bytes, hence 8 bytes per property.
        this.reader.AppendValue(new byte[8 * model.Count]);

        foreach (PropertyValue item in model.GetValues())
        {
            // The table is keyed by tag, so when the model holds a duplicate tag only the first
            // item is kept.
            if (!this.entries.ContainsKey(item.Tag()))
                this.entries.Add(item.Tag(), item);
        }

        using (System.IO.MemoryStream m = new System.IO.MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(m))
            {               
                foreach (PropertyValue item in this.entries.Values)
                {
                    // Properties with no data get no row at all.
                    if (item.Data() == null)
                        continue;

                    writer.Write((ushort)item.PropertyId());
                    writer.Write((ushort)item.Id());

                    switch (ClassifyType(item.Id(), item.Data().Length))
                    {
                        case ProcessPriority.Inline:
                            // Inline types carry their value in the row itself; only the first
                            // four bytes of the data are written.
                            writer.Write(BitConverter.ToUInt32(item.Data(), 0));
                            break;
                        case ProcessPriority.FixedSize:
                        case ProcessPriority.Heap:
                            // An empty value gets a zero reference, since no heap item is
                            // allocated for it.
                            if (item.Data().Length != 0)
                                writer.Write(this.reader.AppendValue(item.Data()).RawValue());
                            else
                                writer.Write(0);
                            break;
                        case ProcessPriority.SubNode:
                        {
                            EmbeddedMessage2 embedded = null;
                            ErrorCode2 nodeType;
                            if (item.Id() != 13)
                            {
                                nodeType = ErrorCode2.Local;
                            }
                            else
                            {
                                embedded = item as EmbeddedMessage2;
                                nodeType = (embedded != null && embedded.IsEmbeddedMessage()) ? ErrorCode2.NormalMessage : ErrorCode2.EmbeddedObject;
                            }

                            if (nodeType == ErrorCode2.NormalMessage)
                            {
                                OutlookMessage2 message = OutlookMessage2.FromStream(embedded);
                                StreamLayout messageHeader = package.CollectAttachments(message);
                                this.journal.AddEntry(messageHeader);

                                // An embedded message is written as its own node, and the heap
                                // keeps an 8-byte reference with the data length in the high 32
                                // bits and the node id in the low 32 bits.
                                writer.Write(this.reader.AppendValue(BitConverter.GetBytes((((ulong)item.Data().Length) << 32) | messageHeader.Header.Id())).RawValue());
                                break;
                            }

                            BlockHandle raw;
                            // Values of up to 8176 bytes fit in one data block, so one block is
                            // written and registered with its length; longer values are split
                            // across several blocks.
                            if (item.Data().Length <= 8176)
                            {
                                raw = package.PstFile.WriteBlock((byte[])item.Data().Clone(), true);
                                package.PstFile.PersistItem(new BlockLocator(raw, (ushort)item.Data().Length, 2));
                            }
                            else if (item.Data().Length > 8347696)
                            {
                                raw = BlockPage.SplitIntoBlocks(item.Data(), package.PstFile);
                            }
                            else
                            {
                                raw = BlockBuilder.Build(item.Data(), package.PstFile);
                            }

                            // The node id is read before the counter is incremented, so each
                            // sub-node value gets a new id of its kind.
                            NodeId node = package.PstFile.CurrentRecordId(nodeType);
                            package.PstFile.IncrementCounter(nodeType);
                            this.journal.AddEntry(new StreamLayout(node.Id(), raw.Id().ToUInt64(), 0ul, package.Options));

                            if (item.Id() != 13)
                            {
                                writer.Write(node.Id());
                            }
                            else
                            {
                                // A type-13 value keeps the same length-and-node-id reference in
                                // the heap; every other sub-node value stores the bare node id
                                // inline.
                                writer.Write(this.reader.AppendValue(BitConverter.GetBytes((((ulong)item.Data().Length) << 32) | node.Id())).RawValue());
                            }
                            break;
                        }
                    }
                }

                writer.Flush();
                // Writes the finished rows into the heap item reserved at the start; this step
                // must come after every value has been appended.
                this.reader.TryUpdateValue(new PropertyTag(64), m.ToArray());
            }
        }
    }

    /// <summary>
    /// Loads the property table of an existing node with its own stream layout.
    /// </summary>
    public TableWriter(RecordStore owner, StreamLayout headerStream, DataStore service)
    {
        this.root = headerStream;
        this.store = owner;
        this.LoadEntries(service);
    }

    [System.Runtime.CompilerServices.SpecialName()]
    internal StreamLayout Root()
    {
        return this.root;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    internal System.Collections.Generic.IList<PropertyValue> Entries()
    {
        return this.entries.Values;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    internal RecordTable Journal()
    {
        return this.journal;
    }

    /// <summary>
    /// Reads the value of a property from its type and stored reference.
    /// </summary>
    /// <returns></returns>
    public byte[] EncodeRecord(UInt16 type, UInt32 len, DataStore service)
    {
        ProcessPriority pvType;
        NodeId hid;
        IndexEntry subStream;
        switch (type)
        {
            case 2:
            case 3:
            case 4:
            case 10:
            case 11:
                pvType = ProcessPriority.Inline;
                break;
            case 5:
            case 6:
            case 7:
            case 20:
            case 64:
            case 72:
                // A fixed-size value must point into the heap; a reference carrying a node type is
                // not read, and null is returned.
                if (new NodeId(len).NodeType() != 0)
                    return null;
                pvType = ProcessPriority.FixedSize;
                break;
            default:
                // For variable-size types the node type bits of the reference decide between a
                // heap item and a sub-node.
                if (new NodeId(len).NodeType() == 0)
                    pvType = ProcessPriority.Heap;
                else
                    pvType = ProcessPriority.SubNode;
                break;
        }

        switch (pvType)
        {
            case (ProcessPriority.Inline):
                // Inline values come back as the 8 bytes of the 32-bit row value widened to a
                // long.
                return System.BitConverter.GetBytes((long)len);
            case (ProcessPriority.SubNode):
                hid = new KeyResult(len).ToNodeId();
                subStream = service.GetEntry(this.store.GetDataFile().NodeId);
                // Sub-node data is looked up through this node's own layout when it has one,
                // otherwise through the data file's index entry.
                return this.ReadData(this.root != null ? this.root.SecondRegion : subStream.SubnodeBlock, hid, service);
            default:
                return this.store.GetDataFile().ReadEntry(new PropertyTag(len));
        }    
    }

    public BlockHandle OpenStream()
    {
        return reader.Flush();
    }

    public PropertyValue FindEntry(long prop)
    {
        if (entries.ContainsKey(prop) == false) return null;

        return entries[prop];
    }

    /// <summary>
    /// Types 2, 3, 4, 10 and 11 are stored in the row, types 5, 6, 7, 20, 64 and 72 in the heap,
    /// type 13 (object) always in a sub-node, and other types in the heap up to 1000 bytes or in
    /// a sub-node above that.
    /// </summary>
    private static ProcessPriority ClassifyType(int pt, int len)
    {
        switch (pt)
        {
            case 2:
            case 3:
            case 4:
            case 10:
            case 11:
                return ProcessPriority.Inline;
            case 5:
            case 6:
            case 7:
                return ProcessPriority.FixedSize;

            case 72:
                return ProcessPriority.FixedSize;

            case 20:
                return ProcessPriority.FixedSize;

            case 64:
                return ProcessPriority.FixedSize;

            case 13:
                return ProcessPriority.SubNode;

            default:
                // Example: a 1000-byte value goes to the heap, and a 1001-byte value gets its own
                // sub-node.
                if (len > 1000)

                    return ProcessPriority.SubNode;

                return ProcessPriority.Heap;
        }
    }

    /// <summary>
    /// Read data stream 
    /// </summary>
    /// <param name="hid"></param>
    private byte[] ReadData(AddressPair hid, NodeId size, DataStore service)
    {
        BlockLocator blkHeader = service.GetItem(hid);
        IStorageRecord blkInfo = service.LoadPageNode(blkHeader);
        
        #region Index Block

        if (blkInfo.Header == BorderStyle.Branch)
        {
            ArchiveIndex inner = (ArchiveIndex)blkInfo;

            byte[] normalBlock = null;
            foreach (SectionEntry hblk in inner.Entries)
            { 
                // Branch entries are searched in order, and the first subtree that yields data is
                // returned.
                normalBlock = this.ReadData(hblk.Reference, size, service);
                if (normalBlock != null) return normalBlock;
            }

            return null;
        }
        #endregion

        #region Leaf Block
        else if (blkInfo.Header == BorderStyle.Leaf)
        {                       
            BlockLocator subNodeBlk;

            DataBlock nodeBlk;
            foreach (StreamLayout dataBlk in ((RecordTable)blkInfo).GetEntries())
            {
                // Leaf entries for other sub-nodes are skipped.
                if (dataBlk.Header.Id() != size.Id()) continue;

                subNodeBlk = service.GetItem(dataBlk.FirstRegion);
                blkInfo = service.LoadPageNode(subNodeBlk);

                switch (blkInfo.Header)
                {
                    case BorderStyle.Data:
                        nodeBlk = (DataBlock)blkInfo;
                        return nodeBlk.Data;
                    case BorderStyle.Extended:
                    case BorderStyle.Extended2:
                        return this.ReadBlocks(blkInfo, service);
                }         
            }
        }
        #endregion

        return null;

    }

    /// <summary>
    /// Joins the data blocks under an extended block in order; returns null when there are no
    /// blocks or the header is of another kind.
    /// </summary>
    private byte[] ReadBlocks(IStorageRecord info, DataStore service)
    {
        byte[] normalBuffer = null;
        byte[] tmp;
        byte[] extendBuffer = null;

        #region Extended Block
        if (info.Header == BorderStyle.Extended)
        {
            BlockBuilder normalBlock = (BlockBuilder)info;
            foreach (AddressPair extendBlk in normalBlock.Blocks())
            {
                BlockLocator extendHeader = service.GetItem(extendBlk);
                IStorageRecord innerInfo = service.LoadPageNode(extendHeader);
                if (innerInfo.Header == BorderStyle.Data)
                {
                    // A child that is not a data block leaves the previous buffer in place, so it
                    // would be appended again.
                    extendBuffer = ((DataBlock)innerInfo).Data;
                }

                if (normalBuffer == null)
                {
                    normalBuffer = extendBuffer;
                    continue;
                }

                tmp = normalBuffer;
                normalBuffer = ByteUtil.Concat(tmp, extendBuffer);
            }

            return normalBuffer;
        }
        #endregion

        if (info.Header == BorderStyle.Extended2)
        {
            BlockPage subnormal = (BlockPage)info;
            foreach (AddressPair extendBlk in subnormal.Blocks())
            {
                BlockLocator extendHeader = service.GetItem(extendBlk);
                IStorageRecord innerInfo = service.LoadPageNode(extendHeader);
                // A second-level block holds first-level blocks, so each one is read recursively
                // and the results are joined.
                extendBuffer = this.ReadBlocks(innerInfo, service);

                if (normalBuffer == null)
                {
                    normalBuffer = extendBuffer;
                    continue;
                }

                tmp = normalBuffer;
                normalBuffer = ByteUtil.Concat(tmp, extendBuffer);
            }
            return normalBuffer;
        }

        return null;
    }

    private void LoadEntries(DataStore service)
    {
        long prop;
        ushort type;
        byte[] val = null;

        foreach (AmountValue entry in this.store.ReadRecords(this.store.GetHeader().Sequence()))
        {
            // The record amount holds the property id, and the tag bytes hold the type (2 bytes)
            // followed by the stored reference (4 bytes).
            ushort id = Convert.ToUInt16(entry.GetAmount());
            type = System.BitConverter.ToUInt16((byte[])entry.GetTag(), 0);
            uint len = System.BitConverter.ToUInt32((byte[])entry.GetTag(), 2);            
            prop = ByteUtil.MakeTag(id, type);
            val = this.EncodeRecord(type, len, service);
            if (val != null)
            {
                // Multi-value Unicode, ASCII and binary properties are parsed into lists; every
                // other type keeps its raw bytes.
                if (type == 4127 || type == 4126 || type == 4354)
                {
                    //Multi-value properties are parsed into lists
                    entries.Add(prop, this.ParseMultiValue(prop, val));
                }
                else
                {
                    entries.Add(prop, new PropertyValue(prop, val));
                }
                continue;
            }
#if RENVONEX_UNKNOWN_TAGS
            // ConstantTable.RequiredTag: no copy gives its tag number (twins EmptyValueTag/EmptyValueId);
            // left out of the build until the property is known.
            else if (prop == ConstantTable.RequiredTag)
            {//This property is kept with an empty value when it has no data.
                entries.Add(prop, new PropertyValue(prop, new byte[0]));
            }
#endif
        }
    }

    /// <summary>
    /// Splits a multi-value property into its items and stores a per-item length table as its data.
    /// </summary>
    private PropertyValue ParseMultiValue(long prop, byte[] value)
    {  
        UInt16 type = (UInt16)(prop & 0x0FFFF);
        IList propValue = this.ReadMultiValue(value, type);
        PropertyValue item = new PropertyValue(prop, propValue);

        byte[] inner = null;

        #region Calc property length
        switch (type)
        {
            case 4354:
                foreach (byte[] zb in propValue)
                {
                    byte[] lenb = new byte[8];
                    // Each binary item gets an 8-byte entry whose low four bytes hold the item
                    // length.
                    Buffer.BlockCopy(BitConverter.GetBytes(zb.Length), 0, lenb, 0, 4);
                    inner = ByteUtil.Concat(inner, lenb);
                }
                break;
            case 4126:
                foreach (string s in propValue)
                {
                    // ASCII lengths include the terminating null, so "ab" is given length 3;
                    // Unicode lengths do not, so "ab" is given length 4.
                    byte[] abyte = System.Text.Encoding.ASCII.GetBytes(s + '\0');
                    inner = ByteUtil.Concat(inner, BitConverter.GetBytes(abyte.Length));
                }
                break;
            case 4127:
                foreach (string s in propValue)
                {
                    byte[] abyte = System.Text.Encoding.Unicode.GetBytes(s);
                    inner = ByteUtil.Concat(inner, BitConverter.GetBytes(abyte.Length));
                }
                break;

        }
        #endregion

        item.CopyDataFrom(inner);

        return item;
    }

    /// <summary>
    /// Data layout: a 4-byte count, then one 4-byte offset per item, then the items; each item runs
    /// to the next offset, and the last one runs to the end of the buffer.
    /// </summary>
    private IList ReadMultiValue(byte[] imd, int type)
    {
        IList holder = null;

        int len = type;
        switch (type)
        {
            case 4126:
            case 4127:
                #region Read Arrary for Multiple String Type

                holder = new System.Collections.Generic.List<string>();
                uint imdLen = BitConverter.ToUInt32(imd, 0);
                // Rejects a count whose offset table would not fit in the buffer, before any array
                // is allocated.
                if (imdLen > (uint)(imd.Length - 4) / 4)
                    throw new InvalidDataException("Multi-value property data is malformed.");
                uint[] itemOffset = new uint[imdLen];
                uint i = 0;

                for (i = 0; i < imdLen; i++)
                {
                    itemOffset[i] = System.BitConverter.ToUInt32(imd, 4 + (int)i * 4);
                    if (itemOffset[i] > (uint)imd.Length)
                        throw new InvalidDataException("Multi-value property data is malformed.");
                }

                for (i = 0; i < imdLen; i++)
                {

                    // Example: in a 20-byte buffer with offsets 12 and 16, item 0 covers bytes 12
                    // to 15 and item 1 covers bytes 16 to 19.
                    len = (i == imdLen - 1 ? imd.Length : (int)itemOffset[i + 1]);
                    // Offsets must not decrease, otherwise the item length would be negative.
                    if (itemOffset[i] > (uint)len)
                        throw new InvalidDataException("Multi-value property data is malformed.");
                    int itemLen = (int)(len - itemOffset[i]);
                    byte[] item = new byte[itemLen];
                    Buffer.BlockCopy(imd, (int)itemOffset[i], item, 0, itemLen);

                    if (type == 4127) //Unicode
                    {
                        ((System.Collections.Generic.List<string>)holder).Add((System.Text.Encoding.Unicode.GetString(item)));
                    }
                    else if (type == 4126) //ASCII
                        ((System.Collections.Generic.List<string>)holder).Add((System.Text.Encoding.ASCII.GetString(item)));
                }
                return holder;

                #endregion

            case 4354:
                #region Read Arrary for Multiple Binary Type

                holder = new List<byte[]>();
                uint imdLen2 = BitConverter.ToUInt32(imd, 0);
                if (imdLen2 > (uint)(imd.Length - 4) / 4)
                    throw new InvalidDataException("Multi-value property data is malformed.");
                uint[] itemOffset2 = new uint[imdLen2];
                uint j = 0;

                for (j = 0; j < imdLen2; j++)
                {
                    itemOffset2[j] = System.BitConverter.ToUInt32(imd, 4 + (int)j * 4);
                    if (itemOffset2[j] > (uint)imd.Length)
                        throw new InvalidDataException("Multi-value property data is malformed.");
                }

                for (j = 0; j < imdLen2; j++)
                {

                    len = (j == imdLen2 - 1 ? imd.Length : (int)itemOffset2[j + 1]);
                    if (itemOffset2[j] > (uint)len)
                        throw new InvalidDataException("Multi-value property data is malformed.");
                    int itemLen = (int)(len - itemOffset2[j]);
                    byte[] item = new byte[itemLen];
                    Buffer.BlockCopy(imd, (int)itemOffset2[j], item, 0, itemLen);

                    holder.Add(item);
                }
                return holder;

                #endregion
        }
        // Types other than the three multi-value types return null.
        return null;
    }
}
