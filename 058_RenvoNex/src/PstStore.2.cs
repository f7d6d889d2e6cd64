/*
 * Reads and writes a paged message store through one PageFile that wraps the caller's stream and
 * that every member reaches through pageFile or InnerStore. Readers turn a node id or block
 * reference into a Chunk and walk subnode trees depth first: leaf tables are scanned for a
 * matching id or kind, and intermediate tables are searched section by section until one returns a
 * non-null result. Property B-tree entries are resolved to inline, heap or subnode data and
 * converted into ContentLine2 values. Writers build property nodes with PackWriter, attach
 * recipient, attachment and table subnodes, and register node records with the page file. Folder
 * changes are mirrored into the parent's hierarchy table rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using RenvoNex.Outlook;

internal class PstStore : IDisposable
{
    /// <summary>
    /// The page file that owns the stream; every read and write below goes through it, and
    /// ReleaseResources disposes it and sets it to null.
    /// </summary>
    PageFile pageFile;

    /// <summary>
    /// Wraps the stream in a PageFile using that class's default settings.
    /// </summary>
    public PstStore(Stream source)
    {
        this.pageFile = new PageFile(source);
    }

    /// <summary>
    /// Same as the other constructor, but hands the requested encryption mode to the PageFile.
    /// </summary>
    public PstStore(Stream source, EncryptionMode encryption)
    {
        this.pageFile = new PageFile(source, encryption);
    }

    internal PageFile InnerStore
    {
        get { return this.pageFile; }
    }

    /// <summary>
    /// Returns the page file's FileFormat value typed as EncryptionMode. SaveEntryId,
    /// SaveLinkedEntry and the committed report folder stamp it on new records, and DecodeText
    /// passes it to ByteUtil.Combine.
    /// </summary>
    internal EncryptionMode Encryption
    {
        get { return this.InnerStore.FileFormat; }
    }

    /// <summary>
    /// Returns the page file's Encryption value typed as OnOff.
    /// </summary>
    internal OnOff RootHandle
    {
        get { return this.InnerStore.Encryption; }
    }

    /// <summary>
    /// Has the same effect as Dispose.
    /// </summary>
    public void Close()
    {
        this.Dispose();
    }

    /// <summary>
    /// Looks the node up in the page file's node index and opens the block that the entry's Prev
    /// reference points at.
    /// </summary>
    public Chunk OpenMessage(NodeId id)
    {
        EntryRecord2 entry = this.pageFile.FindEntry(id);
        return this.OpenEntry(entry.Prev);
    }

    /// <summary>
    /// Works in two steps: FindRecord maps the reference to a locator record, then ReadNode parses
    /// that block into a Chunk. Callers switch on the chunk's Kind to choose the subclass to cast
    /// to.
    /// </summary>
    public Chunk OpenEntry(BlockReference reference)
    {
        LocatorRecord locator = this.pageFile.FindRecord(reference);
        return this.pageFile.ReadNode(locator);
    }

    /// <summary>
    /// Parses a fixed header at the start of the block. Bytes 0–1 are read as a 16-bit value, byte
    /// 3 as the NodeKind2, bytes 4–7 as a 32-bit value, and bytes 8–11 as packed 4-bit range
    /// indexes. Byte 2 is not read.
    /// </summary>
    public IStreamProvider ReadHeader(StorageBlock block)
    {
        byte[] data = block.Data;
        IStreamProvider header = new IStreamProvider(BitConverter.ToUInt32(data, 4), (NodeKind2)data[3], BitConverter.ToUInt16(data, 0));
        uint bits = BitConverter.ToUInt32(data, 8);

        // Nibbles are taken low end first, so bits 0x321 gives Ranges[0]=1, Ranges[1]=2 and
        // Ranges[2]=3. A 32-bit value holds eight nibbles, so any slot past the eighth receives 0
        // because the shifts have emptied bits.
        for (int i = 0; i < header.Ranges.Length; i++)
        {
            header.Ranges[i] = (RangeIndex)(int)(bits & 15u);
            bits >>= 4;
        }

        return header;
    }

    /// <summary>
    /// Reads a 16-bit value from bytes 0–1, then 64 bytes from offset 2, and unpacks each byte into
    /// two slots. The block must therefore hold at least 66 bytes, and Slots must have at least 128
    /// entries.
    /// </summary>
    public SlotTable ReadNibbleRecord(StorageBlock block)
    {
        SlotTable table = new SlotTable(BitConverter.ToUInt16(block.Data, 0));
        byte[] bits = new byte[64];
        Buffer.BlockCopy(block.Data, 2, bits, 0, bits.Length);

        int slot = 0;
        // The low nibble goes first: byte 0x3A at position i fills slot 2i with 10 and slot 2i+1
        // with 3.
        for (int i = 0; i < bits.Length; i++)
        {
            table.Slots[slot] = (RangeIndex)(bits[i] & 15);
            bits[i] = (byte)(bits[i] >> 4);
            slot++;
            table.Slots[slot] = (RangeIndex)(bits[i] & 15);
            bits[i] = (byte)(bits[i] >> 4);
            slot++;
        }

        return table;
    }

    /// <summary>
    /// Only the first two bytes of the block are used.
    /// </summary>
    public EmptyNode ReadShortRecord(StorageBlock block)
    {
        return new EmptyNode(BitConverter.ToUInt16(block.Data, 0));
    }

    /// <summary>
    /// Works on the bytes from node.Offset to the end of the block. The 16-bit values at relative
    /// offsets 2 and 0 go to the UIntTable constructor, and the table is then filled from 16-bit
    /// values starting at relative offset 4.
    /// </summary>
    public UIntTable ReadUshortArray(StorageBlock block, Node node)
    {
        ushort offset = node.Offset;
        byte[] data = new byte[block.Data.Length - offset];
        Buffer.BlockCopy(block.Data, offset, data, 0, data.Length);

        UIntTable table = new UIntTable(BitConverter.ToUInt16(data, 2), BitConverter.ToUInt16(data, 0));
        // Entry i is read at relative offset 4 + 2i, so entry 3 comes from bytes 10–11. The copied
        // slice must reach 4 + 2 × Table.Length bytes.
        for (int i = 0; i < table.Table.Length; i++)
        {
            table.Table[i] = BitConverter.ToUInt16(data, 4 + i * 2);
        }

        return table;
    }

    /// <summary>
    /// Searches a subnode tree depth first for the item whose packed id equals id. In a leaf table
    /// the first match is opened as a property node and wrapped in a PackWriter. An intermediate
    /// table is searched section by section. Returns null when no leaf holds the id or the chunk
    /// has another kind.
    /// </summary>
    public PackWriter EnumerateRecords(BlockReference reference, NodeId id)
    {
        Chunk chunk = this.OpenEntry(reference);

        if (chunk.Kind == FilterOperator.SubnodeLeaf)
        {
            EntryTable table = (EntryTable)chunk;
            foreach (StreamSet item in table.Items)
            {
                if (item.Start.Packed != id.Packed)
                {
                    continue;
                }

                Chunk node = this.OpenEntry(item.Fat);
                IMessageStore store = new IMessageStore(item.Start, this, node);
                // The heap's user root is cast to IStreamProvider to get the root tag of the
                // property B-tree; the cast throws InvalidCastException if the root is of another
                // type.
                BTreeIndex index = new BTreeIndex(store, ((IStreamProvider)store.Heap.UserRoot).RootTag);
                return new PackWriter(index, item, this.pageFile);
            }
        }
        else if (chunk.Kind == FilterOperator.SubnodeIntermediate)
        {
            Collection2 sections = (Collection2)chunk;
            foreach (SectionPair section in sections.Sections)
            {
                // Recursion ends at leaf tables. The first section that yields a writer wins, so
                // later sections are not read.
                PackWriter result = this.EnumerateRecords(section.Sequence, id);
                if (result != null)
                {
                    return result;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Walks the tree like EnumerateRecords, but matches on node kind rather than on the full id.
    /// The first subnode of that kind in depth-first order is returned, wrapped in a TnefEncoder
    /// that also keeps the StreamSet.
    /// </summary>
    public TnefEncoder EnumerateTable(BlockReference reference, ExtendedCodeKind kind)
    {
        Chunk chunk = this.OpenEntry(reference);

        if (chunk.Kind == FilterOperator.SubnodeLeaf)
        {
            EntryTable table = (EntryTable)chunk;
            foreach (StreamSet item in table.Items)
            {
                if (item.Start.NodeKind != kind)
                {
                    continue;
                }

                Chunk node = this.OpenEntry(item.Fat);
                IMessageStore store = new IMessageStore(item.Start, this, node);
                return new TnefEncoder(store, this, item);
            }
        }
        else if (chunk.Kind == FilterOperator.SubnodeIntermediate)
        {
            Collection2 sections = (Collection2)chunk;
            foreach (SectionPair section in sections.Sections)
            {
                TnefEncoder result = this.EnumerateTable(section.Sequence, kind);
                if (result != null)
                {
                    return result;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Opens a top-level node by id, with no subnode set, and returns a PackWriter over its
    /// property B-tree.
    /// </summary>
    public PackWriter OpenNodeTable(uint id)
    {
        IMessageStore store = new IMessageStore(id, this);
        BTreeIndex index = new BTreeIndex(store, ((IStreamProvider)store.Heap.UserRoot).RootTag);
        return new PackWriter(index, this.pageFile);
    }

    /// <summary>
    /// Reads every property of a node into lines. With set null the node is opened by id. Otherwise
    /// it comes from the set's Fat reference and id is ignored, which is why ReadAttachments can
    /// pass 0.
    /// </summary>
    public ContentLineCollection ReadBlockTree(uint id, StreamSet set)
    {
        ContentLineCollection lines = new ContentLineCollection();

        IMessageStore store;
        if (set == null)
        {
            store = new IMessageStore(id, this);
        }
        else
        {
            Chunk node = this.OpenEntry(set.Fat);
            store = new IMessageStore(set.Start, this, node);
        }

        PropertyTag root = ((IStreamProvider)store.Heap.UserRoot).RootTag;
        BTreeIndex index = new BTreeIndex(store, root);
        PropertyTag headerId = index.Header.Id;

        // Each entry supplies an amount and a payload holding a 16-bit type at bytes 0–1 and a
        // 32-bit value at bytes 2–5. ByteUtil.Combine joins amount and type into the key the line
        // is stored under.
        foreach (ValueEntry entry in index.EnumerateEntries(headerId))
        {
            // Convert.ToUInt16 throws OverflowException when the amount lies outside 0–65535.
            ushort amount = Convert.ToUInt16(entry.GetAmount());
            ushort type = BitConverter.ToUInt16((byte[])entry.GetPayload(), 0);
            uint value = BitConverter.ToUInt32((byte[])entry.GetPayload(), 2);
            long key = ByteUtil.Combine(amount, type);

            // Properties whose data resolves to null are left out rather than added as empty
            // lines.
            ContentLine2 line = this.ReadContentLine(index, type, value, key, set);
            if (line != null)
            {
                lines.Add(line);
            }
        }

        return lines;
    }

    /// <summary>
    /// Finds the subnode whose packed id equals id, using the same depth-first walk, and reads all
    /// its properties through ReadBlockTree. The 0 passed as id is unused because a set is given.
    /// Returns null if no leaf holds the id.
    /// </summary>
    public ContentLineCollection ReadAttachments(BlockReference reference, NodeId id)
    {
        Chunk chunk = this.OpenEntry(reference);

        if (chunk.Kind == FilterOperator.SubnodeLeaf)
        {
            EntryTable table = (EntryTable)chunk;
            foreach (StreamSet item in table.Items)
            {
                if (item.Start.Packed == id.Packed)
                {
                    return this.ReadBlockTree(0u, item);
                }
            }
        }
        else if (chunk.Kind == FilterOperator.SubnodeIntermediate)
        {
            Collection2 sections = (Collection2)chunk;
            foreach (SectionPair section in sections.Sections)
            {
                ContentLineCollection result = this.ReadAttachments(section.Sequence, id);
                if (result != null)
                {
                    return result;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Turns one table row into lines. The row bytes for pair.First are read once, then each
    /// column's value is cut from them by ReadValue and converted according to the column's value
    /// type.
    /// </summary>
    public ContentLineCollection ReadValues(TnefEncoder encoder, UIntPair pair)
    {
        ContentLineCollection lines = new ContentLineCollection();
        Permissions2 permissions = Permissions2.ReadWrite;
        byte[] row = encoder.ReadBlockBytes(pair.First);
        AttachmentEntry[] columns = encoder.Layout.Columns;

        for (int i = 0; i < columns.Length; i++)
        {
            AttachmentEntry column = columns[i];
            // Columns with these two property ids are always skipped and never reach the output.
            if (column.PropertyId == 26610 || column.PropertyId == 26611)
            {
                continue;
            }

            byte[] data = encoder.ReadValue(column, row);
            // A column for which ReadValue returns null produces no line.
            if (data == null)
            {
                continue;
            }

            int type = (int)column.ValueType;
            // Conversions by type: 2 becomes Int16, 3 Int32, and 11 bool, where any non-zero first
            // byte is true. 20 becomes Int64, 30 a string in Encoding.Default (code page depends
            // on runtime and system), and 31 a UTF-16 string. 64 is a FILETIME that
            // DateTime.FromFileTime turns into local time. Other types keep raw bytes.
            switch (type)
            {
                case 2:
                    lines.Add(new ContentLine2(column.Tag, permissions, BitConverter.ToInt16(data, 0)));
                    break;
                case 3:
                    lines.Add(new ContentLine2(column.Tag, permissions, BitConverter.ToInt32(data, 0)));
                    break;
                case 11:
                    lines.Add(new ContentLine2(column.Tag, permissions, data[0] != 0));
                    break;
                case 20:
                    lines.Add(new ContentLine2(column.Tag, permissions, BitConverter.ToInt64(data, 0)));
                    break;
                case 30:
                    lines.Add(new ContentLine2(column.Tag, permissions, Encoding.Default.GetString(data)));
                    break;
                case 31:
                    lines.Add(new ContentLine2(column.Tag, permissions, Encoding.Unicode.GetString(data)));
                    break;
                case 64:
                    long fileTime = BitConverter.ToInt64(data, 0);
                    lines.Add(new ContentLine2(column.Tag, permissions, DateTime.FromFileTime(fileTime)));
                    break;
                default:
                    lines.Add(new ContentLine2(column.Tag, permissions, data));
                    break;
            }
        }

        return lines;
    }

    /// <summary>
    /// Reads a single property of a top-level node. It rebuilds each entry's key the same way
    /// ReadBlockTree does and returns the raw data of the first entry whose key equals key, or null
    /// when none matches.
    /// </summary>
    public byte[] FindBlockData(uint id, long key)
    {
        IMessageStore store = new IMessageStore(id, this);
        PropertyTag root = ((IStreamProvider)store.Heap.UserRoot).RootTag;
        BTreeIndex index = new BTreeIndex(store, root);
        PropertyTag headerId = index.Header.Id;

        foreach (ValueEntry entry in index.EnumerateEntries(headerId))
        {
            ushort amount = Convert.ToUInt16(entry.GetAmount());
            ushort type = BitConverter.ToUInt16((byte[])entry.GetPayload(), 0);
            uint value = BitConverter.ToUInt32((byte[])entry.GetPayload(), 2);

            if (key == ByteUtil.Combine(amount, type))
            {
                // Passing a null set makes subnode-stored values resolve from the node's own Next
                // reference.
                return this.ReadPropertyData(index, type, value, null);
            }
        }

        return null;
    }

    /// <summary>
    /// Opens a top-level node as a table. Callers pass fixed template ids or the ids of folder
    /// table nodes.
    /// </summary>
    public TnefEncoder GetTable(NodeId id)
    {
        IMessageStore store = new IMessageStore(id, this);
        return new TnefEncoder(store, this);
    }

    /// <summary>
    /// Returns the Next reference of the node's index entry, the same reference ReadPropertyData
    /// searches for subnode-stored values.
    /// </summary>
    public BlockReference GetEntryId(NodeId id)
    {
        return this.pageFile.FindEntry(id).Next;
    }

    /// <summary>
    /// Stores an index entry for id with zero block and subnode references, no parent and no
    /// encryption.
    /// </summary>
    public void WriteRecord(uint id)
    {
        this.InnerStore.StoreEntry(new EntryRecord2(id, 0ul, 0ul, 0u, EncryptionMode.None));
    }

    public void WriteRecordPair(uint id, uint parentId)
    {
        this.InnerStore.InsertEntry(id, parentId, 0u, 0ul);
    }

    /// <summary>
    /// Registers a node id of the given kind with zero references. SaveFolderProperties uses it for
    /// a folder's table nodes.
    /// </summary>
    public void WriteNodeField(uint id, ExtendedCodeKind kind)
    {
        this.InnerStore.AddEntry(id, kind, 0u, 0ul);
    }

    /// <summary>
    /// Creates a folder node under parent, together with its table nodes. The properties are
    /// written first, and AddEntryAt returns the new id. The hierarchy, contents and associated
    /// contents table entries follow. The parent's subfolder flag is then raised if it was off, and
    /// the new id is added to properties.
    /// </summary>
    public void SaveFolderProperties(PropertyTable properties, OutlookFolder parent)
    {
        PackWriter writer = new PackWriter(properties, this);
        NodeId id = this.InnerStore.AddEntryAt(writer.Root, ExtendedCodeKind.Folder, parent.Nid, 0ul);

        this.WriteNodeField(1549u, ExtendedCodeKind.HierarchyTable);

        // A folder whose property 907214879 reads "IPF.Appointment" gets a full contents table.
        // The ContentsTable counter is advanced, and the 70-column layout is written at the id
        // that is current after the increment. Any other folder gets only an empty ContentsTable
        // entry at id 1550.
        if (properties.ContainsKey(907214879L) && properties.EntryByKey(907214879L).ReadString() == "IPF.Appointment")
        {
            this.pageFile.IncrementCounter(ExtendedCodeKind.ContentsTable);
            this.WriteMessageContentTable(this.pageFile.CurrentId(ExtendedCodeKind.ContentsTable).Packed);
        }
        else
        {
            this.WriteNodeField(1550u, ExtendedCodeKind.ContentsTable);
        }

        this.WriteNodeField(1551u, ExtendedCodeKind.AssociatedContentsTable);

        // The flag is read from parent's in-memory properties. SetFolderFlag runs only when the
        // flag is false, so a flag that is already set is left alone.
        bool hasSubfolders = parent.Properties.EntryByKey(Constants.SubfoldersFlag).ReadBoolean();
        if (!hasSubfolders)
        {
            this.SetFolderFlag(parent.Nid, parent.Properties, 1);
        }

        // Added after the folder node has been written, so the four bytes of the packed id appear
        // in the caller's table but not in the stored folder properties.
        properties.Add(Constants.EntryIdTag, new PropertyItem(Constants.EntryIdTag, BitConverter.GetBytes(id.Packed)));
    }

    /// <summary>
    /// Writes an empty table node: a fixed 8-byte header, then the serialized layout, framed by a
    /// TableBuilder whose heap header comes from provider. The built bytes become the data of node
    /// id. Each Write*Table method below differs only in the layout it passes here.
    /// </summary>
    public void WriteTableLayout(uint id, TableLayout layout)
    {
        byte[] header = new byte[] { 181, 4, 4, 0, 0, 0, 0, 0 };
        IStreamProvider provider = new IStreamProvider(64u, NodeKind2.TableContext, 12);
        UIntTable table = new UIntTable(0, 0);
        table.Table[0] = (uint)provider.Value;

        IMessageStore.TableBuilder builder = new IMessageStore.TableBuilder(0, provider, table, new Dictionary<PropertyTag, byte[]>());
        builder.Write(header);
        builder.Write(layout.Serialize());

        this.InnerStore.CreateEntryWithData(builder.Write(false), new NodeId(id), null, null);
    }

    /// <summary>
    /// Rules shared by the layouts here: each AttachmentEntry gets a tag, a byte offset in the row,
    /// a size and a column index. Columns are listed in ascending tag order, and the columns at
    /// offsets 0 and 4 with indexes 0 and 1 appear in every layout. Offsets[0] and [1] equal the
    /// end of the 4- and 8-byte fields, Offsets[2] the end of the 1-byte fields, and Offsets[3]
    /// adds one byte per eight columns, rounded up.
    /// </summary>
    public void WriteMessageTable(uint id)
    {
        // Six columns: the 4-byte fields end at 20 + 4 = 24. There are no 1-byte fields, so
        // Offsets[2] is also 24, and ceil(6/8) = 1 gives Offsets[3] = 25.
        TableLayout layout = new TableLayout(6, 32u, 0u);
        layout.Offsets[0] = 24;
        layout.Offsets[1] = 24;
        layout.Offsets[2] = 24;
        layout.Offsets[3] = 25;

        AttachmentEntry[] columns = layout.Columns;
        columns[0] = new AttachmentEntry(236978179u, 12, 4, 3);
        columns[1] = new AttachmentEntry(923009055u, 20, 4, 5);
        columns[2] = new AttachmentEntry(923074563u, 16, 4, 4);
        columns[3] = new AttachmentEntry(923467779u, 8, 4, 2);
        columns[4] = new AttachmentEntry(1743912963u, 0, 4, 0);
        columns[5] = new AttachmentEntry(1743978499u, 4, 4, 1);

        this.WriteTableLayout(id, layout);
    }

    public void WriteFolderTable(uint id)
    {
        // Fourteen columns: the last 4-byte field ends at 44 + 4 = 48, the 1-byte fields at 48 and
        // 49 end at 50, and ceil(14/8) = 2 gives 52.
        TableLayout layout = new TableLayout(14, 32u, 0u);
        layout.Offsets[0] = 48;
        layout.Offsets[1] = 48;
        layout.Offsets[2] = 50;
        layout.Offsets[3] = 52;

        AttachmentEntry[] columns = layout.Columns;
        columns[0] = new AttachmentEntry(202702851u, 24, 4, 7);
        columns[1] = new AttachmentEntry(235864075u, 48, 1, 2);
        columns[2] = new AttachmentEntry(267976962u, 32, 4, 9);
        columns[3] = new AttachmentEntry(268304387u, 36, 4, 10);
        columns[4] = new AttachmentEntry(268370178u, 16, 4, 5);
        columns[5] = new AttachmentEntry(805371935u, 20, 4, 6);
        columns[6] = new AttachmentEntry(805437471u, 8, 4, 3);
        columns[7] = new AttachmentEntry(805503007u, 12, 4, 4);
        columns[8] = new AttachmentEntry(806027522u, 28, 4, 8);
        columns[9] = new AttachmentEntry(956301315u, 40, 4, 11);
        columns[10] = new AttachmentEntry(973013023u, 44, 4, 13);
        columns[11] = new AttachmentEntry(977272843u, 49, 1, 12);
        columns[12] = new AttachmentEntry(1743912963u, 0, 4, 0);
        columns[13] = new AttachmentEntry(1743978499u, 4, 4, 1);

        this.WriteTableLayout(id, layout);
    }

    public void WriteAttachmentTable(uint id)
    {
        // Nineteen columns: the 8-byte field at 64 ends at 72, the three 1-byte fields at 72–74
        // end at 75, and ceil(19/8) = 3 gives 78.
        TableLayout layout = new TableLayout(19, 32u, 0u);
        layout.Offsets[0] = 72;
        layout.Offsets[1] = 72;
        layout.Offsets[2] = 75;
        layout.Offsets[3] = 78;

        AttachmentEntry[] columns = layout.Columns;
        columns[0] = new AttachmentEntry(1507331u, 28, 4, 7);
        columns[1] = new AttachmentEntry(1703967u, 20, 4, 5);
        columns[2] = new AttachmentEntry(3538947u, 60, 4, 16);
        columns[3] = new AttachmentEntry(3604511u, 36, 4, 9);
        columns[4] = new AttachmentEntry(4325407u, 32, 4, 8);
        columns[5] = new AttachmentEntry(5701643u, 72, 1, 14);
        columns[6] = new AttachmentEntry(5767179u, 73, 1, 15);
        columns[7] = new AttachmentEntry(235077663u, 56, 4, 13);
        columns[8] = new AttachmentEntry(235143199u, 52, 4, 12);
        columns[9] = new AttachmentEntry(235208735u, 12, 4, 3);
        columns[10] = new AttachmentEntry(235274304u, 40, 8, 10);
        columns[11] = new AttachmentEntry(235339779u, 24, 4, 6);
        columns[12] = new AttachmentEntry(235405315u, 48, 4, 11);
        columns[13] = new AttachmentEntry(236388355u, 16, 4, 4);
        columns[14] = new AttachmentEntry(237633547u, 74, 1, 17);
        columns[15] = new AttachmentEntry(805830720u, 64, 8, 18);
        columns[16] = new AttachmentEntry(1743847427u, 8, 4, 2);
        columns[17] = new AttachmentEntry(1743912963u, 0, 4, 0);
        columns[18] = new AttachmentEntry(1743978499u, 4, 4, 1);

        this.WriteTableLayout(id, layout);
    }

    public void WriteRecipientTable(uint id)
    {
        // Fifteen columns: 52 + 4 = 56, the one 1-byte field at 56 ends at 57, and ceil(15/8) = 2
        // gives 59.
        TableLayout layout = new TableLayout(15, 32u, 0u);
        layout.Offsets[0] = 56;
        layout.Offsets[1] = 56;
        layout.Offsets[2] = 57;
        layout.Offsets[3] = 59;

        AttachmentEntry[] columns = layout.Columns;
        columns[0] = new AttachmentEntry(1703967u, 12, 4, 3);
        columns[1] = new AttachmentEntry(235339779u, 16, 4, 4);
        columns[2] = new AttachmentEntry(236388355u, 8, 4, 2);
        columns[3] = new AttachmentEntry(805371935u, 20, 4, 5);
        columns[4] = new AttachmentEntry(1743912963u, 0, 4, 0);
        columns[5] = new AttachmentEntry(1743978499u, 4, 4, 1);
        columns[6] = new AttachmentEntry(1744830495u, 44, 4, 11);
        columns[7] = new AttachmentEntry(1745027083u, 56, 1, 12);
        columns[8] = new AttachmentEntry(1745162243u, 48, 4, 13);
        columns[9] = new AttachmentEntry(1747910687u, 52, 4, 14);
        columns[10] = new AttachmentEntry(1879244803u, 24, 4, 6);
        columns[11] = new AttachmentEntry(1879310594u, 28, 4, 7);
        columns[12] = new AttachmentEntry(1879376130u, 32, 4, 8);
        columns[13] = new AttachmentEntry(1879441439u, 36, 4, 9);
        columns[14] = new AttachmentEntry(1879506947u, 40, 4, 10);

        this.WriteTableLayout(id, layout);
    }

    public void WriteContentTable(uint id)
    {
        // Twenty-seven columns: 112 + 4 = 116, the 1-byte fields at 116 and 117 end at 118, and
        // ceil(27/8) = 4 gives 122.
        TableLayout layout = new TableLayout(27, 32u, 0u);
        layout.Offsets[0] = 116;
        layout.Offsets[1] = 116;
        layout.Offsets[2] = 118;
        layout.Offsets[3] = 122;

        AttachmentEntry[] columns = layout.Columns;
        columns[0] = new AttachmentEntry(1507331u, 20, 4, 5);
        columns[1] = new AttachmentEntry(1703967u, 12, 4, 3);
        columns[2] = new AttachmentEntry(3538947u, 60, 4, 15);
        columns[3] = new AttachmentEntry(3604511u, 28, 4, 7);
        columns[4] = new AttachmentEntry(3735616u, 40, 8, 9);
        columns[5] = new AttachmentEntry(4325407u, 24, 4, 6);
        columns[6] = new AttachmentEntry(5701643u, 116, 1, 13);
        columns[7] = new AttachmentEntry(5767179u, 117, 1, 14);
        columns[8] = new AttachmentEntry(7340063u, 68, 4, 17);
        columns[9] = new AttachmentEntry(7405826u, 72, 4, 18);
        columns[10] = new AttachmentEntry(235077663u, 56, 4, 12);
        columns[11] = new AttachmentEntry(235143199u, 52, 4, 11);
        columns[12] = new AttachmentEntry(235274304u, 32, 8, 8);
        columns[13] = new AttachmentEntry(235339779u, 16, 4, 4);
        columns[14] = new AttachmentEntry(235405315u, 48, 4, 10);
        columns[15] = new AttachmentEntry(236388355u, 8, 4, 2);
        columns[16] = new AttachmentEntry(238027010u, 88, 4, 21);
        columns[17] = new AttachmentEntry(238223380u, 92, 8, 22);
        columns[18] = new AttachmentEntry(238289154u, 100, 4, 23);
        columns[19] = new AttachmentEntry(238551043u, 112, 4, 26);
        columns[20] = new AttachmentEntry(238813442u, 108, 4, 25);
        columns[21] = new AttachmentEntry(238878978u, 104, 4, 24);
        columns[22] = new AttachmentEntry(278331395u, 64, 4, 16);
        columns[23] = new AttachmentEntry(805830720u, 80, 8, 20);
        columns[24] = new AttachmentEntry(1707474947u, 76, 4, 19);
        columns[25] = new AttachmentEntry(1743912963u, 0, 4, 0);
        columns[26] = new AttachmentEntry(1743978499u, 4, 4, 1);

        this.WriteTableLayout(id, layout);
    }

    public void WriteMessageContentTable(uint id)
    {
        // Seventy columns, written by SaveFolderProperties for the "IPF.Appointment" case. 288 + 4
        // = 292, ten 1-byte fields at 292–301 end at 302, and ceil(70/8) = 9 gives 311.
        TableLayout layout = new TableLayout(70, 32u, 0u);
        layout.Offsets[0] = 292;
        layout.Offsets[1] = 292;
        layout.Offsets[2] = 302;
        layout.Offsets[3] = 311;

        AttachmentEntry[] columns = layout.Columns;
        columns[0] = new AttachmentEntry(1507331u, 20, 4, 5);
        columns[1] = new AttachmentEntry(1703967u, 12, 4, 3);
        columns[2] = new AttachmentEntry(3145792u, 272, 8, 64);
        columns[3] = new AttachmentEntry(3538947u, 60, 4, 15);
        columns[4] = new AttachmentEntry(3604511u, 28, 4, 7);
        columns[5] = new AttachmentEntry(3735616u, 40, 8, 9);
        columns[6] = new AttachmentEntry(4325407u, 24, 4, 6);
        columns[7] = new AttachmentEntry(5701643u, 292, 1, 13);
        columns[8] = new AttachmentEntry(5767179u, 293, 1, 14);
        columns[9] = new AttachmentEntry(6488075u, 299, 1, 63);
        columns[10] = new AttachmentEntry(7340063u, 68, 4, 17);
        columns[11] = new AttachmentEntry(7405826u, 72, 4, 18);
        columns[12] = new AttachmentEntry(235077663u, 56, 4, 12);
        columns[13] = new AttachmentEntry(235143199u, 52, 4, 11);
        columns[14] = new AttachmentEntry(235274304u, 32, 8, 8);
        columns[15] = new AttachmentEntry(235339779u, 16, 4, 4);
        columns[16] = new AttachmentEntry(235405315u, 48, 4, 10);
        columns[17] = new AttachmentEntry(236388355u, 8, 4, 2);
        columns[18] = new AttachmentEntry(237699075u, 244, 4, 55);
        columns[19] = new AttachmentEntry(238027010u, 88, 4, 21);
        columns[20] = new AttachmentEntry(238223380u, 92, 8, 22);
        columns[21] = new AttachmentEntry(238289154u, 100, 4, 23);
        columns[22] = new AttachmentEntry(238551043u, 112, 4, 26);
        columns[23] = new AttachmentEntry(238813442u, 108, 4, 25);
        columns[24] = new AttachmentEntry(238878978u, 104, 4, 24);
        columns[25] = new AttachmentEntry(245497859u, 256, 4, 58);
        columns[26] = new AttachmentEntry(271908895u, 204, 4, 47);
        columns[27] = new AttachmentEntry(276824067u, 128, 4, 30);
        columns[28] = new AttachmentEntry(277872643u, 240, 4, 54);
        columns[29] = new AttachmentEntry(278200323u, 236, 4, 53);
        columns[30] = new AttachmentEntry(278331395u, 64, 4, 16);
        columns[31] = new AttachmentEntry(805765184u, 148, 8, 35);
        columns[32] = new AttachmentEntry(805830720u, 80, 8, 20);
        columns[33] = new AttachmentEntry(806027522u, 200, 4, 46);
        columns[34] = new AttachmentEntry(906100739u, 116, 4, 27);
        columns[35] = new AttachmentEntry(1707474947u, 76, 4, 19);
        columns[36] = new AttachmentEntry(1743912963u, 0, 4, 0);
        columns[37] = new AttachmentEntry(1743978499u, 4, 4, 1);
        columns[38] = new AttachmentEntry(1845559299u, 252, 4, 57);
        columns[39] = new AttachmentEntry(2147680267u, 294, 1, 28);
        columns[40] = new AttachmentEntry(2147811586u, 160, 4, 38);
        columns[41] = new AttachmentEntry(2147876928u, 192, 8, 45);
        columns[42] = new AttachmentEntry(2147942464u, 120, 8, 29);
        columns[43] = new AttachmentEntry(2148008000u, 168, 8, 41);
        columns[44] = new AttachmentEntry(2148073536u, 176, 8, 42);
        columns[45] = new AttachmentEntry(2148139266u, 140, 4, 33);
        columns[46] = new AttachmentEntry(2148532227u, 132, 4, 31);
        columns[47] = new AttachmentEntry(2148597763u, 136, 4, 32);
        columns[48] = new AttachmentEntry(2148794379u, 300, 1, 67);
        columns[49] = new AttachmentEntry(2148859915u, 301, 1, 68);
        columns[50] = new AttachmentEntry(2148925451u, 295, 1, 37);
        columns[51] = new AttachmentEntry(2148991234u, 208, 4, 48);
        columns[52] = new AttachmentEntry(2149056576u, 212, 8, 49);
        columns[53] = new AttachmentEntry(2149187648u, 228, 8, 51);
        columns[54] = new AttachmentEntry(2149253131u, 297, 1, 52);
        columns[55] = new AttachmentEntry(2149449731u, 280, 4, 65);
        columns[56] = new AttachmentEntry(2149842947u, 264, 4, 61);
        columns[57] = new AttachmentEntry(2158362627u, 164, 4, 40);
        columns[58] = new AttachmentEntry(2158694431u, 248, 4, 56);
        columns[59] = new AttachmentEntry(2158821440u, 220, 8, 50);
        columns[60] = new AttachmentEntry(2158952479u, 144, 4, 34);
        columns[61] = new AttachmentEntry(2159017987u, 156, 4, 36);
        columns[62] = new AttachmentEntry(2159083531u, 296, 1, 39);
        columns[63] = new AttachmentEntry(2159149314u, 184, 4, 43);
        columns[64] = new AttachmentEntry(2159214623u, 188, 4, 44);
        columns[65] = new AttachmentEntry(2159280139u, 298, 1, 59);
        columns[66] = new AttachmentEntry(2159345667u, 260, 4, 60);
        columns[67] = new AttachmentEntry(2159411203u, 268, 4, 62);
        columns[68] = new AttachmentEntry(2159476739u, 284, 4, 66);
        columns[69] = new AttachmentEntry(2159542303u, 288, 4, 69);

        this.WriteTableLayout(id, layout);
    }

    public void WriteHierarchyTable(uint id)
    {
        // Thirteen columns: 48 + 4 = 52, the 1-byte field at 52 ends at 53, and ceil(13/8) = 2
        // gives 55.
        TableLayout layout = new TableLayout(13, 32u, 0u);
        layout.Offsets[0] = 52;
        layout.Offsets[1] = 52;
        layout.Offsets[2] = 53;
        layout.Offsets[3] = 55;

        AttachmentEntry[] columns = layout.Columns;
        columns[0] = new AttachmentEntry(238027010u, 20, 4, 6);
        columns[1] = new AttachmentEntry(238223380u, 24, 8, 7);
        columns[2] = new AttachmentEntry(238289154u, 32, 4, 8);
        columns[3] = new AttachmentEntry(238551043u, 36, 4, 9);
        columns[4] = new AttachmentEntry(805371935u, 8, 4, 2);
        columns[5] = new AttachmentEntry(906100739u, 12, 4, 3);
        columns[6] = new AttachmentEntry(906166275u, 16, 4, 4);
        columns[7] = new AttachmentEntry(906625035u, 52, 1, 5);
        columns[8] = new AttachmentEntry(907214879u, 40, 4, 10);
        columns[9] = new AttachmentEntry(1714749443u, 44, 4, 11);
        columns[10] = new AttachmentEntry(1714814979u, 48, 4, 12);
        columns[11] = new AttachmentEntry(1743912963u, 0, 4, 0);
        columns[12] = new AttachmentEntry(1743978499u, 4, 4, 1);

        this.WriteTableLayout(id, layout);
    }

    /// <summary>
    /// Writes the table at fixed node 1579 with rows that point at node ids. With id given, it
    /// writes four 17-byte rows (three for id and one for rootFolderId) followed by three UTF-16
    /// strings. Without id, it writes a single row for rootFolderId. commit chooses between
    /// CreateEntryWithData and a direct block append.
    /// </summary>
    public void WriteReportFolder(NodeId id, bool commit)
    {
        NodeId reportId = new NodeId(1579u);
        uint rootFolderId = 290u;

        // Four columns: the 4-byte fields end at 12 + 4 = 16, there are no 1-byte fields, and
        // ceil(4/8) = 1 makes each row 17 bytes, matching the stride used in rows.
        TableLayout layout = new TableLayout(4, 32u, 128u);
        layout.Offsets[0] = 16;
        layout.Offsets[1] = 16;
        layout.Offsets[2] = 16;
        layout.Offsets[3] = 17;
        layout.Columns[0] = new AttachmentEntry(1703967u, 12, 4, 3);
        layout.Columns[1] = new AttachmentEntry(1711603715u, 8, 4, 2);
        layout.Columns[2] = new AttachmentEntry(1743912963u, 0, 4, 0);
        layout.Columns[3] = new AttachmentEntry(1743978499u, 4, 4, 1);

        RecordHeader header = new RecordHeader(96u, 0, 4, 4);

        // The row index maps row numbers 1 to rowCount, held as decimal keys, to the BitConverter
        // bytes of the zero-based row position; key 3 maps to the bytes of 2.
        int rowCount = id != null ? 4 : 1;
        Dictionary<decimal, object> rowIndex = new Dictionary<decimal, object>();
        for (int i = 0; i < rowCount; i++)
        {
            rowIndex.Add(i + 1, BitConverter.GetBytes(i));
        }

        BTreeIndex.BTreeNode node = new BTreeIndex.BTreeNode(8, rowIndex);

        byte[] rows;
        if (id != null)
        {
            // 68 = 4 × 17, so the rows start at 0, 17, 34 and 51. The last argument fills the
            // 4-byte field at offset 12.
            rows = new byte[68];
            WriteReportRow(rows, 0, 1, id.Packed, 0);
            WriteReportRow(rows, 17, 2, id.Packed, 160);
            WriteReportRow(rows, 34, 3, id.Packed, 192);
            WriteReportRow(rows, 51, 4, rootFolderId, 224);
        }
        else
        {
            rows = new byte[17];
            WriteReportRow(rows, 0, 1, rootFolderId, 0);
        }

        IStreamProvider provider = new IStreamProvider(64u, NodeKind2.TableContext, 12);
        UIntTable table = new UIntTable(0, 0);
        table.Table[0] = (uint)provider.Value;

        IMessageStore.TableBuilder builder = new IMessageStore.TableBuilder(0, provider, table, new Dictionary<PropertyTag, byte[]>());
        // The pieces are appended in a fixed sequence: record header, layout, row index, rows,
        // then the optional strings.
        builder.Write(header.ToBytes());
        builder.Write(layout.Serialize());
        builder.Write(node.Serialize(4, 0));
        builder.Write(rows);

        if (id != null)
        {
            builder.Write(Encoding.Unicode.GetBytes("IPM"));
            builder.Write(Encoding.Unicode.GetBytes("Report.IPM"));
            builder.Write(Encoding.Unicode.GetBytes("IPC"));
        }

        // Without commit, the node is stored as a normal entry through CreateEntryWithData, and
        // the method returns.
        if (!commit)
        {
            this.InnerStore.CreateEntryWithData(builder.Write(false), reportId, null, null);
            return;
        }

        // With commit, the bytes are appended as a new block, and a locator carrying their length
        // is stored. An index entry for node 1579 that points at the block is then saved with
        // parent 0 and the store's encryption value.
        byte[] data = builder.Write(false);
        BlockEntry block = this.InnerStore.AppendBlock(data, true);
        this.InnerStore.StoreNode(new LocatorRecord(block, (ushort)data.Length, 2));
        EntryRecord2 entry = new EntryRecord2(reportId, block.Block, 0ul, new NodeId(0u), this.Encryption);
        this.InnerStore.SaveEntry(entry);
    }

    /// <summary>
    /// Fills one 17-byte row starting at offset. Bytes 0–3 take index, 4–7 the constant 2, 8–11
    /// nodeId, 12–15 position, and byte 16 is set to 240. The first four fields line up with the
    /// layout's columns at offsets 0, 4, 8 and 12.
    /// </summary>
    private static void WriteReportRow(byte[] buffer, int offset, int index, uint nodeId, int position)
    {
        Buffer.BlockCopy(BitConverter.GetBytes(index), 0, buffer, offset, 4);
        Buffer.BlockCopy(BitConverter.GetBytes(2), 0, buffer, offset + 4, 4);
        Buffer.BlockCopy(BitConverter.GetBytes(nodeId), 0, buffer, offset + 8, 4);
        Buffer.BlockCopy(BitConverter.GetBytes(0 + position), 0, buffer, offset + 12, 4);
        buffer[offset + 16] = 240;
    }

    /// <summary>
    /// Writes a property node for id with parent 0. Subnodes are written only when the PackWriter
    /// collected index items; otherwise the subnode address stays 0.
    /// </summary>
    public void SaveEntryId(PropertyTable properties, uint id)
    {
        PackWriter writer = new PackWriter(properties, this);
        BlockReference subnodes = null;

        if (writer.IndexTable != null && writer.IndexTable.Items != null && writer.IndexTable.Items.Count != 0)
        {
            BlockEntry entry = this.InnerStore.WriteNode(writer.IndexTable);
            subnodes = entry.Block;
        }

        BlockEntry root = writer.Root;
        ulong subnodeAddress = subnodes == null ? 0ul : subnodes.Address;
        EntryRecord2 record = new EntryRecord2(new NodeId(id), root.Block, subnodeAddress, new NodeId(0u), this.Encryption);
        this.InnerStore.StoreEntry(record);
    }

    /// <summary>
    /// Like SaveEntryId, but records parentId and uses subnode address 0.
    /// </summary>
    public void SaveLinkedEntry(PropertyTable properties, uint id, uint parentId)
    {
        PackWriter writer = new PackWriter(properties, this);
        BlockEntry root = writer.Root;
        EntryRecord2 record = new EntryRecord2(new NodeId(id), root.Block, 0ul, new NodeId(parentId), this.Encryption);
        this.InnerStore.StoreEntry(record);
    }

    /// <summary>
    /// Advances the kind's counter and then reads CurrentId, so the node is stored under the id the
    /// counter points at after the increment.
    /// </summary>
    public void SaveEntryField(PropertyTable properties, ExtendedCodeKind kind, uint parentId)
    {
        this.InnerStore.IncrementCounter(kind);
        NodeId id = this.InnerStore.CurrentId(kind);
        this.SaveLinkedEntry(properties, id.Packed, parentId);
    }

    /// <summary>
    /// Adds a message to folder and returns the properties that were stored. It works on a copy: a
    /// deep one when HasUnicodeFlag is false, otherwise Clone. Properties pass through
    /// PropertyMapWriter, one tag is removed, the record key is prefixed and the size filled in.
    /// Recipient and attachment subnodes are added before the node is registered under folder.
    /// </summary>
    public PropertyTable ImportFolder(OutlookMessage message, OutlookFolder folder)
    {
        OutlookMessage copy;
        if (!message.HasUnicodeFlag)
        {
            copy = message.CloneDeep();
        }
        else
        {
            copy = (OutlookMessage)message.Clone();
        }

        PropertyMapWriter mapWriter = new PropertyMapWriter(this);
        mapWriter.SaveProperties(copy);
        // Constants.ExcludedTag is removed after the map writer has run, so it is not stored with
        // the message.
        copy.GetRecords().Remove(Constants.ExcludedTag);

        if (copy.GetRecords().ContainsKey(Constants.RecordKeyTag))
        {
            // Four bytes 1, 0, 1, 0 are put in front of the record key, so a 16-byte key becomes
            // 20 bytes.
            byte[] prefix = new byte[4];
            prefix[0] = 1;
            prefix[2] = 1;
            PropertyItem recordKey = copy.GetRecords().EntryByKey(Constants.RecordKeyTag);
            recordKey.SetData(ByteUtil.Combine(prefix, recordKey.Bytes));
        }

        // When no size property exists, it is computed as the sum of all property byte lengths,
        // skipping nulls; properties of 8, 20 and null bytes give 28. It is set before the
        // PackWriter is built, so it is stored with the node.
        if (!copy.GetRecords().ContainsKey(Constants.MessageSizeTag))
        {
            int size = 0;
            foreach (PropertyItem item in copy.GetRecords().Values)
            {
                if (item.Bytes != null)
                {
                    size += item.Bytes.Length;
                }
            }

            copy.Process(PropertyItem.CreateFromLong(Constants.MessageSizeTag, size));
        }

        PackWriter writer = new PackWriter(copy.GetRecords(), this);
        // Subnodes are added in this order: the recipient table, one subnode per attachment, then
        // the attachment table. The attachment table is added only when at least one attachment
        // exists.
        StreamSet recipients = this.ExportRecipients(copy.Recipients);
        writer.IndexTable.AddItem(recipients);

        foreach (IOutlookAttachment attachment in copy.Attachments)
        {
            StreamSet attachmentSet = this.ExportAttachment((MsgAttachment)attachment);
            writer.IndexTable.AddItem(attachmentSet);
        }

        if (copy.Attachments.Count != 0)
        {
            StreamSet attachments = this.ExportAttachments(copy.Attachments);
            writer.IndexTable.AddItem(attachments);
        }

        BlockEntry subnodes = this.InnerStore.WriteNode(writer.IndexTable);
        BlockEntry root = writer.Root;
        // A null WriteNode result leaves the subnode address 0. AddEntryAt places the message
        // under folder.Nid and returns its id.
        ulong subnodeAddress = subnodes == null ? 0ul : subnodes.Block.Address;

        NodeId id = this.InnerStore.AddEntryAt(root, ExtendedCodeKind.Message, folder.Nid, subnodeAddress);
        // Set after the node has been written, so the id reaches only the returned table.
        copy.Process(new PropertyItem(Constants.EntryIdTag, BitConverter.GetBytes(id.Packed)));
        return copy.GetRecords();
    }

    /// <summary>
    /// Builds a message as a subnode record and returns it. Unlike ImportFolder, it neither runs
    /// PropertyMapWriter nor fills in a size. It drops properties with ids 32768–65534.
    /// </summary>
    public StreamSet ExportEntries(OutlookMessage message)
    {
        OutlookMessage copy;
        if (!message.HasUnicodeFlag)
        {
            copy = message.CloneDeep();
        }
        else
        {
            copy = (OutlookMessage)message.Clone();
        }

        // Matching items are collected first and removed afterwards, so the table is not changed
        // while its values are being enumerated.
        List<PropertyItem> namedItems = new List<PropertyItem>();
        foreach (PropertyItem item in copy.GetRecords().Values)
        {
            if (item.TagId >= 32768L && item.TagId <= 65534L)
            {
                namedItems.Add(item);
            }
        }

        foreach (PropertyItem item in namedItems)
        {
            copy.GetRecords().Remove(item.RawId);
        }

        if (copy.GetRecords().ContainsKey(Constants.RecordKeyTag))
        {
            byte[] prefix = new byte[4];
            prefix[0] = 1;
            prefix[2] = 1;
            PropertyItem recordKey = copy.GetRecords().EntryByKey(Constants.RecordKeyTag);
            recordKey.SetData(ByteUtil.Combine(prefix, recordKey.Bytes));
        }

        PackWriter writer = new PackWriter(copy.GetRecords(), this);
        StreamSet recipients = this.ExportRecipients(copy.Recipients);
        writer.IndexTable.AddItem(recipients);

        foreach (IOutlookAttachment attachment in copy.Attachments)
        {
            StreamSet attachmentSet = this.ExportAttachment((MsgAttachment)attachment);
            writer.IndexTable.AddItem(attachmentSet);
        }

        if (copy.Attachments.Count != 0)
        {
            StreamSet attachments = this.ExportAttachments(copy.Attachments);
            writer.IndexTable.AddItem(attachments);
        }

        BlockEntry subnodes = this.InnerStore.WriteNode(writer.IndexTable);
        // The message's root and subnode blocks are turned into a Message subnode record, which
        // the caller adds to its own subnode list.
        return this.InnerStore.CreateRecord(writer.Root, subnodes.Block, ExtendedCodeKind.Message);
    }

    /// <summary>
    /// Writes an attachment's properties as a subnode record and stores the new subnode id back on
    /// the attachment. A missing size is taken from Data's length when the data tag exists and Data
    /// is non-null; otherwise it comes from the embedded object's bytes.
    /// </summary>
    public StreamSet ExportAttachment(MsgAttachment attachment)
    {
        if (!attachment.GetRecords().ContainsKey(Constants.AttachSizeTag))
        {
            if (attachment.GetRecords().ContainsKey(Constants.AttachDataTag))
            {
                if (attachment.Data != null)
                {
                    attachment.Process(PropertyItem.CreateFromLong(Constants.AttachSizeTag, attachment.Data.Length));
                }
            }
            else if (attachment.GetEmbeddedObject() != null && attachment.GetEmbeddedObject().Bytes != null)
            {
                attachment.Process(PropertyItem.CreateFromLong(Constants.AttachSizeTag, attachment.GetEmbeddedObject().Bytes.Length));
            }
        }

        PackWriter writer = new PackWriter(attachment.GetRecords(), this);
        // With no index items, an empty BlockEntry stands in, and its Block is passed to
        // CreateRecord as the subnode reference.
        BlockEntry subnodes = new BlockEntry();
        if (writer.IndexTable.Items.Count != 0)
        {
            subnodes = this.pageFile.WriteNode(writer.IndexTable);
        }

        StreamSet result = this.InnerStore.CreateRecord(writer.Root, subnodes.Block, ExtendedCodeKind.Attachment);
        attachment.Process(new PropertyItem(Constants.EntryIdTag, BitConverter.GetBytes(result.Start.Packed)));
        return result;
    }

    public StreamSet ExportRecipients(OutlookRecipientCollection recipients)
    {
        // Builds the recipient table from the table template at node 1682.
        TnefEncoder encoder = this.GetTable(new NodeId(1682u));
        return TnefEncoder.AddRecipients(encoder, recipients);
    }

    /// <summary>
    /// Uses the table at tableId to build an index block from rows, then stores the block as node
    /// id with parent 0 and no encryption.
    /// </summary>
    public void WriteRecipientList(uint tableId, uint id, IList<PropertyTable> rows)
    {
        TnefEncoder encoder = this.GetTable(new NodeId(tableId));
        BlockEntry entry = TnefEncoder.BuildIndex(encoder, rows);
        EntryRecord2 record = new EntryRecord2(new NodeId(id), entry.Block, 0ul, new NodeId(0u), EncryptionMode.None);
        this.InnerStore.StoreEntry(record);
    }

    public void WriteRecipientListField(uint tableId, ExtendedCodeKind kind, IList<PropertyTable> rows)
    {
        // Advances the counter before reading CurrentId, as SaveEntryField does.
        this.InnerStore.IncrementCounter(kind);
        NodeId id = this.InnerStore.CurrentId(kind);
        this.WriteRecipientList(tableId, id.Packed, rows);
    }

    public StreamSet ExportAttachments(OutlookAttachmentCollection attachments)
    {
        // Builds the attachment table from the table template at node 1649.
        TnefEncoder encoder = this.GetTable(new NodeId(1649u));
        return TnefEncoder.AddAttachments(encoder, attachments);
    }

    /// <summary>
    /// Replaces only the node's property root and leaves its subnode reference untouched. An empty
    /// table is rejected with the same ArgumentNullException as null.
    /// </summary>
    public void SavePropertyStore(PropertyTable newProperties, NodeId id)
    {
        if (newProperties == null || newProperties.Count == 0)
        {
            throw new ArgumentNullException("newProperties", " The messageImpl store properties can not be null.");
        }

        PackWriter writer = new PackWriter(newProperties, this);
        BlockEntry root = writer.Root;
        this.InnerStore.ReplaceEntry(id, root.Block);
    }

    /// <summary>
    /// Like SavePropertyStore, but also replaces the subnode reference: a new subnode block when
    /// index items exist, otherwise null.
    /// </summary>
    public void UpdatePropertyStore(PropertyTable newProperties, NodeId id)
    {
        if (newProperties == null || newProperties.Count == 0)
        {
            throw new ArgumentNullException("newProperties", " The messageImpl store properties can not be null.");
        }

        PackWriter writer = new PackWriter(newProperties, this);
        BlockEntry root = writer.Root;
        BlockReference subnodes = null;

        if (writer.IndexTable != null && writer.IndexTable.Items != null && writer.IndexTable.Items.Count != 0)
        {
            BlockEntry entry = this.InnerStore.WriteNode(writer.IndexTable);
            subnodes = entry.Block;
        }

        this.InnerStore.ReplaceEntryRefs(id, root.Block, subnodes);
    }

    /// <summary>
    /// Removes the node and the hierarchy, contents and associated contents table nodes that share
    /// its Index. Each of these is addressed by a NodeId built from that kind and the Index.
    /// </summary>
    public void CreateIdentityEntries(NodeId id)
    {
        this.InnerStore.RemoveEntry(id);
        this.InnerStore.RemoveEntry(new NodeId(ExtendedCodeKind.HierarchyTable, id.Index));
        this.InnerStore.RemoveEntry(new NodeId(ExtendedCodeKind.ContentsTable, id.Index));
        this.InnerStore.RemoveEntry(new NodeId(ExtendedCodeKind.AssociatedContentsTable, id.Index));
    }

    public void DeleteEntry(NodeId id)
    {
        this.InnerStore.RemoveChildren(id);
    }

    public void AppendTable(PropertyTable properties, NodeId id)
    {
        // Adds properties as a row of the contents table whose Index matches id's.
        TnefEncoder encoder = this.GetTable(new NodeId(ExtendedCodeKind.ContentsTable, id.Index));
        encoder.WriteAttribute(properties);
    }

    /// <summary>
    /// Commits id on the hierarchy table of folder folderId. The folder's subfolder flag is cleared
    /// when the count computed below reaches 0.
    /// </summary>
    public void WriteFolderEntries(NodeId id, uint folderId)
    {
        NodeId folder = new NodeId(folderId);
        TnefEncoder encoder = this.GetTable(new NodeId(ExtendedCodeKind.HierarchyTable, folder.Index));

        // Keys are counted before the commit and the count minus one is tested, so a table with
        // one key before the call leads to the flag being set to 0.
        int count = 0;
        foreach (UIntPair key in encoder.EnumerateKeys())
        {
            count++;
        }

        encoder.CommitBlock(id.Packed);
        count--;

        // Reloads the folder's properties from its stored node into a new table keyed by RawId, so
        // SetFolderFlag writes back the stored values.
        PackWriter writer = this.OpenNodeTable(folder.Packed);
        PropertyTable properties = new PropertyTable();
        foreach (PropertyItem item in writer.Values)
        {
            properties.Add(item.RawId, item);
        }

        if (count == 0)
        {
            this.SetFolderFlag(folder, properties, 0);
        }
    }

    public void WriteEntryRow(NodeId id, uint folderId)
    {
        NodeId folder = new NodeId(folderId);
        // Commits id on the contents table of folder folderId.
        TnefEncoder encoder = this.GetTable(new NodeId(ExtendedCodeKind.ContentsTable, folder.Index));
        encoder.CommitBlock(id.Packed);
    }

    /// <summary>
    /// Takes the parent from the node's index-entry Trailer and writes the rows against id in that
    /// parent's hierarchy table, so the parent's listing shows the new values.
    /// </summary>
    public void WriteEntryRows(IList<TnefEncoder.SortedEntry> rows, NodeId id)
    {
        NodeId parent = this.InnerStore.FindEntry(id).Trailer;
        TnefEncoder encoder = this.GetTable(new NodeId(ExtendedCodeKind.HierarchyTable, parent.Index));
        encoder.WriteEntries(id.Packed, rows);
    }

    /// <summary>
    /// Changes a folder's counters by one, saves the folder node, then copies the new values into
    /// the folder's row in its parent's hierarchy table. With content 5 and unread 2, isUnread true
    /// and isRemoved false give 6 and 3. With isUnread false, only the content count changes.
    /// </summary>
    internal void SaveFolderCounters(OutlookFolder folder, bool isUnread, bool isRemoved)
    {
        int contentCount = folder.Properties.EntryByKey(Constants.ContentCountTag).ReadInt32();
        if (isRemoved)
        {
            contentCount--;
        }
        else
        {
            contentCount++;
        }

        folder.Properties.EntryByKey(Constants.ContentCountTag).SetLongData(contentCount);
        int unreadCount = folder.Properties.EntryByKey(Constants.UnreadCountTag).ReadInt32();

        if (isUnread)
        {
            if (isRemoved)
            {
                unreadCount--;
            }
            else
            {
                unreadCount++;
            }

            folder.Properties.EntryByKey(Constants.UnreadCountTag).SetLongData(unreadCount);
        }

        this.SavePropertyStore(folder.Properties, folder.Nid);

        IList<TnefEncoder.SortedEntry> rows = new List<TnefEncoder.SortedEntry>();
        if (isUnread)
        {
            // Counts are written as 4-byte integers from BitConverter.GetBytes(int).
            rows.Add(new TnefEncoder.SortedEntry(Constants.UnreadCountTag, BitConverter.GetBytes(unreadCount)));
        }

        rows.Add(new TnefEncoder.SortedEntry(Constants.ContentCountTag, BitConverter.GetBytes(contentCount)));
        this.WriteEntryRows(rows, folder.Nid);
    }

    /// <summary>
    /// Writes value into the subfolder flag of properties and saves the node. It then sets the same
    /// flag as a one-byte value in the node's row of its parent's hierarchy table; callers here
    /// pass 0 or 1.
    /// </summary>
    private void SetFolderFlag(NodeId id, PropertyTable properties, byte value)
    {
        properties.EntryByKey(Constants.SubfoldersFlag).SetLongData(value);
        this.SavePropertyStore(properties, id);

        IList<TnefEncoder.SortedEntry> rows = new List<TnefEncoder.SortedEntry>();
        rows.Add(new TnefEncoder.SortedEntry(Constants.SubfoldersFlag, new byte[] { value }));
        this.WriteEntryRows(rows, id);
    }

    /// <summary>
    /// Resolves one property and converts it as ReadValues does. The difference is that one key for
    /// each string type is first run through DecodeText with the store's encryption value. Returns
    /// null when the data does not resolve, and callers then skip the property.
    /// </summary>
    private ContentLine2 ReadContentLine(BTreeIndex index, ushort type, uint value, long key, StreamSet set)
    {
        Permissions2 permissions = Permissions2.ReadWrite;
        byte[] data = this.ReadPropertyData(index, type, value, set);
        if (data == null)
        {
            return null;
        }

        switch (type)
        {
            case 2:
                return new ContentLine2(key, permissions, BitConverter.ToInt16(data, 0));
            case 3:
                return new ContentLine2(key, permissions, BitConverter.ToInt32(data, 0));
            case 11:
                return new ContentLine2(key, permissions, data[0] != 0);
            case 20:
                return new ContentLine2(key, permissions, BitConverter.ToInt64(data, 0));
            case 30:
                if (key == 3604510L)
                {
                    return new ContentLine2(key, permissions, this.DecodeText(data, false));
                }
                return new ContentLine2(key, permissions, Encoding.Default.GetString(data));
            case 31:
                if (key == 3604511L)
                {
                    return new ContentLine2(key, permissions, this.DecodeText(data, true));
                }
                return new ContentLine2(key, permissions, Encoding.Unicode.GetString(data));
            case 64:
                long fileTime = BitConverter.ToInt64(data, 0);
                return new ContentLine2(key, permissions, DateTime.FromFileTime(fileTime));
            default:
                return new ContentLine2(key, permissions, data);
        }
    }

    /// <summary>
    /// Decides where a value lives from its type and from the NodeKind of value. Types 2, 3, 4, 10
    /// and 11 are held in value itself. Every other type is read from the heap when
    /// NodeId(value).NodeKind is 0, and from a subnode otherwise.
    /// </summary>
    private byte[] ReadPropertyData(BTreeIndex index, ushort type, uint value, StreamSet set)
    {
        ValueKind2 kind;
        switch (type)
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
                kind = new NodeId(value).NodeKind == 0 ? ValueKind2.HeapFixed : ValueKind2.SubNodeFixed;
                break;
            default:
                kind = new NodeId(value).NodeKind == 0 ? ValueKind2.Heap : ValueKind2.SubNode;
                break;
        }

        switch (kind)
        {
            case ValueKind2.Inline:
                // The 32-bit value is widened to long and returned as 8 bytes, so value 7 yields 7
                // followed by seven zero bytes. Each caller reads only as many bytes as the type
                // needs.
                return BitConverter.GetBytes((long)value);
            case ValueKind2.HeapFixed:
            case ValueKind2.Heap:
                return index.Source.ReadBytes(new PropertyTag(value));
            // The subnode id comes from Decoder2 over value. The search starts at set.MiniFat
            // inside a subnode set, or else at the Next reference of the index entry for the
            // heap's node. Kinds not handled here return null.
            case ValueKind2.SubNode:
                NodeId subnode = new Decoder2(value).Nid;
                EntryRecord2 entry = this.pageFile.FindEntry(index.Source.Nid);
                BlockReference reference;
                if (set == null)
                {
                    reference = entry.Next;
                }
                else
                {
                    reference = set.MiniFat;
                }
                return this.ReadSubnodeData(reference, subnode);
            default:
                return null;
        }
    }

    /// <summary>
    /// Applies ByteUtil.Combine with the store's encryption value, then decodes as UTF-16 when
    /// unicode is true and as ASCII otherwise.
    /// </summary>
    private string DecodeText(byte[] data, bool unicode)
    {
        byte[] decoded = ByteUtil.Combine(data, this.Encryption);
        if (!unicode)
        {
            return Encoding.ASCII.GetString(decoded);
        }

        return Encoding.Unicode.GetString(decoded);
    }

    /// <summary>
    /// Uses the same depth-first search as EnumerateRecords. A matching data block is returned
    /// directly, and a chain is reassembled by ReadChunkData; a match of any other kind lets the
    /// search go on. Returns null if nothing matches.
    /// </summary>
    private byte[] ReadSubnodeData(BlockReference reference, NodeId id)
    {
        Chunk chunk = this.OpenEntry(reference);

        if (chunk.Kind == FilterOperator.SubnodeLeaf)
        {
            EntryTable table = (EntryTable)chunk;
            foreach (StreamSet item in table.Items)
            {
                if (item.Start.Packed != id.Packed)
                {
                    continue;
                }

                Chunk node = this.OpenEntry(item.Fat);
                switch (node.Kind)
                {
                    case FilterOperator.Data:
                        return ((StorageBlock)node).Data;
                    case FilterOperator.Chain:
                    case FilterOperator.ChainOfChains:
                        return this.ReadChunkData(node);
                }
            }
        }
        else if (chunk.Kind == FilterOperator.SubnodeIntermediate)
        {
            Collection2 sections = (Collection2)chunk;
            foreach (SectionPair section in sections.Sections)
            {
                byte[] result = this.ReadSubnodeData(section.Sequence, id);
                if (result != null)
                {
                    return result;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Joins a chain's data in reference order. A Chain references data blocks, each located and
    /// read in turn. A ChainOfChains references chains, each expanded by recursion. Blocks of 10
    /// and 4 bytes give a 14-byte result. Any other kind returns null.
    /// </summary>
    private byte[] ReadChunkData(Chunk chunk)
    {
        byte[] data = null;
        byte[] result = null;

        if (chunk.Kind == FilterOperator.Chain)
        {
            BlockChain chain = (BlockChain)chunk;
            foreach (BlockReference reference in chain.Blocks)
            {
                LocatorRecord locator = this.pageFile.FindRecord(reference);
                Chunk node = this.pageFile.ReadNode(locator);
                if (node.Kind == FilterOperator.Data)
                {
                    data = ((StorageBlock)node).Data;
                }

                if (result != null)
                {
                    result = ByteUtil.Combine(result, data);
                }
                else
                {
                    result = data;
                }
            }

            return result;
        }

        if (chunk.Kind == FilterOperator.ChainOfChains)
        {
            BlockChainWriter chains = (BlockChainWriter)chunk;
            foreach (BlockReference reference in chains.Entries)
            {
                Chunk node = this.OpenEntry(reference);
                data = this.ReadChunkData(node);

                if (result != null)
                {
                    result = ByteUtil.Combine(result, data);
                }
                else
                {
                    result = data;
                }
            }

            return result;
        }

        return null;
    }

    /// <summary>
    /// Releases the page file and tells the GC that no finalizer run is needed.
    /// </summary>
    public void Dispose()
    {
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The page file is disposed only when disposing is true, but the field is cleared either way.
    /// A later call finds it null and disposes nothing, and any member that uses pageFile
    /// afterwards meets the null field.
    /// </summary>
    protected void ReleaseResources(bool disposing)
    {
        if (disposing)
        {
            if (this.pageFile != null)
            {
                this.pageFile.Dispose();
            }
        }

        this.pageFile = null;
    }
}
