using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using RenvoNex.Outlook;

/// <summary>
/// Reads and writes nodes of one personal folder store through a single DataStore that it owns.
/// Dispose releases that store, so the writer cannot be used afterwards.
/// </summary>
internal class PstWriter : IDisposable
{
    private DataStore dataStore;

    public PstWriter(Stream stream)
    {
        dataStore = new DataStore(stream);
    }

    public PstWriter(Stream stream, VisibilityLevel level)
    {
        dataStore = new DataStore(stream, level);
    }

    internal DataStore PstFile
    {
        get
        {
            return dataStore;
        }
    }

    internal VisibilityLevel Options
    {
        get
        {
            return PstFile.Version;
        }
    }

    internal ReplyMode2 Root
    {
        get
        {
            return PstFile.Statistics;
        }
    }

    public void Close()
    {
        Dispose();
    }

    public IStorageRecord GetFolder(NodeId nodeId)
    {
        IndexEntry entry = this.dataStore.GetEntry(nodeId);

        return this.GetFolderByKey(entry.DataBlock);
    }

    public IStorageRecord GetFolderByKey(AddressPair key)
    {
        BlockLocator locator = this.dataStore.GetItem(key);

        return this.dataStore.LoadPageNode(locator);
    }

    public Descriptor ReadHeader(DataBlock block)
    {
        byte[] data;
        Descriptor descriptor;
        uint bits;

        data = block.Data;
        // Header layout: bytes 0-1 hold a 16-bit value, byte 3 holds the type code, bytes 4-7 hold
        // a 32-bit value and bytes 8-11 hold the packed slots read below. Byte 2 is not read.
        descriptor = new Descriptor(BitConverter.ToUInt32(data, 4), (ResponseCode)data[3], BitConverter.ToUInt16(data, 0));
        bits = BitConverter.ToUInt32(data, 8);

        // Each slot takes the lowest remaining 4 bits, so slot 0 comes from the low nibble of byte
        // 8. The 32-bit word fills at most 8 slots. With fewer slots the upper nibbles are
        // ignored.
        for (int i = 0; i < descriptor.Slots().Length; i++)
        {
            descriptor.Slots()[i] = (HourCode)(bits & 0xF);
            bits >>= 4;
        }

        return descriptor;
    }

    /// <summary>
    /// Expands the 64 bytes after the 2-byte count into 128 four-bit values. The low nibble of each
    /// byte comes first, so byte 0x3A gives 0xA and then 0x3. The NibbleArray must hold at least
    /// 128 entries.
    /// </summary>
    public NibbleArray ReadNibbles(DataBlock block)
    {
        var nibbles = new NibbleArray(BitConverter.ToUInt16(block.Data, 0));
        byte[] bytes = new byte[64];
        Buffer.BlockCopy(block.Data, 2, bytes, 0, bytes.Length);

        for (int index = 0, i = 0; i < bytes.Length; i++)
        {
            nibbles.Codes[index] = (HourCode)(bytes[i] & 0x0F);
            bytes[i] >>= 4;
            index++;
            nibbles.Codes[index] = (HourCode)(bytes[i] & 0x0F);
            bytes[i] >>= 4;
            index++;
        }

        return nibbles;
    }

    public PageSlot ReadShortHeader(DataBlock block)
    {
        return new PageSlot(BitConverter.ToUInt16(block.Data, 0));
    }

    /// <summary>
    /// The table starts at the measured map offset, not at the start of the block. Bytes 0-1 and
    /// 2-3 of the table are its two counts, and the 16-bit entries follow from byte 4. With a map
    /// offset of 100, entry i is read from block byte 104 + 2*i.
    /// </summary>
    public OffsetTable ReadWords(DataBlock block, IMeasuredValue measure)
    {
        ushort offset = measure.PageMapOffset();
        byte[] bytes = new byte[block.Data.Length - offset];
        Buffer.BlockCopy(block.Data, offset, bytes, 0, bytes.Length);
        var table = new OffsetTable(BitConverter.ToUInt16(bytes, 2), BitConverter.ToUInt16(bytes, 0));

        for (int i = 0; i < table.Offsets.Length; i++)
        {
            table.Offsets[i] = BitConverter.ToUInt16(bytes, 4 + i * 2);
        }

        return table;
    }

    /// <summary>
    /// Searches a subnode tree for the node with the given id. A leaf is scanned directly, and an
    /// index page is searched child by child in order. The first match wins. Null means the id is
    /// not present anywhere under the key.
    /// </summary>
    public TableWriter BuildFolderNode(AddressPair key, NodeId nodeId)
    {
        var record = GetFolderByKey(key);

        if (record.Header == BorderStyle.SubnodeLeaf)
        {
            foreach (StreamLayout layout in ((RecordTable)record).GetEntries())
            {
                if (layout.Header.Id() == nodeId.Id())
                {
                    var storage = GetFolderByKey(layout.FirstRegion);
                    var node = new NodeRecord(layout.Header, this, storage);
                    // The heap built for the node must be given the root key from the node's own
                    // header, otherwise the table reads from the wrong heap item.
                    var store = new RecordStore(node, ((Descriptor)node.Chunk.GetChannel()).Key());

                    return new TableWriter(store, layout, this.dataStore);
                }
            }
        }
        else if (record.Header == BorderStyle.SubnodeIndex)
        {
            TableWriter result = null;

            foreach (SectionEntry entry in ((ArchiveIndex)record).Entries)
            {
                if ((result = BuildFolderNode(entry.Reference, nodeId)) != null)
                {
                    return result;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Same tree walk as BuildFolderNode, but matches on node type instead of id, so the first
    /// subnode of that type is returned.
    /// </summary>
    public TnefWriter BuildPropertyWriter(AddressPair key, ErrorCode2 kind)
    {
        var record = GetFolderByKey(key);

        if (record.Header == BorderStyle.SubnodeLeaf)
        {
            foreach (StreamLayout layout in ((RecordTable)record).GetEntries())
            {
                if (layout.Header.NodeType() == kind)
                {
                    var storage = GetFolderByKey(layout.FirstRegion);
                    var node = new NodeRecord(layout.Header, this, storage);

                    return new TnefWriter(node, this, layout);
                }
            }
        }
        else if (record.Header == BorderStyle.SubnodeIndex)
        {
            TnefWriter result = null;

            foreach (SectionEntry entry in ((ArchiveIndex)record).Entries)
            {
                if ((result = BuildPropertyWriter(entry.Reference, kind)) != null)
                {
                    return result;
                }
            }
        }

        return null;
    }

    public TableWriter OpenFolderTree(uint nodeId)
    {
        NodeRecord node = new NodeRecord(nodeId, this);
        RecordStore store = new RecordStore(node, ((Descriptor)node.Chunk.GetChannel()).Key());

        return new TableWriter(store, this.dataStore);
    }

    /// <summary>
    /// With a layout the node is read as a subnode from its first region. Otherwise it is looked up
    /// by id in the main index, and nodeId is not used when a layout is given.
    /// </summary>
    public ComponentKeyedCollection ReadPropertyList(uint nodeId, StreamLayout layout)
    {
        NodeRecord node = null;
        RecordStore store = null;

        ComponentKeyedCollection result = new ComponentKeyedCollection();

        if (layout != null)
        {
            node = new NodeRecord(layout.Header, this, GetFolderByKey(layout.FirstRegion));
        }
        else
        {
            node = new NodeRecord(nodeId, this);
        }

        PropertyTag key = ((Descriptor)node.Chunk.GetChannel()).Key();

        store = new RecordStore(node, key);
        var sequence = store.GetHeader().Sequence();

        foreach (AmountValue value in store.ReadRecords(sequence))
        {
            // Each record's tag bytes hold the property type in bytes 0-1 and the 32-bit value or
            // reference in bytes 2-5. The key amount is the property id.
            ushort propertyId = Convert.ToUInt16(value.GetAmount());
            ushort propertyType = BitConverter.ToUInt16((byte[])value.GetTag(), 0);
            uint propertyValue = BitConverter.ToUInt32((byte[])value.GetTag(), 2);

            // The id and type are joined into the single 64-bit tag used as the collection key.
            long tag = ByteUtil.Combine(propertyId, propertyType);

            PropertyItem2 item = ReadPropertyItem(store, propertyType, propertyValue, tag, layout);

            // Properties whose bytes cannot be resolved are left out instead of being added with
            // no value.
            if (item != null)
            {
                result.Add(item);
            }
        }

        return result;
    }

    /// <summary>
    /// Finds a subnode by id in the tree under key and reads its property list. Null when the id is
    /// absent.
    /// </summary>
    public ComponentKeyedCollection ReadPropertyListFor(AddressPair key, NodeId nodeId)
    {
        var record = GetFolderByKey(key);

        if (record.Header == BorderStyle.SubnodeLeaf)
        {
            foreach (StreamLayout layout in ((RecordTable)record).GetEntries())
            {
                if (layout.Header.Id() == nodeId.Id())
                {
                    return ReadPropertyList(0u, layout);
                }
            }
        }
        else if (record.Header == BorderStyle.SubnodeIndex)
        {
            ComponentKeyedCollection result = null;

            foreach (SectionEntry entry in ((ArchiveIndex)record).Entries)
            {
                if ((result = ReadPropertyListFor(entry.Reference, nodeId)) != null)
                {
                    return result;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Builds one property per table column from the row selected by pair.First().
    /// </summary>
    public ComponentKeyedCollection ParseProperties(TnefWriter writer, UIntPair pair)
    {
        var result = new ComponentKeyedCollection();
        SearchFlags flags = SearchFlags.Flag2 | SearchFlags.Flag4; // readable + writable (6), the flags byte the .msg writers give a default-kind property
        byte[] table = writer.GetTableBytes(pair.First());
        ChildNodeEntry[] columns = writer.Header.Columns();

        for (int i = 0; i < columns.Length; i++)
        {
            ChildNodeEntry column = columns[i];

            // These two column ids are always skipped, so they never appear in the result.
            if (column.PropertyId() == 0x67F2 || column.PropertyId() == 0x67F3)
            {
                continue;
            }

            byte[] data = writer.GetPropertyBytes(column, table);

            // Columns with no stored value for this row are left out.
            if (data == null)
            {
                continue;
            }

            switch ((int)column.PropertyType())
            {
                case 2:
                    result.Add(new PropertyItem2(column.Tag(), flags, BitConverter.ToInt16(data, 0)));
                    break;

                case 3:
                    result.Add(new PropertyItem2(column.Tag(), flags, BitConverter.ToInt32(data, 0)));
                    break;

                case 11:
                    result.Add(new PropertyItem2(column.Tag(), flags, data[0] != 0));
                    break;

                case 20:
                    result.Add(new PropertyItem2(column.Tag(), flags, BitConverter.ToInt64(data, 0)));
                    break;

                case 30:
                    result.Add(new PropertyItem2(column.Tag(), flags, Encoding.Default.GetString(data)));
                    break;

                case 31:
                    result.Add(new PropertyItem2(column.Tag(), flags, Encoding.Unicode.GetString(data)));
                    break;

                // The stored value is a FILETIME. DateTime.FromFileTime converts it to local time.
                case 64:
                    long fileTime = BitConverter.ToInt64(data, 0);
                    result.Add(new PropertyItem2(column.Tag(), flags, DateTime.FromFileTime(fileTime)));
                    break;

                default:
                    result.Add(new PropertyItem2(column.Tag(), flags, data));
                    break;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the raw bytes of the first property whose combined tag equals tag, or null when none
    /// matches. No layout is passed, so subnode values are found through the node's own subnode
    /// key.
    /// </summary>
    public byte[] ReadBlock(uint nodeId, long tag)
    {
        NodeRecord node = new NodeRecord(nodeId, this);
        PropertyTag key = ((Descriptor)node.Chunk.GetChannel()).Key();
        RecordStore store = new RecordStore(node, key);
        var sequence = store.GetHeader().Sequence();

        foreach (AmountValue value in store.ReadRecords(sequence))
        {
            ushort propertyId = Convert.ToUInt16(value.GetAmount());
            ushort propertyType = BitConverter.ToUInt16((byte[])value.GetTag(), 0);
            uint propertyValue = BitConverter.ToUInt32((byte[])value.GetTag(), 2);

            if (tag == ByteUtil.Combine(propertyId, propertyType))
            {
                return ReadPropertyBytes(store, propertyType, propertyValue, null);
            }
        }

        return null;
    }

    /// <summary>
    /// The table of an existing node, or null when the file has no such node (PstFile reads the
    /// receive folder table, node 1579, this way).
    /// </summary>
    public TnefWriter OpenTable(NodeId nodeId)
    {
        if (this.dataStore.GetEntry(nodeId) == null)
        {
            return null;
        }

        return this.CreatePropertyBuilder(nodeId);
    }

    public TnefWriter CreatePropertyBuilder(NodeId nodeId)
    {
        NodeRecord node = new NodeRecord(nodeId, this);

        return new TnefWriter(node, this);
    }

    public AddressPair ResolveKey(NodeId nodeId)
    {
        return this.dataStore.GetEntry(nodeId).SubnodeBlock;
    }

    public void WriteRecord(uint nodeId)
    {
        // Writes an index entry with no data or subnode blocks and no parent.
        this.PstFile.PersistEntryNode(new IndexEntry(nodeId, 0ul, 0ul, 0u, default(VisibilityLevel)));
    }

    public void WriteRecordWithSize(uint nodeId, uint parentId)
    {
        this.PstFile.AddEntry(nodeId, parentId, 0u, 0ul);
    }

    public void WriteRecordKind(uint nodeId, ErrorCode2 kind)
    {
        this.PstFile.AddRecord(nodeId, kind, 0u, 0ul);
    }

    /// <summary>
    /// Writes the folder's property node under the parent folder, then its three table nodes. The
    /// new node's id is stored back last, because it only exists after AddLink.
    /// </summary>
    public void SaveFolder(LongKeyDictionary properties, OutlookFolder folder)
    {
        var writer = new TableWriter(properties, this);
        var folderNode = this.PstFile.AddLink(writer.OpenStream(), ErrorCode2.NormalFolder, folder.Nid, 0ul);

        this.WriteRecordKind(1549u, ErrorCode2.HierarchyTable);

        // Folders whose container class is the appointment class get a fresh contents table id
        // from the counter with the full folder column set. Every other folder gets the fixed
        // contents table id.
        if (properties.ContainsKey(0x3613001FL)
            && properties.GetEntry(0x3613001FL).ReadMultiValueText() == "IPF.Appointment")
        {
            this.dataStore.IncrementCounter(ErrorCode2.ContentsTable);
            this.WriteFolderTable(this.dataStore.CurrentRecordId(ErrorCode2.ContentsTable).Id());
        }
        else
        {
            this.WriteRecordKind(1550u, ErrorCode2.ContentsTable);
        }

        this.WriteRecordKind(1551u, ErrorCode2.AssocContentsTable);

        bool hasSubfolders = folder.Properties.GetEntry(ConstantTable.PidTagSubfolders).ReadBoolean();

        // A false subfolder flag is set to 1 and written back both to the folder node and to the
        // folder's row in its parent's hierarchy table.
        if (!hasSubfolders)
        {
            this.SetSubfolderFlag(folder.Nid, folder.Properties, 1);
        }

        properties.Put(ConstantTable.ytn, new PropertyValue(ConstantTable.ytn, BitConverter.GetBytes(folderNode.Id())));
    }

    /// <summary>
    /// Writes a table-context heap node whose only items are the fixed 8-byte header and the column
    /// definition, so the table starts with no rows.
    /// </summary>
    public void WriteTable(uint nodeId, TableDefinition definition)
    {
        byte[] header = new byte[] { 0xB5, 0x04, 0x04, 0x00, 0, 0, 0, 0 };

        var descriptor = new Descriptor(64u, ResponseCode.TableContext, 12);
        var offsets = new OffsetTable(0, 0);
        offsets.Offsets[0] = (uint)descriptor.Height();

        var builder = new NodeRecord.BlockBuilder(0, descriptor, offsets, new Dictionary<PropertyTag, byte[]>());

        builder.AddEntry(header);
        builder.AddEntry(definition.ToBytes());

        PstFile.AddNode(builder.Serialize(false), new NodeId(nodeId), null, null);
    }

    public void WriteContentsTable(uint nodeId)
    {
        // Each column is built from tag, byte offset in the row, byte size and index into the
        // cell-existence map. The group offsets end the 8-, 4-, 2- and 1-byte column groups. Here
        // every column is 4 bytes wide and ends at 20 + 4 = 24, so the first three offsets are 24.
        // The fourth adds ceil(6 / 8) = 1 byte of existence bits.
        TableDefinition definition = new TableDefinition(6, 32u, 0u);

        definition.GroupOffsets()[0] = 24;
        definition.GroupOffsets()[1] = 24;
        definition.GroupOffsets()[2] = 24;
        definition.GroupOffsets()[3] = 25;

        definition.Columns()[0] = new ChildNodeEntry(236978179u, 12, 4, 3);
        definition.Columns()[1] = new ChildNodeEntry(923009055u, 20, 4, 5);
        definition.Columns()[2] = new ChildNodeEntry(923074563u, 16, 4, 4);
        definition.Columns()[3] = new ChildNodeEntry(923467779u, 8, 4, 2);
        definition.Columns()[4] = new ChildNodeEntry(1743912963u, 0, 4, 0);
        definition.Columns()[5] = new ChildNodeEntry(1743978499u, 4, 4, 1);

        this.WriteTable(nodeId, definition);
    }

    public void WriteHierarchyTable(uint nodeId)
    {
        TableDefinition definition = new TableDefinition(14, 32u, 0u);

        // The 4-byte columns end at 44 + 4 = 48. The 1-byte columns at 48 and 49 end at 50. 14
        // columns need ceil(14 / 8) = 2 existence bytes, which gives 52.
        definition.GroupOffsets()[0] = 48;
        definition.GroupOffsets()[1] = 48;
        definition.GroupOffsets()[2] = 50;
        definition.GroupOffsets()[3] = 52;

        definition.Columns()[0] = new ChildNodeEntry(202702851u, 24, 4, 7);
        definition.Columns()[1] = new ChildNodeEntry(235864075u, 48, 1, 2);
        definition.Columns()[2] = new ChildNodeEntry(267976962u, 32, 4, 9);
        definition.Columns()[3] = new ChildNodeEntry(268304387u, 36, 4, 10);
        definition.Columns()[4] = new ChildNodeEntry(268370178u, 16, 4, 5);
        definition.Columns()[5] = new ChildNodeEntry(805371935u, 20, 4, 6);
        definition.Columns()[6] = new ChildNodeEntry(805437471u, 8, 4, 3);
        definition.Columns()[7] = new ChildNodeEntry(805503007u, 12, 4, 4);
        definition.Columns()[8] = new ChildNodeEntry(806027522u, 28, 4, 8);
        definition.Columns()[9] = new ChildNodeEntry(956301315u, 40, 4, 11);
        definition.Columns()[10] = new ChildNodeEntry(973013023u, 44, 4, 13);
        definition.Columns()[11] = new ChildNodeEntry(977272843u, 49, 1, 12);
        definition.Columns()[12] = new ChildNodeEntry(1743912963u, 0, 4, 0);
        definition.Columns()[13] = new ChildNodeEntry(1743978499u, 4, 4, 1);

        this.WriteTable(nodeId, definition);
    }

    public void WriteAttachmentTable(uint nodeId)
    {
        TableDefinition definition = new TableDefinition(19, 32u, 0u);

        // The 8-byte columns are placed among the others and still end inside 72. The 1-byte
        // columns at 72-74 end at 75. 19 columns need 3 existence bytes, which gives 78.
        definition.GroupOffsets()[0] = 72;
        definition.GroupOffsets()[1] = 72;
        definition.GroupOffsets()[2] = 75;
        definition.GroupOffsets()[3] = 78;

        definition.Columns()[0] = new ChildNodeEntry(1507331u, 28, 4, 7);
        definition.Columns()[1] = new ChildNodeEntry(1703967u, 20, 4, 5);
        definition.Columns()[2] = new ChildNodeEntry(3538947u, 60, 4, 16);
        definition.Columns()[3] = new ChildNodeEntry(3604511u, 36, 4, 9);
        definition.Columns()[4] = new ChildNodeEntry(4325407u, 32, 4, 8);
        definition.Columns()[5] = new ChildNodeEntry(5701643u, 72, 1, 14);
        definition.Columns()[6] = new ChildNodeEntry(5767179u, 73, 1, 15);
        definition.Columns()[7] = new ChildNodeEntry(235077663u, 56, 4, 13);
        definition.Columns()[8] = new ChildNodeEntry(235143199u, 52, 4, 12);
        definition.Columns()[9] = new ChildNodeEntry(235208735u, 12, 4, 3);
        definition.Columns()[10] = new ChildNodeEntry(235274304u, 40, 8, 10);
        definition.Columns()[11] = new ChildNodeEntry(235339779u, 24, 4, 6);
        definition.Columns()[12] = new ChildNodeEntry(235405315u, 48, 4, 11);
        definition.Columns()[13] = new ChildNodeEntry(236388355u, 16, 4, 4);
        definition.Columns()[14] = new ChildNodeEntry(237633547u, 74, 1, 17);
        definition.Columns()[15] = new ChildNodeEntry(805830720u, 64, 8, 18);
        definition.Columns()[16] = new ChildNodeEntry(1743847427u, 8, 4, 2);
        definition.Columns()[17] = new ChildNodeEntry(1743912963u, 0, 4, 0);
        definition.Columns()[18] = new ChildNodeEntry(1743978499u, 4, 4, 1);

        this.WriteTable(nodeId, definition);
    }

    public void WriteRecipientTable(uint nodeId)
    {
        TableDefinition definition = new TableDefinition(15, 32u, 0u);

        // The 4-byte columns end at 56. One 1-byte column brings the end to 57, and 15 columns
        // need 2 existence bytes, which gives 59.
        definition.GroupOffsets()[0] = 56;
        definition.GroupOffsets()[1] = 56;
        definition.GroupOffsets()[2] = 57;
        definition.GroupOffsets()[3] = 59;

        definition.Columns()[0] = new ChildNodeEntry(1703967u, 12, 4, 3);
        definition.Columns()[1] = new ChildNodeEntry(235339779u, 16, 4, 4);
        definition.Columns()[2] = new ChildNodeEntry(236388355u, 8, 4, 2);
        definition.Columns()[3] = new ChildNodeEntry(805371935u, 20, 4, 5);
        definition.Columns()[4] = new ChildNodeEntry(1743912963u, 0, 4, 0);
        definition.Columns()[5] = new ChildNodeEntry(1743978499u, 4, 4, 1);
        definition.Columns()[6] = new ChildNodeEntry(1744830495u, 44, 4, 11);
        definition.Columns()[7] = new ChildNodeEntry(1745027083u, 56, 1, 12);
        definition.Columns()[8] = new ChildNodeEntry(1745162243u, 48, 4, 13);
        definition.Columns()[9] = new ChildNodeEntry(1747910687u, 52, 4, 14);
        definition.Columns()[10] = new ChildNodeEntry(1879244803u, 24, 4, 6);
        definition.Columns()[11] = new ChildNodeEntry(1879310594u, 28, 4, 7);
        definition.Columns()[12] = new ChildNodeEntry(1879376130u, 32, 4, 8);
        definition.Columns()[13] = new ChildNodeEntry(1879441439u, 36, 4, 9);
        definition.Columns()[14] = new ChildNodeEntry(1879506947u, 40, 4, 10);

        this.WriteTable(nodeId, definition);
    }

    public void WriteMessageTable(uint nodeId)
    {
        var definition = new TableDefinition(27, 32u, 0u);

        // The 4-byte columns end at 116. The 1-byte columns at 116-117 end at 118. 27 columns need
        // 4 existence bytes, which gives 122.
        definition.GroupOffsets()[0] = 116;
        definition.GroupOffsets()[1] = 116;
        definition.GroupOffsets()[2] = 118;
        definition.GroupOffsets()[3] = 122;

        definition.Columns()[0] = new ChildNodeEntry(1507331u, 20, 4, 5);
        definition.Columns()[1] = new ChildNodeEntry(1703967u, 12, 4, 3);
        definition.Columns()[2] = new ChildNodeEntry(3538947u, 60, 4, 15);
        definition.Columns()[3] = new ChildNodeEntry(3604511u, 28, 4, 7);
        definition.Columns()[4] = new ChildNodeEntry(3735616u, 40, 8, 9);
        definition.Columns()[5] = new ChildNodeEntry(4325407u, 24, 4, 6);
        definition.Columns()[6] = new ChildNodeEntry(5701643u, 116, 1, 13);
        definition.Columns()[7] = new ChildNodeEntry(5767179u, 117, 1, 14);
        definition.Columns()[8] = new ChildNodeEntry(7340063u, 68, 4, 17);
        definition.Columns()[9] = new ChildNodeEntry(7405826u, 72, 4, 18);
        definition.Columns()[10] = new ChildNodeEntry(235077663u, 56, 4, 12);
        definition.Columns()[11] = new ChildNodeEntry(235143199u, 52, 4, 11);
        definition.Columns()[12] = new ChildNodeEntry(235274304u, 32, 8, 8);
        definition.Columns()[13] = new ChildNodeEntry(235339779u, 16, 4, 4);
        definition.Columns()[14] = new ChildNodeEntry(235405315u, 48, 4, 10);
        definition.Columns()[15] = new ChildNodeEntry(236388355u, 8, 4, 2);
        definition.Columns()[16] = new ChildNodeEntry(238027010u, 88, 4, 21);
        definition.Columns()[17] = new ChildNodeEntry(238223380u, 92, 8, 22);
        definition.Columns()[18] = new ChildNodeEntry(238289154u, 100, 4, 23);
        definition.Columns()[19] = new ChildNodeEntry(238551043u, 112, 4, 26);
        definition.Columns()[20] = new ChildNodeEntry(238813442u, 108, 4, 25);
        definition.Columns()[21] = new ChildNodeEntry(238878978u, 104, 4, 24);
        definition.Columns()[22] = new ChildNodeEntry(278331395u, 64, 4, 16);
        definition.Columns()[23] = new ChildNodeEntry(805830720u, 80, 8, 20);
        definition.Columns()[24] = new ChildNodeEntry(1707474947u, 76, 4, 19);
        definition.Columns()[25] = new ChildNodeEntry(1743912963u, 0, 4, 0);
        definition.Columns()[26] = new ChildNodeEntry(1743978499u, 4, 4, 1);

        this.WriteTable(nodeId, definition);
    }

    public void WriteFolderTable(uint nodeId)
    {
        // The fixed columns end at 292. The 1-byte columns at 292-301 end at 302. 70 columns need
        // ceil(70 / 8) = 9 existence bytes, which gives 311. When a column is added or moved, its
        // offset, its existence index and these four offsets must all be kept consistent.
        TableDefinition definition = new TableDefinition(70, 32u, 0u);

        definition.GroupOffsets()[0] = 292;
        definition.GroupOffsets()[1] = 292;
        definition.GroupOffsets()[2] = 302;
        definition.GroupOffsets()[3] = 311;

        definition.Columns()[0] = new ChildNodeEntry(1507331u, 20, 4, 5);
        definition.Columns()[1] = new ChildNodeEntry(1703967u, 12, 4, 3);
        definition.Columns()[2] = new ChildNodeEntry(3145792u, 272, 8, 64);
        definition.Columns()[3] = new ChildNodeEntry(3538947u, 60, 4, 15);
        definition.Columns()[4] = new ChildNodeEntry(3604511u, 28, 4, 7);
        definition.Columns()[5] = new ChildNodeEntry(3735616u, 40, 8, 9);
        definition.Columns()[6] = new ChildNodeEntry(4325407u, 24, 4, 6);
        definition.Columns()[7] = new ChildNodeEntry(5701643u, 292, 1, 13);
        definition.Columns()[8] = new ChildNodeEntry(5767179u, 293, 1, 14);
        definition.Columns()[9] = new ChildNodeEntry(6488075u, 299, 1, 63);
        definition.Columns()[10] = new ChildNodeEntry(7340063u, 68, 4, 17);
        definition.Columns()[11] = new ChildNodeEntry(7405826u, 72, 4, 18);
        definition.Columns()[12] = new ChildNodeEntry(235077663u, 56, 4, 12);
        definition.Columns()[13] = new ChildNodeEntry(235143199u, 52, 4, 11);
        definition.Columns()[14] = new ChildNodeEntry(235274304u, 32, 8, 8);
        definition.Columns()[15] = new ChildNodeEntry(235339779u, 16, 4, 4);
        definition.Columns()[16] = new ChildNodeEntry(235405315u, 48, 4, 10);
        definition.Columns()[17] = new ChildNodeEntry(236388355u, 8, 4, 2);
        definition.Columns()[18] = new ChildNodeEntry(237699075u, 244, 4, 55);
        definition.Columns()[19] = new ChildNodeEntry(238027010u, 88, 4, 21);
        definition.Columns()[20] = new ChildNodeEntry(238223380u, 92, 8, 22);
        definition.Columns()[21] = new ChildNodeEntry(238289154u, 100, 4, 23);
        definition.Columns()[22] = new ChildNodeEntry(238551043u, 112, 4, 26);
        definition.Columns()[23] = new ChildNodeEntry(238813442u, 108, 4, 25);
        definition.Columns()[24] = new ChildNodeEntry(238878978u, 104, 4, 24);
        definition.Columns()[25] = new ChildNodeEntry(245497859u, 256, 4, 58);
        definition.Columns()[26] = new ChildNodeEntry(271908895u, 204, 4, 47);
        definition.Columns()[27] = new ChildNodeEntry(276824067u, 128, 4, 30);
        definition.Columns()[28] = new ChildNodeEntry(277872643u, 240, 4, 54);
        definition.Columns()[29] = new ChildNodeEntry(278200323u, 236, 4, 53);
        definition.Columns()[30] = new ChildNodeEntry(278331395u, 64, 4, 16);
        definition.Columns()[31] = new ChildNodeEntry(805765184u, 148, 8, 35);
        definition.Columns()[32] = new ChildNodeEntry(805830720u, 80, 8, 20);
        definition.Columns()[33] = new ChildNodeEntry(806027522u, 200, 4, 46);
        definition.Columns()[34] = new ChildNodeEntry(906100739u, 116, 4, 27);
        definition.Columns()[35] = new ChildNodeEntry(1707474947u, 76, 4, 19);
        definition.Columns()[36] = new ChildNodeEntry(1743912963u, 0, 4, 0);
        definition.Columns()[37] = new ChildNodeEntry(1743978499u, 4, 4, 1);
        definition.Columns()[38] = new ChildNodeEntry(1845559299u, 252, 4, 57);
        definition.Columns()[39] = new ChildNodeEntry(2147680267u, 294, 1, 28);
        definition.Columns()[40] = new ChildNodeEntry(2147811586u, 160, 4, 38);
        definition.Columns()[41] = new ChildNodeEntry(2147876928u, 192, 8, 45);
        definition.Columns()[42] = new ChildNodeEntry(2147942464u, 120, 8, 29);
        definition.Columns()[43] = new ChildNodeEntry(2148008000u, 168, 8, 41);
        definition.Columns()[44] = new ChildNodeEntry(2148073536u, 176, 8, 42);
        definition.Columns()[45] = new ChildNodeEntry(2148139266u, 140, 4, 33);
        definition.Columns()[46] = new ChildNodeEntry(2148532227u, 132, 4, 31);
        definition.Columns()[47] = new ChildNodeEntry(2148597763u, 136, 4, 32);
        definition.Columns()[48] = new ChildNodeEntry(2148794379u, 300, 1, 67);
        definition.Columns()[49] = new ChildNodeEntry(2148859915u, 301, 1, 68);
        definition.Columns()[50] = new ChildNodeEntry(2148925451u, 295, 1, 37);
        definition.Columns()[51] = new ChildNodeEntry(2148991234u, 208, 4, 48);
        definition.Columns()[52] = new ChildNodeEntry(2149056576u, 212, 8, 49);
        definition.Columns()[53] = new ChildNodeEntry(2149187648u, 228, 8, 51);
        definition.Columns()[54] = new ChildNodeEntry(2149253131u, 297, 1, 52);
        definition.Columns()[55] = new ChildNodeEntry(2149449731u, 280, 4, 65);
        definition.Columns()[56] = new ChildNodeEntry(2149842947u, 264, 4, 61);
        definition.Columns()[57] = new ChildNodeEntry(2158362627u, 164, 4, 40);
        definition.Columns()[58] = new ChildNodeEntry(2158694431u, 248, 4, 56);
        definition.Columns()[59] = new ChildNodeEntry(2158821440u, 220, 8, 50);
        definition.Columns()[60] = new ChildNodeEntry(2158952479u, 144, 4, 34);
        definition.Columns()[61] = new ChildNodeEntry(2159017987u, 156, 4, 36);
        definition.Columns()[62] = new ChildNodeEntry(2159083531u, 296, 1, 39);
        definition.Columns()[63] = new ChildNodeEntry(2159149314u, 184, 4, 43);
        definition.Columns()[64] = new ChildNodeEntry(2159214623u, 188, 4, 44);
        definition.Columns()[65] = new ChildNodeEntry(2159280139u, 298, 1, 59);
        definition.Columns()[66] = new ChildNodeEntry(2159345667u, 260, 4, 60);
        definition.Columns()[67] = new ChildNodeEntry(2159411203u, 268, 4, 62);
        definition.Columns()[68] = new ChildNodeEntry(2159476739u, 284, 4, 66);
        definition.Columns()[69] = new ChildNodeEntry(2159542303u, 288, 4, 69);

        this.WriteTable(nodeId, definition);
    }

    public void WriteSearchTable(uint nodeId)
    {
        TableDefinition definition = new TableDefinition(13, 32u, 0u);

        // The 4-byte columns end at 52. The one 1-byte column ends at 53, and 13 columns need 2
        // existence bytes, which gives 55.
        definition.GroupOffsets()[0] = 52;
        definition.GroupOffsets()[1] = 52;
        definition.GroupOffsets()[2] = 53;
        definition.GroupOffsets()[3] = 55;

        definition.Columns()[0] = new ChildNodeEntry(238027010u, 20, 4, 6);
        definition.Columns()[1] = new ChildNodeEntry(238223380u, 24, 8, 7);
        definition.Columns()[2] = new ChildNodeEntry(238289154u, 32, 4, 8);
        definition.Columns()[3] = new ChildNodeEntry(238551043u, 36, 4, 9);
        definition.Columns()[4] = new ChildNodeEntry(805371935u, 8, 4, 2);
        definition.Columns()[5] = new ChildNodeEntry(906100739u, 12, 4, 3);
        definition.Columns()[6] = new ChildNodeEntry(906166275u, 16, 4, 4);
        definition.Columns()[7] = new ChildNodeEntry(906625035u, 52, 1, 5);
        definition.Columns()[8] = new ChildNodeEntry(907214879u, 40, 4, 10);
        definition.Columns()[9] = new ChildNodeEntry(1714749443u, 44, 4, 11);
        definition.Columns()[10] = new ChildNodeEntry(1714814979u, 48, 4, 12);
        definition.Columns()[11] = new ChildNodeEntry(1743912963u, 0, 4, 0);
        definition.Columns()[12] = new ChildNodeEntry(1743978499u, 4, 4, 1);

        this.WriteTable(nodeId, definition);
    }

    /// <summary>
    /// Writes a small table node with fixed id 1579. With a folder it holds four rows and three
    /// trailing Unicode strings. Without one it holds a single row.
    /// </summary>
    public void WriteMessageProps(NodeId folderId, bool persist)
    {
        NodeId nodeId = new NodeId(1579u);
        uint classValue = 290u;

        TableDefinition definition = new TableDefinition(4, 32u, 128u);

        definition.GroupOffsets()[0] = 16;
        definition.GroupOffsets()[1] = 16;
        definition.GroupOffsets()[2] = 16;
        definition.GroupOffsets()[3] = 17;

        definition.Columns()[0] = new ChildNodeEntry(1703967u, 12, 4, 3);
        definition.Columns()[1] = new ChildNodeEntry(1711603715u, 8, 4, 2);
        definition.Columns()[2] = new ChildNodeEntry(1743912963u, 0, 4, 0);
        definition.Columns()[3] = new ChildNodeEntry(1743978499u, 4, 4, 1);

        ChunkHeader chunkHeader = new ChunkHeader(96u, 0, 4, 4);

        // Row ids start at 1, and each maps to the row's zero-based index.
        int rowCount = folderId != null ? 4 : 1;
        Dictionary<decimal, object> rows = new Dictionary<decimal, object>();

        for (int i = 0; i < rowCount; i++)
        {
            rows.Add(i + 1, BitConverter.GetBytes(i));
        }

        RecordStore.PageEntry page = new RecordStore.PageEntry(8, rows);
        int offset = 0;
        int size = 4;
        byte[] records;

        // Each row is 17 bytes: four 32-bit values followed by one 0xF0 byte. Four rows give 4 *
        // 17 = 68 bytes. Rows 1-3 carry the folder id, and row 4 carries classValue.
        if (folderId != null)
        {
            records = new byte[68];
            Buffer.BlockCopy(BitConverter.GetBytes(1), 0, records, offset, size);
            Buffer.BlockCopy(BitConverter.GetBytes(2), 0, records, offset += size, size);
            Buffer.BlockCopy(BitConverter.GetBytes(folderId.Id()), 0, records, offset += size, size);
            Buffer.BlockCopy(BitConverter.GetBytes(0), 0, records, offset += size, size);
            records[offset += size] = 0xF0;
            offset++;

            Buffer.BlockCopy(BitConverter.GetBytes(2), 0, records, offset, size);
            Buffer.BlockCopy(BitConverter.GetBytes(2), 0, records, offset += size, size);
            Buffer.BlockCopy(BitConverter.GetBytes(folderId.Id()), 0, records, offset += size, size);
            Buffer.BlockCopy(BitConverter.GetBytes(160), 0, records, offset += size, size);
            records[offset += size] = 0xF0;
            offset++;

            Buffer.BlockCopy(BitConverter.GetBytes(3), 0, records, offset, size);
            Buffer.BlockCopy(BitConverter.GetBytes(2), 0, records, offset += size, size);
            Buffer.BlockCopy(BitConverter.GetBytes(folderId.Id()), 0, records, offset += size, size);
            Buffer.BlockCopy(BitConverter.GetBytes(192), 0, records, offset += size, size);
            records[offset += size] = 0xF0;
            offset++;

            Buffer.BlockCopy(BitConverter.GetBytes(4), 0, records, offset, size);
            Buffer.BlockCopy(BitConverter.GetBytes(2), 0, records, offset += size, size);
            Buffer.BlockCopy(BitConverter.GetBytes(classValue), 0, records, offset += size, size);
            Buffer.BlockCopy(BitConverter.GetBytes(224), 0, records, offset += size, size);
            records[offset + size] = 0xF0;
        }
        else
        {
            records = new byte[17];
            Buffer.BlockCopy(BitConverter.GetBytes(1), 0, records, offset, size);
            Buffer.BlockCopy(BitConverter.GetBytes(2), 0, records, offset += size, size);
            Buffer.BlockCopy(BitConverter.GetBytes(classValue), 0, records, offset += size, size);
            Buffer.BlockCopy(BitConverter.GetBytes(0), 0, records, offset += size, size);
            records[offset + size] = 0xF0;
        }

        var descriptor = new Descriptor(64u, ResponseCode.TableContext, 12);
        var offsets = new OffsetTable(0, 0);

        offsets.Offsets[0] = (uint)descriptor.Height();

        var builder = new NodeRecord.BlockBuilder(0, descriptor, offsets, new Dictionary<PropertyTag, byte[]>());

        builder.AddEntry(chunkHeader.ToBytes());
        builder.AddEntry(definition.ToBytes());
        builder.AddEntry(page.Serialize(4, 0));
        builder.AddEntry(records);

        // The strings are added only with the four-row layout, after the rows, so their heap items
        // follow the row data.
        if (folderId != null)
        {
            builder.AddEntry(Encoding.Unicode.GetBytes("IPM"));
            builder.AddEntry(Encoding.Unicode.GetBytes("Report.IPM"));
            builder.AddEntry(Encoding.Unicode.GetBytes("IPC"));
        }

        // When persisting, the block is written first and its locator recorded, and only then is
        // the index entry pointing at that block written.
        if (persist)
        {
            byte[] data = builder.Serialize(false);
            BlockHandle handle = PstFile.WriteBlock(data, true);

            PstFile.PersistItem(new BlockLocator(handle, (ushort)data.Length, 2));

            IndexEntry entry = new IndexEntry(nodeId, handle.Id(), 0ul, new NodeId(0u), Options);
            PstFile.PersistEntry(entry);
        }
        else
        {
            PstFile.AddNode(builder.Serialize(false), nodeId, null, null);
        }
    }

    /// <summary>
    /// The subnode block is saved only when the writer's journal has entries. Otherwise the entry's
    /// subnode reference is 0.
    /// </summary>
    public void WriteFolderRecord(LongKeyDictionary properties, uint nodeId)
    {
        var writer = new TableWriter(properties, this);
        BlockHandle handle;
        AddressPair journalKey = null;

        if (writer.Journal() != null && writer.Journal().GetEntries() != null && writer.Journal().GetEntries().Count > 0)
        {
            handle = this.PstFile.SaveNode(writer.Journal());

            journalKey = handle.Id();
        }

        handle = writer.OpenStream();

        var id = new NodeId(nodeId);
        var streamKey = handle.Id();
        IndexEntry entry = new IndexEntry(id, streamKey, journalKey == null ? 0ul : journalKey.Value, new NodeId(0u), this.Options);

        this.PstFile.PersistEntryNode(entry);
    }

    public void WriteFolderRecordWithParent(LongKeyDictionary properties, uint nodeId, uint parentId)
    {
        TableWriter writer = new TableWriter(properties, this);
        BlockHandle handle = writer.OpenStream();
        IndexEntry entry = new IndexEntry(new NodeId(nodeId), handle.Id(), 0ul, new NodeId(parentId), this.Options);

        this.PstFile.PersistEntryNode(entry);
    }

    /// <summary>
    /// The counter is incremented before the current id is read, so each call uses a new id for
    /// that node kind.
    /// </summary>
    public void WriteFolderRecordKind(LongKeyDictionary properties, ErrorCode2 kind, uint parentId)
    {
        this.PstFile.IncrementCounter(kind);

        var nodeId = this.PstFile.CurrentRecordId(kind);

        this.WriteFolderRecordWithParent(properties, nodeId.Id(), parentId);
    }

    /// <summary>
    /// Works on a copy so the caller's message is not changed. The returned dictionary carries the
    /// new node id.
    /// </summary>
    public LongKeyDictionary CreateMessage(OutlookMessage2 message, OutlookFolder folder)
    {
        OutlookMessage2 copy;

        if (message.HasUnicodeFlag())
        {
            copy = (OutlookMessage2)message.Clone();
        }
        else
        {
            copy = message.CloneDeep();
        }

        PropertyWriter exporter = new PropertyWriter(this);
        exporter.ExportProperties(copy);
        // The export marker is removed before writing, so it is never stored with the message.
        copy.GetEntries().Remove(ConstantTable.ExportedTag);

        // The wrapped binary value gets the 4-byte prefix 01 00 01 00 in front of its existing
        // data, which makes it 4 bytes longer.
#if RENVONEX_UNKNOWN_TAGS
        // ConstantTable.WrappedBinaryTag: no copy gives its tag number (the twins disagree: RecordKeyTag /
        // MessageStatus); left out of the build until the property is known.
        if (copy.GetEntries().ContainsKey(ConstantTable.WrappedBinaryTag))
        {
            byte[] prefix = new byte[4];
            prefix[0] = 1;
            prefix[2] = 1;

            copy.GetEntries().GetEntry(ConstantTable.WrappedBinaryTag).CopyDataFrom(ByteUtil.Concat(prefix, copy.GetEntries().GetEntry(ConstantTable.WrappedBinaryTag).Data()));
        }
#endif

        // When no size is present, it is the sum of all non-null value lengths, for example 40 +
        // 12 + 300 = 352. Null values count as 0.
        if (!copy.GetEntries().ContainsKey(ConstantTable.PidTagMessageSize))
        {
            int messageSize = 0;

            foreach (PropertyValue value in copy.GetEntries().GetValues())
            {
                if (value.Data() != null)
                {
                    messageSize += value.Data().Length;
                }
            }

            copy.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PidTagMessageSize, messageSize));
        }

        var writer = new TableWriter(copy.GetEntries(), this);
        // Subnode order: the recipient table first, then each attachment, then the attachment
        // table. The attachment table is written only when there is at least one attachment.
        StreamLayout recipients = this.WriteRecipients(copy.Recipients);
        writer.Journal().AddEntry(recipients);

        foreach (IOutlookAttachment attachment in copy.Attachments)
        {
            StreamLayout layout = this.WriteAttachment((OutlookAttachment)attachment);
            writer.Journal().AddEntry(layout);
        }

        if (copy.Attachments.Count != 0)
        {
            StreamLayout attachments = this.WriteAttachments(copy.Attachments);
            writer.Journal().AddEntry(attachments);
        }

        BlockHandle journal = this.PstFile.SaveNode(writer.Journal());
        BlockHandle stream = writer.OpenStream();
        // A null journal handle is stored as subnode key 0.
        ulong journalKey = journal != null ? journal.Id().Value : 0ul;

        var messageNode = this.PstFile.AddLink(stream, ErrorCode2.NormalMessage, folder.Nid, journalKey);

        copy.SaveEntry(new PropertyValue(ConstantTable.ytn, BitConverter.GetBytes(messageNode.Id())));

        return copy.GetEntries();
    }

    /// <summary>
    /// Builds the message as an embedded subnode. Named properties, ids 0x8000 through 0xFFFE, are
    /// dropped first.
    /// </summary>
    public StreamLayout CollectAttachments(OutlookMessage2 message)
    {
        OutlookMessage2 copy;

        if (message.HasUnicodeFlag())
        {
            copy = (OutlookMessage2)message.Clone();
        }
        else
        {
            copy = message.CloneDeep();
        }

        List<PropertyValue> namedProperties = new List<PropertyValue>();

        foreach (PropertyValue value in copy.GetEntries().GetValues())
        {
            if (value.PropertyId() >= 0x8000 && value.PropertyId() <= 0xFFFE)
            {
                namedProperties.Add(value);
            }
        }

        // Removal happens in a second pass so the dictionary is not changed while it is being
        // enumerated.
        foreach (PropertyValue value in namedProperties)
        {
            copy.GetEntries().Remove(value.Tag());
        }

#if RENVONEX_UNKNOWN_TAGS
        // ConstantTable.WrappedBinaryTag: no copy gives its tag number (the twins disagree: RecordKeyTag /
        // MessageStatus); left out of the build until the property is known.
        if (copy.GetEntries().ContainsKey(ConstantTable.WrappedBinaryTag))
        {
            byte[] prefix = new byte[4];
            prefix[0] = 1;
            prefix[2] = 1;

            copy.GetEntries().GetEntry(ConstantTable.WrappedBinaryTag).CopyDataFrom(ByteUtil.Concat(prefix, copy.GetEntries().GetEntry(ConstantTable.WrappedBinaryTag).Data()));
        }
#endif

        var writer = new TableWriter(copy.GetEntries(), this);
        StreamLayout recipients = this.WriteRecipients(copy.Recipients);
        writer.Journal().AddEntry(recipients);

        foreach (IOutlookAttachment attachment in copy.Attachments)
        {
            StreamLayout layout = this.WriteAttachment((OutlookAttachment)attachment);
            writer.Journal().AddEntry(layout);
        }

        if (copy.Attachments.Count != 0)
        {
            StreamLayout attachments = this.WriteAttachments(copy.Attachments);
            writer.Journal().AddEntry(attachments);
        }

        BlockHandle journal = PstFile.SaveNode(writer.Journal());

        return PstFile.CreateReferenceAt(writer.OpenStream(), journal.Id(), ErrorCode2.NormalMessage);
    }

    /// <summary>
    /// The attachment size is set only when missing. It comes from the binary data when that
    /// property exists, otherwise from the embedded message data. When neither has data, no size is
    /// written.
    /// </summary>
    public StreamLayout WriteAttachment(OutlookAttachment attachment)
    {
        if (!attachment.GetEntries().ContainsKey(ConstantTable.PidTagAttachSize))
        {
            if (attachment.GetEntries().ContainsKey(ConstantTable.PidTagAttachDataBinary))
            {
                if (attachment.GetData() != null)
                {
                    attachment.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PidTagAttachSize, attachment.GetData().Length));
                }
            }
            else if (attachment.GetEmbeddedMessage() != null && attachment.GetEmbeddedMessage().Data() != null)
            {
                attachment.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PidTagAttachSize, attachment.GetEmbeddedMessage().Data().Length));
            }
        }

        var writer = new TableWriter(attachment.GetEntries(), this);
        // An empty handle is kept when there are no subnodes, so the reference gets its default
        // id.
        var journal = new BlockHandle();

        if (writer.Journal().GetEntries().Count != 0)
        {
            journal = dataStore.SaveNode(writer.Journal());
        }

        var layout = PstFile.CreateReferenceAt(writer.OpenStream(), journal.Id(), ErrorCode2.Attachment);

        // The attachment's own dictionary receives the new subnode id.
        attachment.SaveEntry(new PropertyValue(ConstantTable.ytn, BitConverter.GetBytes(layout.Header.Id())));

        return layout;
    }

    public StreamLayout WriteRecipients(OutlookRecipientCollection recipients)
    {
        // The recipient table is built on the fixed template node 1682.
        var writer = this.CreatePropertyBuilder(new NodeId(1682u));

        return TnefWriter.EncodeRecipients(writer, recipients);
    }

    /// <summary>
    /// Builds rows from the template node nodeId and indexes them under targetId with no parent.
    /// </summary>
    public void WriteChildren(uint nodeId, uint targetId, IList<LongKeyDictionary> rows)
    {
        var writer = this.CreatePropertyBuilder(new NodeId(nodeId));

        BlockHandle handle = TnefWriter.BuildRecipients(writer, rows);

        var entry = new IndexEntry(new NodeId(targetId), handle.Id(), 0ul, new NodeId(0u), default(VisibilityLevel));

        this.PstFile.PersistEntryNode(entry);
    }

    public void WriteChildrenKind(uint nodeId, ErrorCode2 kind, IList<LongKeyDictionary> rows)
    {
        this.PstFile.IncrementCounter(kind);

        var targetId = this.PstFile.CurrentRecordId(kind);

        this.WriteChildren(nodeId, targetId.Id(), rows);
    }

    public StreamLayout WriteAttachments(OutlookAttachmentCollection attachments)
    {
        // The attachment table is built on the fixed template node 1649.
        var writer = this.CreatePropertyBuilder(new NodeId(1649u));

        return TnefWriter.EncodeAttachments(writer, attachments);
    }

    public void SetProperties(LongKeyDictionary properties, NodeId nodeId)
    {
        // A null or empty dictionary is rejected before anything is written.
        if (properties == null || properties.Count == 0)
        {
            throw new ArgumentNullException("newProperties", " The messageImpl store properties can not be null.");
        }

        var writer = new TableWriter(properties, this);
        var stream = writer.OpenStream();

        // Only the data reference of the existing entry is replaced. Its subnodes stay as they
        // are.
        this.PstFile.ReplaceItemRef(nodeId, stream.Id());
    }

    public void UpdateProperties(LongKeyDictionary properties, NodeId nodeId)
    {
        if (properties == null || properties.Count == 0)
        {
            throw new ArgumentNullException("newProperties", " The messageImpl store properties can not be null.");
        }

        var writer = new TableWriter(properties, this);
        var stream = writer.OpenStream();
        AddressPair journalKey = null;

        if (writer.Journal() != null && writer.Journal().GetEntries() != null && writer.Journal().GetEntries().Count > 0)
        {
            var journal = this.PstFile.SaveNode(writer.Journal());
            journalKey = journal.Id();
        }

        // A null journal key is passed when the writer produced no subnodes.
        this.PstFile.ReplaceEntryRefs(nodeId, stream.Id(), journalKey);
    }

    /// <summary>
    /// Deletes the folder node and the hierarchy, contents and associated tables that share its
    /// index.
    /// </summary>
    public void RegisterFolder(NodeId nodeId)
    {
        this.PstFile.DeleteEntry(nodeId);
        this.PstFile.DeleteEntry(new NodeId(ErrorCode2.HierarchyTable, nodeId.Index));
        this.PstFile.DeleteEntry(new NodeId(ErrorCode2.ContentsTable, nodeId.Index));
        this.PstFile.DeleteEntry(new NodeId(ErrorCode2.AssocContentsTable, nodeId.Index));
    }

    public void RemoveEntry(NodeId nodeId)
    {
        this.PstFile.RemoveEntry(nodeId);
    }

    public void AddMessageRef(LongKeyDictionary properties, NodeId folderId)
    {
        var writer = this.CreatePropertyBuilder(new NodeId(ErrorCode2.ContentsTable, folderId.Index));

        writer.WriteMessage(properties);
    }

    /// <summary>
    /// Rows are counted before the child is added. The subfolder flag is cleared only when the
    /// parent's hierarchy table held exactly one row beforehand.
    /// </summary>
    public void CopyRecords(NodeId childId, uint parentId)
    {
        var parent = new NodeId(parentId);
        var writer = this.CreatePropertyBuilder(new NodeId(ErrorCode2.HierarchyTable, parent.Index));
        int count = 0;

        foreach (UIntPair record in writer.EnumerateRecords())
        {
            count++;
        }

        writer.UpdateAttribute(childId.Id());

        count--;

        var folderTree = this.OpenFolderTree(parent.Id());
        var properties = new LongKeyDictionary();

        foreach (PropertyValue value in folderTree.Entries())
        {
            properties.Put(value.Tag(), value);
        }

        if (count == 0)
        {
            this.SetSubfolderFlag(parent, properties, 0);
        }
    }

    public void AppendRecord(NodeId childId, uint parentId)
    {
        var parent = new NodeId(parentId);
        var writer = this.CreatePropertyBuilder(new NodeId(ErrorCode2.ContentsTable, parent.Index));

        writer.UpdateAttribute(childId.Id());
    }

    public void WriteRecordPairs(IList<TnefWriter.TnefAttribute> attributes, NodeId nodeId)
    {
        // The row lives in the hierarchy table of the node's parent, so the parent is read from
        // the index entry.
        var parent = this.PstFile.GetEntry(nodeId).ParentId;
        var writer = this.CreatePropertyBuilder(new NodeId(ErrorCode2.HierarchyTable, parent.Index));

        writer.WriteAttributeValues(nodeId.Id(), attributes);
    }

    /// <summary>
    /// The total changes by one in either direction. The unread count changes, and is written, only
    /// when unread is true. The node is updated first, then the row in the parent's hierarchy
    /// table. A count can reach -1 if removal is reported for an empty folder.
    /// </summary>
    internal void SyncFolderCounts(OutlookFolder folder, bool unread, bool removed)
    {
        int count = folder.Properties.GetEntry(ConstantTable.PidTagContentCount).ReadInt32();

        if (removed)
        {
            count--;
        }
        else
        {
            count++;
        }

        folder.Properties.GetEntry(ConstantTable.PidTagContentCount).SetDataFromInt64(count);

        int unreadCount = folder.Properties.GetEntry(ConstantTable.PidTagContentUnreadCount).ReadInt32();

        if (unread)
        {
            if (removed)
            {
                unreadCount--;
            }
            else
            {
                unreadCount++;
            }

            folder.Properties.GetEntry(ConstantTable.PidTagContentUnreadCount).SetDataFromInt64(unreadCount);
        }

        this.SetProperties(folder.Properties, folder.Nid);

        var attributes = new List<TnefWriter.TnefAttribute>();

        if (unread)
        {
            attributes.Add(new TnefWriter.TnefAttribute(ConstantTable.PidTagContentUnreadCount, BitConverter.GetBytes(unreadCount)));
        }

        attributes.Add(new TnefWriter.TnefAttribute(ConstantTable.PidTagContentCount, BitConverter.GetBytes(count)));

        this.WriteRecordPairs(attributes, folder.Nid);
    }

    /// <summary>
    /// The flag is written both to the node's own properties and to its row in the parent hierarchy
    /// table, as a single byte.
    /// </summary>
    private void SetSubfolderFlag(NodeId nodeId, LongKeyDictionary properties, byte value)
    {
        properties.GetEntry(ConstantTable.PidTagSubfolders).SetDataFromInt64(value);
        this.SetProperties(properties, nodeId);

        IList<TnefWriter.TnefAttribute> attributes = new List<TnefWriter.TnefAttribute>();

        attributes.Add(new TnefWriter.TnefAttribute(ConstantTable.PidTagSubfolders, new byte[1] { value }));
        this.WriteRecordPairs(attributes, nodeId);
    }

    private PropertyItem2 ReadPropertyItem(RecordStore store, ushort propertyType, uint propertyValue, long tag, StreamLayout layout)
    {
        var flags = SearchFlags.Flag2 | SearchFlags.Flag4; // readable + writable (6)

        byte[] data = this.ReadPropertyBytes(store, propertyType, propertyValue, layout);

        if (data == null) return null;

        switch (propertyType)
        {
            case 2: return new PropertyItem2(tag, flags, BitConverter.ToInt16(data, 0));
            case 3: return new PropertyItem2(tag, flags, BitConverter.ToInt32(data, 0));
            case 11: return new PropertyItem2(tag, flags, data[0] != 0);
            case 20: return new PropertyItem2(tag, flags, BitConverter.ToInt64(data, 0));
            case 30:
                // The two string types of this tag carry a prefix that DecodeString strips before
                // decoding.
                if (tag == 0x0037001EL)
                {
                    return new PropertyItem2(tag, flags, DecodeString(data, false));
                }
                return new PropertyItem2(tag, flags, Encoding.Default.GetString(data));
            case 31:
                if (tag == 0x0037001FL)
                {
                    return new PropertyItem2(tag, flags, DecodeString(data, true));
                }
                return new PropertyItem2(tag, flags, Encoding.Unicode.GetString(data));
            // FILETIME values are converted to local time.
            case 64: return new PropertyItem2(tag, flags, DateTime.FromFileTime(BitConverter.ToInt64(data, 0)));
            default:
                return new PropertyItem2(tag, flags, data);
        }
    }

    private byte[] ReadPropertyBytes(RecordStore store, ushort propertyType, uint propertyValue, StreamLayout layout)
    {
        ProcessPriority mode;

        // Types up to 4 bytes, listed here, sit in the 32-bit value itself. 8-byte types must be
        // in the heap, otherwise no bytes are returned. All other types are either in the heap or
        // in a subnode.
        switch (propertyType)
        {
            case 2:
            case 3:
            case 4:
            case 10:
            case 11:
                mode = ProcessPriority.Inline;
                break;

            case 5:
            case 6:
            case 7:
            case 20:
            case 64:
            case 72:
                mode = new NodeId(propertyValue).NodeType() == ErrorCode2.HeapNode ? ProcessPriority.HeapValue : ProcessPriority.Unsupported;
                break;

            default:
                mode = new NodeId(propertyValue).NodeType() == ErrorCode2.HeapNode ? ProcessPriority.HeapData : ProcessPriority.Subnode;
                break;
        }

        switch (mode)
        {
            case ProcessPriority.Inline:
                // The value is widened to 8 bytes, little-endian on the platforms .NET Framework
                // runs on, so 2- and 4-byte reads from offset 0 get the original value.
                return BitConverter.GetBytes((long)propertyValue);

            case ProcessPriority.HeapValue:
            case ProcessPriority.HeapData:
                return store.GetDataFile().ReadEntry(new PropertyTag(propertyValue));

            case ProcessPriority.Subnode:
                NodeId subnodeId = new KeyResult(propertyValue).ToNodeId();
                IndexEntry entry = this.dataStore.GetEntry(store.GetDataFile().NodeId);
                // Subnodes of an embedded node are found through its layout's second region.
                // Otherwise the node's own index entry is used.
                AddressPair key = layout != null ? layout.SecondRegion : entry.SubnodeBlock;

                return this.ReadSubnodeData(key, subnodeId);
        }

        return null;
    }

    /// <summary>
    /// Strips the prefix for the store's visibility level before decoding.
    /// </summary>
    private string DecodeString(byte[] data, bool unicode)
    {
        byte[] text = ByteUtil.TrimPrefix(data, this.Options);

        if (unicode == false)
        {
            return Encoding.ASCII.GetString(text);
        }

        return Encoding.Unicode.GetString(text);
    }

    /// <summary>
    /// Looks up the subnode by id in the tree and returns its data. Multi-block data is joined in
    /// order. Null when the id is missing or the block kind is not handled.
    /// </summary>
    private byte[] ReadSubnodeData(AddressPair key, NodeId nodeId)
    {
        var record = this.GetFolderByKey(key);

        if (record.Header == BorderStyle.SubnodeLeaf)
        {
            foreach (StreamLayout layout in ((RecordTable)record).GetEntries())
            {
                if (layout.Header.Id() == nodeId.Id())
                {
                    var storage = this.GetFolderByKey(layout.FirstRegion);
                    var kind = storage.Header;

                    switch (kind)
                    {
                        case BorderStyle.Data: return ((DataBlock)storage).Data;
                        case BorderStyle.BlockList:
                        case BorderStyle.BlockTree: return this.ReadStorageData(storage);
                    }
                }
            }
        }
        else if (record.Header == BorderStyle.SubnodeIndex)
        {
            byte[] data = null;

            foreach (SectionEntry entry in ((ArchiveIndex)record).Entries)
            {
                if ((data = this.ReadSubnodeData(entry.Reference, nodeId)) != null)
                {
                    return data;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Joins the children in list order. Tree pages recurse, so nested lists flatten in depth-first
    /// order.
    /// </summary>
    private byte[] ReadStorageData(IStorageRecord record)
    {
        byte[] chunk = null;
        byte[] result = null;

        switch (record.Header)
        {
            case BorderStyle.BlockList:
                BlockBuilder blockList = (BlockBuilder)record;

                foreach (AddressPair key in blockList.Blocks())
                {
                    BlockLocator locator = this.dataStore.GetItem(key);
                    IStorageRecord child = this.dataStore.LoadPageNode(locator);

                    if (child.Header == BorderStyle.Data)
                    {
                        chunk = ((DataBlock)child).Data;
                    }

                    if (result != null)
                    {
                        result = ByteUtil.Concat(result, chunk);
                    }
                    else
                    {
                        result = chunk;
                    }
                }
                return result;

            case BorderStyle.BlockTree:
                BlockPage blockPage = (BlockPage)record;

                foreach (AddressPair key in blockPage.Blocks())
                {
                    IStorageRecord child = this.GetFolderByKey(key);

                    chunk = this.ReadStorageData(child);

                    if (result != null)
                    {
                        result = ByteUtil.Concat(result, chunk);
                    }
                    else
                    {
                        result = chunk;
                    }
                }
                return result;
        }

        return null;
    }

    /// <summary>
    /// Releases the store and skips finalization. A second call finds the store already null and
    /// does nothing.
    /// </summary>
    public void Dispose()
    {
        this.ReleaseResources(true);

        GC.SuppressFinalize(this);
    }

    protected void ReleaseResources(bool disposing)
    {
        if (disposing && this.dataStore != null)
        {
            this.dataStore.Dispose();
        }

        // Cleared even when not disposing, so the writer no longer holds the store.
        this.dataStore = null;
    }
}
