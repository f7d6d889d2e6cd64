/*
 * Reads and writes the node, block, heap and table structures of a PST file, and everything goes
 * through one BlockStore held in mNdbLayer. Reads follow node id to node record to block
 * descriptor to block. Heap pages are then parsed into property contexts and tables, and subnode
 * trees are walked recursively over SL and SI blocks with a visited set so that a block repeated
 * in the tree is not read twice. Writes pass a property bag through NodeWriter, write any subnode
 * block first, save the data block, and then insert or update the node record. Folder changes also
 * rewrite the parent folder's node and its hierarchy-table row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using RenvoNex.Implementation.Parsing.Outlook.Message;
using RenvoNex.Implementation.Parsing.Outlook.Pst;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ltp.Structures.Enums;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.Enums;
using RenvoNex.Outlook;

/// <summary>
/// Provides low level operations to operate a pst file.
/// </summary>
internal class PstContainer : IDisposable
{
    /// <summary>
    /// The single block store used by every read and write in the class. The container owns it:
    /// Dispose disposes it and sets the field to null.
    /// </summary>
    private BlockStore mNdbLayer;

    /// <summary>
    /// Initializes a new instance of the <see cref="T:PstContainer"/> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public PstContainer(Stream stream)
    {
        // The block store is built directly over the caller's stream, so the stream has to stay
        // open for the lifetime of this container.
        mNdbLayer = new BlockStore(stream);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:PstContainer"/> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="version">The version.</param>
    public PstContainer(Stream stream, FileFormatVersion version)
    {
        // Same as the one-argument constructor, except that the given format version is handed to
        // the block store.
        mNdbLayer = new BlockStore(stream, version);
    }

    /// <summary>
    /// Gets the node data layer.
    /// </summary>
    /// <value>The node data layer.</value>
    internal BlockStore NodeDatabaseLayer
    {
        // Exposes the same store held in mNdbLayer. Members below use this property and the field
        // interchangeably.
        get
        {
            return mNdbLayer;
        }
    }

    /// <summary>
    /// Gets the format version of the pst file.
    /// </summary>
    /// <value>The format version.</value>
    internal FileFormatVersion FormatVersion
    {
        // Used as the version stamped on node records written by InsertNode and UpdateNode-style
        // paths, and by DecodeString. CreateEmptyNode and CreateTable use Unicode regardless of
        // this value.
        get { return this.NodeDatabaseLayer.FormatVersion; }
    }

    /// <summary>
    /// Gets the file format.
    /// </summary>
    /// <value>The file format.</value>
    internal FileFormat FileFormat
    {
        get { return this.NodeDatabaseLayer.FileFormat; }
    }

    /// <summary>
    /// Alias for Dispose. After Close the container cannot be used again, because the block store
    /// field is cleared.
    /// </summary>
    public void Close()
    {
        Dispose();
    }

    /// <summary>
    /// Two lookups are needed: the node id resolves to a node record, and that record's data block
    /// id is then resolved and read through ReadBlock.
    /// </summary>
    public Block2 ReadNodeBlock(NodeId2 nodeId)
    {
        NodeRecord record = mNdbLayer.FindNode(nodeId);
        return ReadBlock(record.DataBlockId);
    }

    /// <summary>
    /// A block id is first mapped to its descriptor, which tells the store where and how to read
    /// the block. Both steps are needed for every block read in this class except the X-block path
    /// in ReadTreeData, which repeats them inline.
    /// </summary>
    public Block2 ReadBlock(BlockId blockId)
    {
        BlockDescriptor descriptor = mNdbLayer.FindBlock(blockId);
        return mNdbLayer.ReadBlock(descriptor);
    }

    /// <summary>
    /// Parses a heap header from the start of a data block. The block must be at least 12 bytes
    /// long, because the fill-level word is read from bytes 8 to 11.
    /// </summary>
    public HeapHeader ReadHeapHeader(DataBlock2 block)
    {
        byte[] data = block.Data;
        // Bytes 0 to 1 (a ushort), byte 3 (the client signature) and bytes 4 to 7 (a uint) go into
        // the header. The uint is passed as the first constructor argument and the ushort as the
        // third.
        HeapHeader header = new HeapHeader(BitConverter.ToUInt32(data, 4), (ClientSignature)data[3], BitConverter.ToUInt16(data, 0));
        // The 32-bit word packs one 4-bit fill level per slot, with the lowest nibble first.
        uint fillLevels = BitConverter.ToUInt32(data, 8);
        for (int i = 0; i < header.FillLevels.Length; i++)
        {
            // Each pass masks the low nibble and then shifts it away. For example, 0x21 gives
            // level 1 for slot 0 and level 2 for slot 1. Slots beyond the eighth would read zero
            // once all 32 bits are consumed.
            header.FillLevels[i] = (FillLevel)(int)(fillLevels & 15u);
            fillLevels >>= 4;
        }
        return header;
    }

    /// <summary>
    /// Parses a heap page map. After a leading ushort come 64 bytes, and each byte holds two 4-bit
    /// fill levels, so 128 levels are filled in total.
    /// </summary>
    public TableContext ReadHeapPageMap(DataBlock2 block)
    {
        // The leading ushort at bytes 0 to 1 is passed to the constructor. The levels copied next
        // start at byte 2, so the block needs at least 66 bytes.
        TableContext pageMap = new TableContext(BitConverter.ToUInt16(block.Data, 0));
        byte[] levels = new byte[64];
        // The copy is needed because the loop shifts bytes in place, and it keeps the block's own
        // buffer unchanged.
        Buffer.BlockCopy(block.Data, 2, levels, 0, levels.Length);
        int index = 0;
        for (int i = 0; i < levels.Length; i++)
        {
            // The low nibble goes first and the high nibble second. For example, byte 0x3A yields
            // level 10 at index 2i and level 3 at index 2i+1.
            pageMap.FillLevels[index] = (FillLevel)(levels[i] & 15);
            levels[i] = (byte)(levels[i] >> 4);
            index++;
            pageMap.FillLevels[index] = (FillLevel)(levels[i] & 15);
            levels[i] = (byte)(levels[i] >> 4);
            index++;
        }
        return pageMap;
    }

    /// <summary>
    /// Only the first ushort of the block is read. The rest of the block is ignored here.
    /// </summary>
    public TagHolder ReadPageTag(DataBlock2 block)
    {
        TagHolder tag = new TagHolder(BitConverter.ToUInt16(block.Data, 0));
        return tag;
    }

    /// <summary>
    /// Reads the allocation index stored at the header's page-map offset. Both range checks throw
    /// InvalidDataException instead of letting BitConverter run past the end of the buffer.
    /// </summary>
    public IndexArray ReadPageIndex(DataBlock2 block, BlockBase header)
    {
        ushort offset = header.PageMapOffset;
        // The index begins with two ushorts, so at least 4 bytes must remain after the offset.
        if (offset + 4 > block.Data.Length)
            throw new InvalidDataException("The page map offset is out of range.");
        // Everything from the offset to the end of the block is copied, so the indices used below
        // are relative to the page map.
        byte[] data = new byte[block.Data.Length - offset];
        Buffer.BlockCopy(block.Data, offset, data, 0, data.Length);
        // The ushort at +2 becomes the first constructor argument and the ushort at +0 the second.
        // The size of Items comes from the constructor.
        IndexArray index = new IndexArray(BitConverter.ToUInt16(data, 2), BitConverter.ToUInt16(data, 0));
        // The check is computed in long so that a large item count cannot overflow. For example,
        // offset 100 in a 120-byte block leaves 20 bytes, which allows at most (20 - 4) / 2 = 8
        // entries.
        if (4 + (long)index.Items.Length * 2 > data.Length)
            throw new InvalidDataException("The page map entry count is out of range.");
        for (int i = 0; i < index.Items.Length; i++)
        {
            index.Items[i] = BitConverter.ToUInt16(data, 4 + i * 2);
        }
        return index;
    }

    /// <summary>
    /// Public entry point. Each search starts with a fresh visited set, so results never depend on
    /// earlier calls.
    /// </summary>
    public NodeWriter FindSubNode(BlockId subNodeBlockId, NodeId2 nodeId)
    {
        return FindSubNode(subNodeBlockId, nodeId, new HashSet<ulong>());
    }

    /// <summary>
    /// Depth-first search of a subnode tree. SL blocks are leaves listing subnode entries, SI
    /// blocks list child subnode blocks, and any other block type ends the search with null. The
    /// first matching entry found in tree order wins.
    /// </summary>
    private NodeWriter FindSubNode(BlockId subNodeBlockId, NodeId2 nodeId, HashSet<ulong> visited)
    {
        // The masked block id is recorded before reading. Meeting the same block again returns
        // null, which stops both cycles and repeated work.
        if (!visited.Add((ulong)subNodeBlockId.GetMaskedId()))
            return null;
        Block2 block = ReadBlock(subNodeBlockId);
        // The cast goes through object because Block2 and BlockTable are not related at compile
        // time. It is chosen only by the block's Type, so the Type must agree with the block's
        // real class.
        if (block.Type == BlockType.SlBlock)
        {
            BlockTable table = (BlockTable)(object)block;
            foreach (NdbRoots entry in table.Blocks)
            {
                // The match uses the full node id value, both index and type, unlike
                // FindSubNodeTable, which matches on type only.
                if (entry.Index.Value != nodeId.Value)
                    continue;

                Block2 dataBlock = ReadBlock(entry.BlockTree);
                PropertyContext2 context = new PropertyContext2(entry.Index, this, dataBlock);
                // The property context is rooted at the heap header's RootId, and the entry is
                // passed on so that the returned writer knows which subnode it belongs to.
                PropertyContext propertyContext = new PropertyContext(context, ((HeapHeader)(object)context.Heap.Header).RootId);
                return new NodeWriter(propertyContext, entry, mNdbLayer);
            }
            return null;
        }

        // Children are searched in record order, and the visited set is shared so that a block
        // reached through two SI records is read once.
        if (block.Type == BlockType.SiBlock)
        {
            IndexBlock indexBlock = (IndexBlock)(object)block;
            foreach (BlockRecord record in indexBlock.Records)
            {
                // The first non-null result ends the search. A null from one branch only means
                // that the node was not found there.
                NodeWriter result = FindSubNode(record.ChildBlockId, nodeId, visited);
                if (result != null)
                    return result;
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the first subnode table of a given node type, using the same tree walk as FindSubNode.
    /// </summary>
    public NodeIndex FindSubNodeTable(BlockId subNodeBlockId, NidType nidType)
    {
        return FindSubNodeTable(subNodeBlockId, nidType, new HashSet<ulong>());
    }

    /// <summary>
    /// Same traversal and cycle rule as FindSubNode. It differs only in how a leaf entry is chosen
    /// and in wrapping the result as a NodeIndex table.
    /// </summary>
    private NodeIndex FindSubNodeTable(BlockId subNodeBlockId, NidType nidType, HashSet<ulong> visited)
    {
        if (!visited.Add((ulong)subNodeBlockId.GetMaskedId()))
            return null;
        Block2 block = ReadBlock(subNodeBlockId);
        if (block.Type == BlockType.SlBlock)
        {
            BlockTable table = (BlockTable)(object)block;
            foreach (NdbRoots entry in table.Blocks)
            {
                // Only the node type is compared. If a tree has several subnodes of this type, the
                // first in tree order is returned.
                if (entry.Index.Type != nidType)
                    continue;

                Block2 dataBlock = ReadBlock(entry.BlockTree);
                PropertyContext2 context = new PropertyContext2(entry.Index, this, dataBlock);
                // The context, this container and the entry are all passed on, so the table can
                // read further data through this container.
                return new NodeIndex(context, this, entry);
            }
            return null;
        }

        if (block.Type == BlockType.SiBlock)
        {
            IndexBlock indexBlock = (IndexBlock)(object)block;
            foreach (BlockRecord record in indexBlock.Records)
            {
                NodeIndex result = FindSubNodeTable(record.ChildBlockId, nidType, visited);
                if (result != null)
                    return result;
            }
        }
        return null;
    }

    /// <summary>
    /// Opens a top-level node's property context. Unlike FindSubNode, no subnode entry is attached
    /// to the writer.
    /// </summary>
    public NodeWriter OpenNode(uint nodeId)
    {
        PropertyContext2 context = new PropertyContext2(nodeId, this);
        PropertyContext propertyContext = new PropertyContext(context, ((HeapHeader)(object)context.Heap.Header).RootId);
        return new NodeWriter(propertyContext, mNdbLayer);
    }

    /// <summary>
    /// Reads every property of either a top-level node (subNode null, using nodeId) or a subnode
    /// (using subNode, in which case nodeId is ignored). Properties whose value cannot be read are
    /// left out rather than added as empty values.
    /// </summary>
    public ExemptionKeyedCollection ReadProperties(uint nodeId, NdbRoots subNode)
    {
        ExemptionKeyedCollection properties = new ExemptionKeyedCollection();
        PropertyContext2 context;
        // A top-level node is located by its id in the store, while a subnode's data is read from
        // the block tree named in its entry.
        if (subNode == null)
        {
            context = new PropertyContext2(nodeId, this);
        }
        else
        {
            // The subnode's own data block is read here, and its context is built from that block
            // instead of from a node lookup.
            Block2 block = ReadBlock(subNode.BlockTree);
            context = new PropertyContext2(subNode.Index, this, block);
        }

        NodeId rootId = ((HeapHeader)(object)context.Heap.Header).RootId;
        PropertyContext propertyContext = new PropertyContext(context, rootId);
        // The B-tree header gives the root from which GetRecords enumerates every property record.
        NodeId treeRoot = propertyContext.BTreeHeader.Stamp();
        foreach (PropertyRecord record in propertyContext.GetRecords(treeRoot))
        {
            ushort propertyId = Convert.ToUInt16(record.Key);
            // Each record value is at least 6 bytes: a ushort value type at 0 and a 32-bit value
            // or reference at 2. The key is the property id.
            ushort type = BitConverter.ToUInt16((byte[])record.Value, 0);
            uint value = BitConverter.ToUInt32((byte[])record.Value, 2);
            long tag = ByteArrayHelper.MakeTag(propertyId, type);
            // The subnode entry is passed through so that values stored in subnodes are looked up
            // in this subnode's own tree, not in the top-level node's tree.
            OutlookProperty property = ReadProperty(propertyContext, type, value, tag, subNode);
            if (property != null)
                properties.Add(property);
        }
        return properties;
    }

    /// <summary>
    /// Public entry point that starts a fresh visited set for each call.
    /// </summary>
    public ExemptionKeyedCollection FindSubNodeProperties(BlockId subNodeBlockId, NodeId2 nodeId)
    {
        return FindSubNodeProperties(subNodeBlockId, nodeId, new HashSet<ulong>());
    }

    /// <summary>
    /// Same tree walk as FindSubNode, but it returns the matched subnode's properties read through
    /// ReadProperties instead of a writer.
    /// </summary>
    private ExemptionKeyedCollection FindSubNodeProperties(BlockId subNodeBlockId, NodeId2 nodeId, HashSet<ulong> visited)
    {
        if (!visited.Add((ulong)subNodeBlockId.GetMaskedId()))
            return null;
        Block2 block = ReadBlock(subNodeBlockId);
        if (block.Type == BlockType.SlBlock)
        {
            BlockTable table = (BlockTable)(object)block;
            foreach (NdbRoots entry in table.Blocks)
            {
                // A nodeId of 0 is passed because ReadProperties ignores it whenever a subnode
                // entry is supplied.
                if (entry.Index.Value == nodeId.Value)
                    return ReadProperties(0u, entry);
            }
            return null;
        }

        if (block.Type == BlockType.SiBlock)
        {
            IndexBlock indexBlock = (IndexBlock)(object)block;
            foreach (BlockRecord record in indexBlock.Records)
            {
                ExemptionKeyedCollection result = FindSubNodeProperties(record.ChildBlockId, nodeId, visited);
                if (result != null)
                    return result;
            }
        }
        return null;
    }

    /// <summary>
    /// Turns one table row into typed properties, every one marked readable and writable. Columns
    /// with no cell value are skipped.
    /// </summary>
    public ExemptionKeyedCollection ReadRowProperties(NodeIndex table, PropertyValueSource row)
    {
        ExemptionKeyedCollection properties = new ExemptionKeyedCollection();
        OutlookPropertyFlags flags = OutlookPropertyFlags.PROPATTR_READABLE | OutlookPropertyFlags.PROPATTR_WRITABLE;
        byte[] rowData = table.GetRowData(row.GetRowId());
        PropertyTag[] columns = table.Template.Columns;
        for (int i = 0; i < columns.Length; i++)
        {
            PropertyTag column = columns[i];
            // Columns with property id 26610 or 26611 are left out of the result. Every template
            // written below includes two columns at row offsets 0 and 4 with column indices 0 and
            // 1.
            if (column.GetPropertyId() == 26610 || column.GetPropertyId() == 26611)
                continue;

            // A null cell means the row has no value for this column, so no property is added.
            byte[] cell = table.GetCellValue(column, rowData);
            if (cell == null)
                continue;

            long tag = (long)column.GetData1();
            // The column's value type selects the conversion. Types 2, 3 and 20 become 16, 32 and
            // 64-bit integers, 11 becomes bool, 30 and 31 become ASCII and UTF-16 strings, and 64
            // is a FILETIME. Any other type keeps the raw bytes.
            switch ((int)column.GetValueType())
            {
                case 2:
                    properties.Add(new OutlookProperty(tag, flags, BitConverter.ToInt16(cell, 0)));
                    break;
                case 3:
                    properties.Add(new OutlookProperty(tag, flags, BitConverter.ToInt32(cell, 0)));
                    break;
                case 11:
                    // Only the first byte is tested, so any non-zero byte means true.
                    properties.Add(new OutlookProperty(tag, flags, cell[0] != 0));
                    break;
                case 20:
                    properties.Add(new OutlookProperty(tag, flags, BitConverter.ToInt64(cell, 0)));
                    break;
                case 30:
                    properties.Add(new OutlookProperty(tag, flags, Encoding.ASCII.GetString(cell)));
                    break;
                case 31:
                    properties.Add(new OutlookProperty(tag, flags, Encoding.Unicode.GetString(cell)));
                    break;
                case 64:
                    // The FILETIME is converted with FromFileTime, which returns a local time, not
                    // a UTC DateTime.
                    properties.Add(new OutlookProperty(tag, flags, DateTime.FromFileTime(BitConverter.ToInt64(cell, 0))));
                    break;
                default:
                    properties.Add(new OutlookProperty(tag, flags, cell));
                    break;
            }
        }
        return properties;
    }

    /// <summary>
    /// Returns the raw bytes of one property of a top-level node, or null if the node has no
    /// property with this tag. The search is linear over all records and stops at the first match.
    /// </summary>
    public byte[] ReadPropertyValue(uint nodeId, long tag)
    {
        PropertyContext2 context = new PropertyContext2(nodeId, this);
        NodeId rootId = ((HeapHeader)(object)context.Heap.Header).RootId;
        PropertyContext propertyContext = new PropertyContext(context, rootId);
        NodeId treeRoot = propertyContext.BTreeHeader.Stamp();
        foreach (PropertyRecord record in propertyContext.GetRecords(treeRoot))
        {
            ushort propertyId = Convert.ToUInt16(record.Key);
            ushort type = BitConverter.ToUInt16((byte[])record.Value, 0);
            uint value = BitConverter.ToUInt32((byte[])record.Value, 2);
            // The tag is rebuilt from the record's id and type in the same way as in
            // ReadProperties, so both the property id and the value type must match.
            if (tag == ByteArrayHelper.MakeTag(propertyId, type))
                return ReadValue(propertyContext, type, value, null);
        }
        return null;
    }

    /// <summary>
    /// Opens a top-level node as a table. Callers below use it to open the fixed template nodes and
    /// the per-folder hierarchy and contents tables.
    /// </summary>
    public NodeIndex OpenTable(NodeId2 nodeId)
    {
        PropertyContext2 context = new PropertyContext2(nodeId, this);
        return new NodeIndex(context, this);
    }

    /// <summary>
    /// Returns the node record's subnode block id. This block is the root that FindSubNode and the
    /// related methods walk.
    /// </summary>
    public BlockId GetSubNodeBlockId(NodeId2 nodeId)
    {
        return mNdbLayer.FindNode(nodeId).SubnodeBlockId;
    }

    /// <summary>
    /// Inserts a record with zero data and subnode block ids, so the node exists but has no content
    /// yet.
    /// </summary>
    public void CreateEmptyNode(uint nodeId)
    {
        NodeDatabaseLayer.InsertNode(new NodeRecord(nodeId, 0ul, 0ul, 0u, FileFormatVersion.Unicode));
    }

    /// <summary>
    /// Registers a node under a parent with zero for both remaining arguments. What registering
    /// does is decided by the block store.
    /// </summary>
    public void RegisterNode(uint nodeId, uint parentId)
    {
        NodeDatabaseLayer.RegisterNode(nodeId, parentId, 0u, 0ul);
    }

    /// <summary>
    /// Same as the overload above, but registers by index and node type instead of under a parent.
    /// </summary>
    public void RegisterNode(uint index, NidType type)
    {
        NodeDatabaseLayer.RegisterNode(index, type, 0u, 0ul);
    }

    /// <summary>
    /// Creates a folder node and its three table nodes, and marks the parent as having subfolders.
    /// On return, the folder's new node id has been written into the caller's property bag as its
    /// row id.
    /// </summary>
    public void CreateFolder(PropertyBag2 properties, OutlookFolder parentFolder)
    {
        NodeWriter writer = new NodeWriter(properties, this);
        // The folder's properties are saved first, and AddNode assigns the folder id under the
        // parent, which is why that id is only known after this call.
        NodeId2 folderId = NodeDatabaseLayer.AddNode(writer.Save(), NidType.NID_TYPE_NORMAL_FOLDER, parentFolder.Nid, 0ul);
        // The hierarchy and associated-contents tables are registered with fixed indices, while
        // the contents table is handled by the branch below.
        RegisterNode(1549u, NidType.NID_TYPE_HIERARCHY_TABLE);
        // If the folder's property under tag 907214879 reads "IPF.Appointment", a fresh
        // contents-table id is allocated and given the larger appointment layout. Otherwise the
        // contents table is registered with its fixed index like the other two tables.
        if (properties.Contains(907214879L) && properties.Get(907214879L).ReadStringValue() == "IPF.Appointment")
        {
            mNdbLayer.IncrementNodeIndex(NidType.NID_TYPE_CONTENTS_TABLE);
            WriteAppointmentContentsTemplate(mNdbLayer.GetLastNodeId(NidType.NID_TYPE_CONTENTS_TABLE).Value);
        }
        else
        {
            RegisterNode(1550u, NidType.NID_TYPE_CONTENTS_TABLE);
        }
        RegisterNode(1551u, NidType.NID_TYPE_ASSOC_CONTENTS_TABLE);

        // The parent's subfolders flag is only rewritten when it is currently false. This saves a
        // node rewrite and a hierarchy-row update when the parent already has subfolders.
        bool hasSubfolders = parentFolder.Properties.Get(ConstantHolder.Subfolders).ReadBoolean();
        if (!hasSubfolders)
        {
            SetSubfoldersFlag(parentFolder.Nid, parentFolder.Properties, 1);
        }
        // The 4 bytes of the new folder id value are stored under the row-id tag, so the caller
        // can use the bag as the folder's table row.
        properties.Set(ConstantHolder.LtpRowId, new MapiProperty(ConstantHolder.LtpRowId, BitConverter.GetBytes(folderId.Value)));
    }

    /// <summary>
    /// Writes a table node whose heap holds only the fixed tree header and the template's bytes. It
    /// is used by every template writer below.
    /// </summary>
    public void WriteTableTemplate(uint nodeId, PropertyTemplate template)
    {
        // These 8 bytes are written unchanged as the first heap entry, ahead of the template
        // itself.
        byte[] treeHeader = new byte[] { 181, 4, 4, 0, 0, 0, 0, 0 };
        HeapHeader header = new HeapHeader(64u, ClientSignature.TypeTC, 12);
        IndexArray allocations = new IndexArray(0, 0);
        // The first allocation slot starts at the header's page-map offset, before any entries are
        // added.
        allocations.Items[0] = (uint)header.PageMapOffset;
        HeapPage page = new HeapPage(0, header, allocations, new Dictionary<NodeId, byte[]>());
        // The order of AddEntry calls decides the order of entries on the page: tree header first,
        // template second.
        page.AddEntry(treeHeader);
        page.AddEntry(template.ToBytes());
        NodeDatabaseLayer.WriteNode(page.ToBytes(false), new NodeId2(nodeId), null, null);
    }

    /// <summary>
    /// In every template below, the second and third PropertyTag arguments act as a row byte offset
    /// and a width. GroupOffsets[0] and [1] mark the end of the 4 and 8-byte columns, [2] marks the
    /// end of the 1-byte columns, and [3] adds one byte per eight columns, rounded up.
    /// </summary>
    public void WriteFolderTemplate(uint nodeId)
    {
        PropertyTemplate template = new PropertyTemplate(6, 32u, 0u);
        // All six columns are 4 bytes wide, at offsets 0 to 20, so the wide groups end at 24. With
        // no 1-byte columns, [2] is also 24, and [3] is 24 + 1 = 25.
        template.GroupOffsets[0] = 24;
        template.GroupOffsets[1] = 24;
        template.GroupOffsets[2] = 24;
        template.GroupOffsets[3] = 25;
        // The columns are listed in ascending tag order, as in every template here. The fourth
        // argument gives each column a distinct index from 0 to count - 1.
        template.Columns[0] = new PropertyTag(236978179u, 12, 4, 3);
        template.Columns[1] = new PropertyTag(923009055u, 20, 4, 5);
        template.Columns[2] = new PropertyTag(923074563u, 16, 4, 4);
        template.Columns[3] = new PropertyTag(923467779u, 8, 4, 2);
        template.Columns[4] = new PropertyTag(1743912963u, 0, 4, 0);
        template.Columns[5] = new PropertyTag(1743978499u, 4, 4, 1);
        WriteTableTemplate(nodeId, template);
    }

    /// <summary>
    /// Fourteen columns: the 4-byte ones end at 48, the 1-byte ones sit at 48 and 49 (so [2] is
    /// 50), and [3] is 50 + 2 = 52.
    /// </summary>
    public void WriteMessageTemplate(uint nodeId)
    {
        PropertyTemplate template = new PropertyTemplate(14, 32u, 0u);
        template.GroupOffsets[0] = 48;
        template.GroupOffsets[1] = 48;
        template.GroupOffsets[2] = 50;
        template.GroupOffsets[3] = 52;
        template.Columns[0] = new PropertyTag(202702851u, 24, 4, 7);
        template.Columns[1] = new PropertyTag(235864075u, 48, 1, 2);
        template.Columns[2] = new PropertyTag(267976962u, 32, 4, 9);
        template.Columns[3] = new PropertyTag(268304387u, 36, 4, 10);
        template.Columns[4] = new PropertyTag(268370178u, 16, 4, 5);
        template.Columns[5] = new PropertyTag(805371935u, 20, 4, 6);
        template.Columns[6] = new PropertyTag(805437471u, 8, 4, 3);
        template.Columns[7] = new PropertyTag(805503007u, 12, 4, 4);
        template.Columns[8] = new PropertyTag(806027522u, 28, 4, 8);
        template.Columns[9] = new PropertyTag(956301315u, 40, 4, 11);
        template.Columns[10] = new PropertyTag(973013023u, 44, 4, 13);
        template.Columns[11] = new PropertyTag(977272843u, 49, 1, 12);
        template.Columns[12] = new PropertyTag(1743912963u, 0, 4, 0);
        template.Columns[13] = new PropertyTag(1743978499u, 4, 4, 1);
        WriteTableTemplate(nodeId, template);
    }

    /// <summary>
    /// Nineteen columns: the 4 and 8-byte ones end at 72, the 1-byte ones take 72 to 74 (so [2] is
    /// 75), and [3] is 75 + 3 = 78.
    /// </summary>
    public void WriteSearchContentsTemplate(uint nodeId)
    {
        PropertyTemplate template = new PropertyTemplate(19, 32u, 0u);
        template.GroupOffsets[0] = 72;
        template.GroupOffsets[1] = 72;
        template.GroupOffsets[2] = 75;
        template.GroupOffsets[3] = 78;
        template.Columns[0] = new PropertyTag(1507331u, 28, 4, 7);
        template.Columns[1] = new PropertyTag(1703967u, 20, 4, 5);
        template.Columns[2] = new PropertyTag(3538947u, 60, 4, 16);
        template.Columns[3] = new PropertyTag(3604511u, 36, 4, 9);
        template.Columns[4] = new PropertyTag(4325407u, 32, 4, 8);
        template.Columns[5] = new PropertyTag(5701643u, 72, 1, 14);
        template.Columns[6] = new PropertyTag(5767179u, 73, 1, 15);
        template.Columns[7] = new PropertyTag(235077663u, 56, 4, 13);
        template.Columns[8] = new PropertyTag(235143199u, 52, 4, 12);
        template.Columns[9] = new PropertyTag(235208735u, 12, 4, 3);
        template.Columns[10] = new PropertyTag(235274304u, 40, 8, 10);
        template.Columns[11] = new PropertyTag(235339779u, 24, 4, 6);
        template.Columns[12] = new PropertyTag(235405315u, 48, 4, 11);
        template.Columns[13] = new PropertyTag(236388355u, 16, 4, 4);
        template.Columns[14] = new PropertyTag(237633547u, 74, 1, 17);
        template.Columns[15] = new PropertyTag(805830720u, 64, 8, 18);
        template.Columns[16] = new PropertyTag(1743847427u, 8, 4, 2);
        template.Columns[17] = new PropertyTag(1743912963u, 0, 4, 0);
        template.Columns[18] = new PropertyTag(1743978499u, 4, 4, 1);
        WriteTableTemplate(nodeId, template);
    }

    /// <summary>
    /// Fifteen columns: the wide ones end at 56, one 1-byte column sits at 56 (so [2] is 57), and
    /// [3] is 57 + 2 = 59.
    /// </summary>
    public void WriteRecipientTemplate(uint nodeId)
    {
        PropertyTemplate template = new PropertyTemplate(15, 32u, 0u);
        template.GroupOffsets[0] = 56;
        template.GroupOffsets[1] = 56;
        template.GroupOffsets[2] = 57;
        template.GroupOffsets[3] = 59;
        template.Columns[0] = new PropertyTag(1703967u, 12, 4, 3);
        template.Columns[1] = new PropertyTag(235339779u, 16, 4, 4);
        template.Columns[2] = new PropertyTag(236388355u, 8, 4, 2);
        template.Columns[3] = new PropertyTag(805371935u, 20, 4, 5);
        template.Columns[4] = new PropertyTag(1743912963u, 0, 4, 0);
        template.Columns[5] = new PropertyTag(1743978499u, 4, 4, 1);
        template.Columns[6] = new PropertyTag(1744830495u, 44, 4, 11);
        template.Columns[7] = new PropertyTag(1745027083u, 56, 1, 12);
        template.Columns[8] = new PropertyTag(1745162243u, 48, 4, 13);
        template.Columns[9] = new PropertyTag(1747910687u, 52, 4, 14);
        template.Columns[10] = new PropertyTag(1879244803u, 24, 4, 6);
        template.Columns[11] = new PropertyTag(1879310594u, 28, 4, 7);
        template.Columns[12] = new PropertyTag(1879376130u, 32, 4, 8);
        template.Columns[13] = new PropertyTag(1879441439u, 36, 4, 9);
        template.Columns[14] = new PropertyTag(1879506947u, 40, 4, 10);
        WriteTableTemplate(nodeId, template);
    }

    /// <summary>
    /// Twenty-seven columns: the wide ones end at 116, the 1-byte ones take 116 and 117 (so [2] is
    /// 118), and [3] is 118 + 4 = 122, because 27 columns need four bytes at one per eight.
    /// </summary>
    public void WriteContentsTemplate(uint nodeId)
    {
        PropertyTemplate template = new PropertyTemplate(27, 32u, 0u);
        template.GroupOffsets[0] = 116;
        template.GroupOffsets[1] = 116;
        template.GroupOffsets[2] = 118;
        template.GroupOffsets[3] = 122;
        template.Columns[0] = new PropertyTag(1507331u, 20, 4, 5);
        template.Columns[1] = new PropertyTag(1703967u, 12, 4, 3);
        template.Columns[2] = new PropertyTag(3538947u, 60, 4, 15);
        template.Columns[3] = new PropertyTag(3604511u, 28, 4, 7);
        template.Columns[4] = new PropertyTag(3735616u, 40, 8, 9);
        template.Columns[5] = new PropertyTag(4325407u, 24, 4, 6);
        template.Columns[6] = new PropertyTag(5701643u, 116, 1, 13);
        template.Columns[7] = new PropertyTag(5767179u, 117, 1, 14);
        template.Columns[8] = new PropertyTag(7340063u, 68, 4, 17);
        template.Columns[9] = new PropertyTag(7405826u, 72, 4, 18);
        template.Columns[10] = new PropertyTag(235077663u, 56, 4, 12);
        template.Columns[11] = new PropertyTag(235143199u, 52, 4, 11);
        template.Columns[12] = new PropertyTag(235274304u, 32, 8, 8);
        template.Columns[13] = new PropertyTag(235339779u, 16, 4, 4);
        template.Columns[14] = new PropertyTag(235405315u, 48, 4, 10);
        template.Columns[15] = new PropertyTag(236388355u, 8, 4, 2);
        template.Columns[16] = new PropertyTag(238027010u, 88, 4, 21);
        template.Columns[17] = new PropertyTag(238223380u, 92, 8, 22);
        template.Columns[18] = new PropertyTag(238289154u, 100, 4, 23);
        template.Columns[19] = new PropertyTag(238551043u, 112, 4, 26);
        template.Columns[20] = new PropertyTag(238813442u, 108, 4, 25);
        template.Columns[21] = new PropertyTag(238878978u, 104, 4, 24);
        template.Columns[22] = new PropertyTag(278331395u, 64, 4, 16);
        template.Columns[23] = new PropertyTag(805830720u, 80, 8, 20);
        template.Columns[24] = new PropertyTag(1707474947u, 76, 4, 19);
        template.Columns[25] = new PropertyTag(1743912963u, 0, 4, 0);
        template.Columns[26] = new PropertyTag(1743978499u, 4, 4, 1);
        WriteTableTemplate(nodeId, template);
    }

    /// <summary>
    /// Used by CreateFolder for appointment folders. Seventy columns: the wide ones end at 292, and
    /// ten 1-byte columns take 292 to 301 (so [2] is 302). [3] is 302 + 9 = 311, since 70 / 8
    /// rounds up to 9.
    /// </summary>
    public void WriteAppointmentContentsTemplate(uint nodeId)
    {
        PropertyTemplate template = new PropertyTemplate(70, 32u, 0u);
        // When adding a column, keep the offsets from overlapping and recompute all four group
        // offsets, because the row width follows from them.
        template.GroupOffsets[0] = 292;
        template.GroupOffsets[1] = 292;
        template.GroupOffsets[2] = 302;
        template.GroupOffsets[3] = 311;
        template.Columns[0] = new PropertyTag(1507331u, 20, 4, 5);
        template.Columns[1] = new PropertyTag(1703967u, 12, 4, 3);
        template.Columns[2] = new PropertyTag(3145792u, 272, 8, 64);
        template.Columns[3] = new PropertyTag(3538947u, 60, 4, 15);
        template.Columns[4] = new PropertyTag(3604511u, 28, 4, 7);
        template.Columns[5] = new PropertyTag(3735616u, 40, 8, 9);
        template.Columns[6] = new PropertyTag(4325407u, 24, 4, 6);
        template.Columns[7] = new PropertyTag(5701643u, 292, 1, 13);
        template.Columns[8] = new PropertyTag(5767179u, 293, 1, 14);
        template.Columns[9] = new PropertyTag(6488075u, 299, 1, 63);
        template.Columns[10] = new PropertyTag(7340063u, 68, 4, 17);
        template.Columns[11] = new PropertyTag(7405826u, 72, 4, 18);
        template.Columns[12] = new PropertyTag(235077663u, 56, 4, 12);
        template.Columns[13] = new PropertyTag(235143199u, 52, 4, 11);
        template.Columns[14] = new PropertyTag(235274304u, 32, 8, 8);
        template.Columns[15] = new PropertyTag(235339779u, 16, 4, 4);
        template.Columns[16] = new PropertyTag(235405315u, 48, 4, 10);
        template.Columns[17] = new PropertyTag(236388355u, 8, 4, 2);
        template.Columns[18] = new PropertyTag(237699075u, 244, 4, 55);
        template.Columns[19] = new PropertyTag(238027010u, 88, 4, 21);
        template.Columns[20] = new PropertyTag(238223380u, 92, 8, 22);
        template.Columns[21] = new PropertyTag(238289154u, 100, 4, 23);
        template.Columns[22] = new PropertyTag(238551043u, 112, 4, 26);
        template.Columns[23] = new PropertyTag(238813442u, 108, 4, 25);
        template.Columns[24] = new PropertyTag(238878978u, 104, 4, 24);
        template.Columns[25] = new PropertyTag(245497859u, 256, 4, 58);
        template.Columns[26] = new PropertyTag(271908895u, 204, 4, 47);
        template.Columns[27] = new PropertyTag(276824067u, 128, 4, 30);
        template.Columns[28] = new PropertyTag(277872643u, 240, 4, 54);
        template.Columns[29] = new PropertyTag(278200323u, 236, 4, 53);
        template.Columns[30] = new PropertyTag(278331395u, 64, 4, 16);
        template.Columns[31] = new PropertyTag(805765184u, 148, 8, 35);
        template.Columns[32] = new PropertyTag(805830720u, 80, 8, 20);
        template.Columns[33] = new PropertyTag(806027522u, 200, 4, 46);
        template.Columns[34] = new PropertyTag(906100739u, 116, 4, 27);
        template.Columns[35] = new PropertyTag(1707474947u, 76, 4, 19);
        template.Columns[36] = new PropertyTag(1743912963u, 0, 4, 0);
        template.Columns[37] = new PropertyTag(1743978499u, 4, 4, 1);
        template.Columns[38] = new PropertyTag(1845559299u, 252, 4, 57);
        template.Columns[39] = new PropertyTag(2147680267u, 294, 1, 28);
        template.Columns[40] = new PropertyTag(2147811586u, 160, 4, 38);
        template.Columns[41] = new PropertyTag(2147876928u, 192, 8, 45);
        template.Columns[42] = new PropertyTag(2147942464u, 120, 8, 29);
        template.Columns[43] = new PropertyTag(2148008000u, 168, 8, 41);
        template.Columns[44] = new PropertyTag(2148073536u, 176, 8, 42);
        template.Columns[45] = new PropertyTag(2148139266u, 140, 4, 33);
        template.Columns[46] = new PropertyTag(2148532227u, 132, 4, 31);
        template.Columns[47] = new PropertyTag(2148597763u, 136, 4, 32);
        template.Columns[48] = new PropertyTag(2148794379u, 300, 1, 67);
        template.Columns[49] = new PropertyTag(2148859915u, 301, 1, 68);
        template.Columns[50] = new PropertyTag(2148925451u, 295, 1, 37);
        template.Columns[51] = new PropertyTag(2148991234u, 208, 4, 48);
        template.Columns[52] = new PropertyTag(2149056576u, 212, 8, 49);
        template.Columns[53] = new PropertyTag(2149187648u, 228, 8, 51);
        template.Columns[54] = new PropertyTag(2149253131u, 297, 1, 52);
        template.Columns[55] = new PropertyTag(2149449731u, 280, 4, 65);
        template.Columns[56] = new PropertyTag(2149842947u, 264, 4, 61);
        template.Columns[57] = new PropertyTag(2158362627u, 164, 4, 40);
        template.Columns[58] = new PropertyTag(2158694431u, 248, 4, 56);
        template.Columns[59] = new PropertyTag(2158821440u, 220, 8, 50);
        template.Columns[60] = new PropertyTag(2158952479u, 144, 4, 34);
        template.Columns[61] = new PropertyTag(2159017987u, 156, 4, 36);
        template.Columns[62] = new PropertyTag(2159083531u, 296, 1, 39);
        template.Columns[63] = new PropertyTag(2159149314u, 184, 4, 43);
        template.Columns[64] = new PropertyTag(2159214623u, 188, 4, 44);
        template.Columns[65] = new PropertyTag(2159280139u, 298, 1, 59);
        template.Columns[66] = new PropertyTag(2159345667u, 260, 4, 60);
        template.Columns[67] = new PropertyTag(2159411203u, 268, 4, 62);
        template.Columns[68] = new PropertyTag(2159476739u, 284, 4, 66);
        template.Columns[69] = new PropertyTag(2159542303u, 288, 4, 69);
        WriteTableTemplate(nodeId, template);
    }

    /// <summary>
    /// Thirteen columns: the wide ones end at 52, one 1-byte column sits at 52 (so [2] is 53), and
    /// [3] is 53 + 2 = 55.
    /// </summary>
    public void WriteHierarchyTemplate(uint nodeId)
    {
        PropertyTemplate template = new PropertyTemplate(13, 32u, 0u);
        template.GroupOffsets[0] = 52;
        template.GroupOffsets[1] = 52;
        template.GroupOffsets[2] = 53;
        template.GroupOffsets[3] = 55;
        template.Columns[0] = new PropertyTag(238027010u, 20, 4, 6);
        template.Columns[1] = new PropertyTag(238223380u, 24, 8, 7);
        template.Columns[2] = new PropertyTag(238289154u, 32, 4, 8);
        template.Columns[3] = new PropertyTag(238551043u, 36, 4, 9);
        template.Columns[4] = new PropertyTag(805371935u, 8, 4, 2);
        template.Columns[5] = new PropertyTag(906100739u, 12, 4, 3);
        template.Columns[6] = new PropertyTag(906166275u, 16, 4, 4);
        template.Columns[7] = new PropertyTag(906625035u, 52, 1, 5);
        template.Columns[8] = new PropertyTag(907214879u, 40, 4, 10);
        template.Columns[9] = new PropertyTag(1714749443u, 44, 4, 11);
        template.Columns[10] = new PropertyTag(1714814979u, 48, 4, 12);
        template.Columns[11] = new PropertyTag(1743912963u, 0, 4, 0);
        template.Columns[12] = new PropertyTag(1743978499u, 4, 4, 1);
        WriteTableTemplate(nodeId, template);
    }

    /// <summary>
    /// Builds the table stored at the fixed node 1579. It has four rows when a folder id is given
    /// and a single row for folder 290 when it is null. writeBlock chooses whether the page is
    /// written through WriteNode or as a block that replaces the existing node's data.
    /// </summary>
    public void WriteFolderIndexTable(NodeId2 folderId, bool writeBlock)
    {
        // The node id and the root folder id are fixed values, not parameters.
        NodeId2 nodeId = new NodeId2(1579u);
        uint rootFolderId = 290u;
        // Four 4-byte columns at offsets 0 to 12 end at 16, and [3] is 16 + 1 = 17. This matches
        // the 17-byte rows written by WriteIndexRow.
        PropertyTemplate template = new PropertyTemplate(4, 32u, 128u);
        template.GroupOffsets[0] = 16;
        template.GroupOffsets[1] = 16;
        template.GroupOffsets[2] = 16;
        template.GroupOffsets[3] = 17;
        template.Columns[0] = new PropertyTag(1703967u, 12, 4, 3);
        template.Columns[1] = new PropertyTag(1711603715u, 8, 4, 2);
        template.Columns[2] = new PropertyTag(1743912963u, 0, 4, 0);
        template.Columns[3] = new PropertyTag(1743978499u, 4, 4, 1);
        BlockTrailer trailer = new BlockTrailer(96u, 0, 4, 4);

        // A null folderId selects the single-row form.
        int rowCount = folderId != null ? 4 : 1;
        // Keys run from 1 to rowCount, and each maps to the bytes of its zero-based position. For
        // example, key 1 maps to the 4 bytes of 0 and key 4 to those of 3.
        Dictionary<decimal, object> keys = new Dictionary<decimal, object>();
        for (int i = 0; i < rowCount; i++)
        {
            keys.Add(i + 1, BitConverter.GetBytes(i));
        }
        // These records are serialised later with ToBytes(4, 0) as the third heap entry.
        PropertyContext.BTreeRecords records = new PropertyContext.BTreeRecords(8, keys);

        byte[] rows;
        if (folderId != null)
        {
            // Four rows of 17 bytes give 68 bytes. Rows 1 to 3 carry the given folder and row 4
            // carries the root folder, each with its own value in the last 4-byte field.
            rows = new byte[68];
            WriteIndexRow(rows, 0, 1, folderId.Value, 0);
            // Each row starts 17 bytes after the previous one, at 0, 17, 34 and 51.
            WriteIndexRow(rows, 17, 2, folderId.Value, 160);
            WriteIndexRow(rows, 34, 3, folderId.Value, 192);
            WriteIndexRow(rows, 51, 4, rootFolderId, 224);
        }
        else
        {
            rows = new byte[17];
            WriteIndexRow(rows, 0, 1, rootFolderId, 0);
        }

        HeapHeader header = new HeapHeader(64u, ClientSignature.TypeTC, 12);
        IndexArray allocations = new IndexArray(0, 0);
        allocations.Items[0] = (uint)header.PageMapOffset;
        HeapPage page = new HeapPage(0, header, allocations, new Dictionary<NodeId, byte[]>());
        page.AddEntry(trailer.ToBytes());
        page.AddEntry(template.ToBytes());
        page.AddEntry(records.ToBytes(4, 0));
        page.AddEntry(rows);
        // The three UTF-16 strings are added only in the four-row form. They follow the rows as
        // separate heap entries.
        if (folderId != null)
        {
            page.AddEntry(Encoding.Unicode.GetBytes("IPM"));
            page.AddEntry(Encoding.Unicode.GetBytes("Report.IPM"));
            page.AddEntry(Encoding.Unicode.GetBytes("IPC"));
        }

        // Without writeBlock the page is handed to WriteNode under the fixed id, like the other
        // table templates.
        if (!writeBlock)
        {
            NodeDatabaseLayer.WriteNode(page.ToBytes(false), nodeId, null, null);
            return;
        }

        // With writeBlock, the block and its descriptor are written directly, and the existing
        // node record is then replaced with one that points at the new block, has no subnodes and
        // has parent 0.
        byte[] data = page.ToBytes(false);
        BlockReference reference = NodeDatabaseLayer.WriteBlock(data, true);
        NodeDatabaseLayer.AddBlockDescriptor(new BlockDescriptor(reference, (ushort)data.Length, 2));
        // The record is stamped with the container's current format version.
        NodeRecord record = new NodeRecord(nodeId, reference.BlockId, 0ul, new NodeId2(0u), FormatVersion);
        NodeDatabaseLayer.UpdateNode(record);
    }

    /// <summary>
    /// Writes one 17-byte row at start. The key goes in bytes 0 to 3, the constant 2 in 4 to 7, the
    /// folder id in 8 to 11 and the position in 12 to 15, matching the template columns at offsets
    /// 0, 4, 8 and 12.
    /// </summary>
    private static void WriteIndexRow(byte[] rows, int start, int key, uint folderId, int position)
    {
        // BitConverter uses the host byte order, which gives the little-endian layout the rest of
        // this class reads back on little-endian hosts.
        Buffer.BlockCopy(BitConverter.GetBytes(key), 0, rows, start, 4);
        Buffer.BlockCopy(BitConverter.GetBytes(2), 0, rows, start + 4, 4);
        Buffer.BlockCopy(BitConverter.GetBytes(folderId), 0, rows, start + 8, 4);
        Buffer.BlockCopy(BitConverter.GetBytes(position), 0, rows, start + 12, 4);
        // The last byte fills the byte that GroupOffsets[3] reserves beyond the 16 data bytes.
        rows[start + 16] = 240;
    }

    /// <summary>
    /// Inserts a node with no parent. If the writer collected subnodes, their block is written
    /// first, so its id can be stored in the node record.
    /// </summary>
    public void InsertNode(PropertyBag2 properties, uint nodeId)
    {
        NodeWriter writer = new NodeWriter(properties, this);
        BlockId subNodeBlockId = null;
        // A null or empty subnode set writes no block, and the record then gets subnode id 0.
        if (writer.SubNodes != null && writer.SubNodes.Blocks != null && writer.SubNodes.Blocks.Count != 0)
        {
            BlockReference subNodeReference = NodeDatabaseLayer.WriteBlock((Block2)writer.SubNodes);
            subNodeBlockId = subNodeReference.BlockId;
        }
        BlockReference dataReference = writer.Save();
        // The record stores the masked form of the subnode block id, the same form the visited
        // sets compare.
        ulong maskedSubNodeId = subNodeBlockId != null ? (ulong)subNodeBlockId.GetMaskedId() : 0ul;
        NodeRecord record = new NodeRecord(new NodeId2(nodeId), dataReference.BlockId, maskedSubNodeId, new NodeId2(0u), FormatVersion);
        NodeDatabaseLayer.InsertNode(record);
    }

    /// <summary>
    /// Inserts a node under a parent. Subnodes that the writer may have collected are not written,
    /// and the record gets subnode id 0.
    /// </summary>
    public void InsertNode(PropertyBag2 properties, uint nodeId, uint parentId)
    {
        NodeWriter writer = new NodeWriter(properties, this);
        BlockReference dataReference = writer.Save();
        NodeRecord record = new NodeRecord(new NodeId2(nodeId), dataReference.BlockId, 0ul, new NodeId2(parentId), FormatVersion);
        NodeDatabaseLayer.InsertNode(record);
    }

    /// <summary>
    /// Allocates the next id of the given type, then inserts the node under that id.
    /// </summary>
    public void InsertNode(PropertyBag2 properties, NidType type, uint parentId)
    {
        // The counter must be incremented before GetLastNodeId reads it. Reversing the two calls
        // would reuse the previous node's id.
        NodeDatabaseLayer.IncrementNodeIndex(type);
        NodeId2 nodeId = NodeDatabaseLayer.GetLastNodeId(type);
        InsertNode(properties, nodeId.Value, parentId);
    }

    /// <summary>
    /// Writes a message as a new node in the folder, along with its recipient table, its
    /// attachments and its attachment table as subnodes. It returns the copy's store with the new
    /// node id set as its row id.
    /// </summary>
    public PropertyBag2 InsertMessage(OutlookMessage message, OutlookFolder folder)
    {
        OutlookMessage copy;
        // Messages flagged as having attachments are copied with Clone, others with CreateCopy.
        // The steps below change the copy's store.
        if (message.HasAttachmentFlag())
            copy = (OutlookMessage)message.Clone();
        else
            copy = message.CreateCopy();

        // Named properties are written out through NamedPropertyWriter before the node is built,
        // and the entry id is removed from the copy's store.
        NamedPropertyWriter namedPropertyWriter = new NamedPropertyWriter(this);
        namedPropertyWriter.WriteProperties(copy);
        copy.GetStore().Remove(ConstantHolder.EntryId);

        // Four bytes (1, 0, 1, 0) are prepended to the stored status data. For example, 4 bytes of
        // data become 8.
        if (copy.GetStore().Contains(ConstantHolder.MessageStatus))
        {
            byte[] prefix = new byte[4];
            prefix[0] = 1;
            prefix[2] = 1;
            copy.GetStore().Get(ConstantHolder.MessageStatus).SetData(ByteArrayHelper.Concat(prefix, copy.GetStore().Get(ConstantHolder.MessageStatus).Data));
        }

        // If no size is present, it is computed as the sum of the raw data lengths of all
        // properties. For example, values of 4, 8 and 20 bytes give 32. Properties with null data
        // count as 0.
        if (!copy.GetStore().Contains(ConstantHolder.MessageSize))
        {
            int size = 0;
            foreach (MapiProperty property in copy.GetStore().GetValues())
            {
                if (property.Data != null)
                    size += property.Data.Length;
            }
            copy.Commit(MapiProperty.CreateFromLong(ConstantHolder.MessageSize, (long)size));
        }

        // The writer is built after every change to the store, so the saved node reflects them.
        NodeWriter writer = new NodeWriter(copy.GetStore(), this);
        // The recipient table is always added as a subnode, even when there are no recipients.
        NdbRoots recipients = InsertRecipientTable(copy.GetRecipients());
        writer.SubNodes.AddBlock(recipients);
        foreach (IOutlookAttachment item in copy.GetAttachments())
        {
            OutlookAttachment attachment = (OutlookAttachment)(object)item;
            NdbRoots attachmentNode = InsertAttachment(attachment);
            writer.SubNodes.AddBlock(attachmentNode);
        }
        // The attachment table is built only after every attachment has been inserted and given
        // its row id, and only if there is at least one attachment.
        if (copy.GetAttachments().Count != 0)
        {
            NdbRoots attachmentTable = InsertAttachmentTable(copy.GetAttachments());
            writer.SubNodes.AddBlock(attachmentTable);
        }

        // The subnode block is written before the data block is saved, and its id is needed for
        // AddNode below.
        BlockReference subNodeReference = NodeDatabaseLayer.WriteBlock((Block2)writer.SubNodes);
        BlockReference dataReference = writer.Save();
        ulong maskedSubNodeId = subNodeReference != null ? subNodeReference.BlockId.GetMaskedId() : 0ul;
        // AddNode assigns the message id under the folder. The row id can only be set after this.
        NodeId2 messageId = NodeDatabaseLayer.AddNode(dataReference, NidType.NID_TYPE_NORMAL_MESSAGE, folder.Nid, maskedSubNodeId);
        // Storing the 4-byte id value under the row-id tag lets the returned store serve as the
        // message's row.
        copy.Commit(new MapiProperty(ConstantHolder.LtpRowId, BitConverter.GetBytes(messageId.Value)));
        return copy.GetStore();
    }

    /// <summary>
    /// Builds a message as a subnode of another node instead of as a top-level node, and returns
    /// the new subnode entry.
    /// </summary>
    public NdbRoots InsertEmbeddedMessage(OutlookMessage message)
    {
        OutlookMessage copy;
        if (message.HasAttachmentFlag())
            copy = (OutlookMessage)message.Clone();
        else
            copy = message.CreateCopy();

        // Properties with ids from 32768 to 65534 are dropped from the copy. Unlike InsertMessage,
        // no named-property writer is used, and neither the entry id removal nor the size
        // calculation is done.
        List<MapiProperty> namedProperties = new List<MapiProperty>();
        foreach (MapiProperty property in copy.GetStore().GetValues())
        {
            if (property.PropertyId >= 32768L && property.PropertyId <= 65534L)
                namedProperties.Add(property);
        }
        // The properties are removed in a second pass, so the store is not changed while GetValues
        // is being enumerated.
        foreach (MapiProperty property in namedProperties)
        {
            copy.GetStore().Remove(property.Tag);
        }

        if (copy.GetStore().Contains(ConstantHolder.MessageStatus))
        {
            byte[] prefix = new byte[4];
            prefix[0] = 1;
            prefix[2] = 1;
            copy.GetStore().Get(ConstantHolder.MessageStatus).SetData(ByteArrayHelper.Concat(prefix, copy.GetStore().Get(ConstantHolder.MessageStatus).Data));
        }

        // The same subnode order as InsertMessage: recipients, then each attachment, then the
        // attachment table when there is at least one attachment.
        NodeWriter writer = new NodeWriter(copy.GetStore(), this);
        NdbRoots recipients = InsertRecipientTable(copy.GetRecipients());
        writer.SubNodes.AddBlock(recipients);
        foreach (IOutlookAttachment item in copy.GetAttachments())
        {
            OutlookAttachment attachment = (OutlookAttachment)(object)item;
            NdbRoots attachmentNode = InsertAttachment(attachment);
            writer.SubNodes.AddBlock(attachmentNode);
        }
        if (copy.GetAttachments().Count != 0)
        {
            NdbRoots attachmentTable = InsertAttachmentTable(copy.GetAttachments());
            writer.SubNodes.AddBlock(attachmentTable);
        }

        BlockReference subNodeReference = NodeDatabaseLayer.WriteBlock((Block2)writer.SubNodes);
        // The subnode block is always written here, and CreateSubNode links the saved data to it
        // as a message-type subnode.
        return NodeDatabaseLayer.CreateSubNode(writer.Save(), subNodeReference.BlockId, NidType.NID_TYPE_NORMAL_MESSAGE);
    }

    /// <summary>
    /// Writes one attachment as a subnode and stores the subnode's id value in the attachment's
    /// row-id property.
    /// </summary>
    public NdbRoots InsertAttachment(OutlookAttachment attachment)
    {
        // The size is filled in only when missing. It comes from the content length when
        // AttachData is present, or otherwise from the embedded storage data. If neither source
        // has data, no size is set.
        if (!attachment.GetStore().Contains(ConstantHolder.AttachSize))
        {
            if (attachment.GetStore().Contains(ConstantHolder.AttachData))
            {
                if (attachment.GetContent() != null)
                {
                    attachment.Commit(MapiProperty.CreateFromLong(ConstantHolder.AttachSize, (long)attachment.GetContent().Length));
                }
            }
            else if (attachment.GetEmbeddedStorage() != null && attachment.GetEmbeddedStorage().Data != null)
            {
                // The embedded storage's data length is used as the size when there is no
                // AttachData property.
                attachment.Commit(MapiProperty.CreateFromLong(ConstantHolder.AttachSize, (long)attachment.GetEmbeddedStorage().Data.Length));
            }
        }

        // The writer is built after the size commit, so the saved node includes the size.
        NodeWriter writer = new NodeWriter(attachment.GetStore(), this);
        // A default BlockReference is used when there are no subnodes, and its BlockId is what
        // CreateSubNode receives in that case.
        BlockReference subNodeReference = new BlockReference();
        if (writer.SubNodes.Blocks.Count != 0)
        {
            subNodeReference = mNdbLayer.WriteBlock((Block2)writer.SubNodes);
        }

        // The subnode's type is attachment, and its index becomes the row id committed next.
        NdbRoots result = NodeDatabaseLayer.CreateSubNode(writer.Save(), subNodeReference.BlockId, NidType.NID_TYPE_ATTACHMENT);
        // The row id must be set before InsertAttachmentTable builds the table from the same
        // attachments.
        attachment.Commit(new MapiProperty(ConstantHolder.LtpRowId, BitConverter.GetBytes(result.Index.Value)));
        return result;
    }

    /// <summary>
    /// Builds the recipient table from the layout held in template node 1682.
    /// </summary>
    public NdbRoots InsertRecipientTable(OutlookRecipientCollection recipients)
    {
        // The template table is opened from an existing node, so that node must already be present
        // in the store.
        NodeIndex template = OpenTable(new NodeId2(1682u));
        return NodeIndex.BuildTable(template, recipients);
    }

    /// <summary>
    /// Builds a table from an existing template node and the given rows, and then inserts it as a
    /// new top-level node without subnodes.
    /// </summary>
    public void CreateTable(uint templateId, uint nodeId, IList<PropertyBag2> rows)
    {
        NodeIndex template = OpenTable(new NodeId2(templateId));
        BlockReference reference = NodeIndex.BuildTable(template, rows);
        // The record uses the Unicode version, whatever the container's FormatVersion is.
        NodeRecord record = new NodeRecord(new NodeId2(nodeId), reference.BlockId, 0ul, new NodeId2(0u), FileFormatVersion.Unicode);
        NodeDatabaseLayer.InsertNode(record);
    }

    /// <summary>
    /// Allocates the next id of the type (increment, then read) and builds the table under it.
    /// </summary>
    public void CreateTable(uint templateId, NidType type, IList<PropertyBag2> rows)
    {
        NodeDatabaseLayer.IncrementNodeIndex(type);
        NodeId2 nodeId = NodeDatabaseLayer.GetLastNodeId(type);
        CreateTable(templateId, nodeId.Value, rows);
    }

    /// <summary>
    /// Builds the attachment table from the layout held in template node 1649.
    /// </summary>
    public NdbRoots InsertAttachmentTable(OutlookAttachmentCollection attachments)
    {
        NodeIndex template = OpenTable(new NodeId2(1649u));
        return NodeIndex.BuildTable(template, attachments);
    }

    /// <summary>
    /// Saves the bag as a new data block and points the existing node at it. Subnodes are left as
    /// they are.
    /// </summary>
    public void UpdateNode(PropertyBag2 newProperties, NodeId2 nodeId)
    {
        // An empty bag is rejected with the same exception as a null one.
        if (newProperties == null || newProperties.Count == 0)
            throw new ArgumentNullException("newProperties", " The messageImpl store properties can not be null.");

        NodeWriter writer = new NodeWriter(newProperties, this);
        BlockReference dataReference = writer.Save();
        NodeDatabaseLayer.UpdateNodeData(nodeId, dataReference.BlockId);
    }

    /// <summary>
    /// Like UpdateNode, but it also writes the collected subnodes. When there are none, a null
    /// subnode id is passed on to UpdateNodeData.
    /// </summary>
    public void UpdateNodeWithSubNodes(PropertyBag2 newProperties, NodeId2 nodeId)
    {
        if (newProperties == null || newProperties.Count == 0)
            throw new ArgumentNullException("newProperties", " The messageImpl store properties can not be null.");

        NodeWriter writer = new NodeWriter(newProperties, this);
        BlockReference dataReference = writer.Save();
        // Stays null unless the writer holds at least one subnode block.
        BlockId subNodeBlockId = null;
        if (writer.SubNodes != null && writer.SubNodes.Blocks != null && writer.SubNodes.Blocks.Count != 0)
        {
            BlockReference subNodeReference = NodeDatabaseLayer.WriteBlock((Block2)writer.SubNodes);
            subNodeBlockId = subNodeReference.BlockId;
        }
        NodeDatabaseLayer.UpdateNodeData(nodeId, dataReference.BlockId, subNodeBlockId);
    }

    /// <summary>
    /// Deletes the folder node and the three table nodes that share its index. For example, a
    /// folder with index 5 also loses the hierarchy, contents and associated-contents nodes with
    /// index 5.
    /// </summary>
    public void DeleteFolder(NodeId2 folderId)
    {
        NodeDatabaseLayer.DeleteNode(folderId);
        // The table ids are formed from the folder's index and the table type, the same pairing
        // used by AddContentsRow and RemoveSubFolderRow.
        NodeDatabaseLayer.DeleteNode(new NodeId2(NidType.NID_TYPE_HIERARCHY_TABLE, folderId.Index));
        NodeDatabaseLayer.DeleteNode(new NodeId2(NidType.NID_TYPE_CONTENTS_TABLE, folderId.Index));
        NodeDatabaseLayer.DeleteNode(new NodeId2(NidType.NID_TYPE_ASSOC_CONTENTS_TABLE, folderId.Index));
    }

    /// <summary>
    /// Releases the message node through the store. Its row in the folder's contents table is not
    /// touched here; RemoveContentsRow does that.
    /// </summary>
    public void DeleteMessage(NodeId2 messageId)
    {
        NodeDatabaseLayer.ReleaseNode(messageId);
    }

    /// <summary>
    /// The folder's contents table has the folder's index with the contents-table type.
    /// </summary>
    public void AddContentsRow(PropertyBag2 row, NodeId2 folderId)
    {
        NodeIndex contents = OpenTable(new NodeId2(NidType.NID_TYPE_CONTENTS_TABLE, folderId.Index));
        contents.AddRow(row);
    }

    /// <summary>
    /// Removes the folder's row from the parent's hierarchy table and clears the parent's
    /// subfolders flag once the table is empty.
    /// </summary>
    public void RemoveSubFolderRow(NodeId2 folderId, uint parentId)
    {
        NodeId2 parent = new NodeId2(parentId);
        NodeIndex hierarchy = OpenTable(new NodeId2(NidType.NID_TYPE_HIERARCHY_TABLE, parent.Index));
        // Rows are counted before the removal. For example, one row gives 1, the decrement brings
        // it to 0, and the flag is cleared.
        int count = 0;
        foreach (PropertyValueSource row in hierarchy.GetRows())
        {
            count++;
        }

        // The row is removed by the folder id's full value, which is the row id that CreateFolder
        // stored.
        hierarchy.RemoveRow(folderId.Value);
        count--;

        // The parent's properties are copied into a new bag, because SetSubfoldersFlag changes and
        // rewrites a bag.
        NodeWriter parentNode = OpenNode(parent.Value);
        PropertyBag2 properties = new PropertyBag2();
        foreach (MapiProperty property in parentNode.GetProperties())
        {
            properties.Set(property.Tag, property);
        }

        // The flag is only cleared when no subfolder rows remain.
        if (count == 0)
        {
            SetSubfoldersFlag(parent, properties, 0);
        }
    }

    /// <summary>
    /// The message's row is removed from the contents table that shares the folder's index.
    /// </summary>
    public void RemoveContentsRow(NodeId2 messageId, uint folderId)
    {
        NodeId2 folder = new NodeId2(folderId);
        NodeIndex contents = OpenTable(new NodeId2(NidType.NID_TYPE_CONTENTS_TABLE, folder.Index));
        contents.RemoveRow(messageId.Value);
    }

    /// <summary>
    /// The folder's row lives in its parent's hierarchy table, so the parent is looked up through
    /// the folder's node record first.
    /// </summary>
    public void UpdateHierarchyRow(IList<NodeIndex.NodeEntry> entries, NodeId2 folderId)
    {
        // The node record must carry the right parent id. The wrong table would be changed
        // otherwise.
        NodeId2 parentId = NodeDatabaseLayer.FindNode(folderId).ParentId;
        NodeIndex hierarchy = OpenTable(new NodeId2(NidType.NID_TYPE_HIERARCHY_TABLE, parentId.Index));
        hierarchy.UpdateRow(folderId.Value, entries);
    }

    /// <summary>
    /// Adjusts the content count by one (down if removed, up otherwise) and, for unread items, the
    /// unread count too. It then saves the folder node and copies the new counts into the parent's
    /// hierarchy row.
    /// </summary>
    internal void UpdateFolderCounts(OutlookFolder folder, bool unread, bool removed)
    {
        // For example, a count of 10 with removed set becomes 9, and an unread count of 3 becomes
        // 2 when unread is also set.
        int contentCount = folder.Properties.Get(ConstantHolder.ContentCount).ReadInt32();
        if (removed)
            contentCount--;
        else
            contentCount++;
        folder.Properties.Get(ConstantHolder.ContentCount).SetLongData((long)contentCount);

        int unreadCount = folder.Properties.Get(ConstantHolder.ContentUnreadCount).ReadInt32();
        // The unread count is stored only when unread is set. Otherwise it is read but left
        // unchanged.
        if (unread)
        {
            if (removed)
                unreadCount--;
            else
                unreadCount++;
            folder.Properties.Get(ConstantHolder.ContentUnreadCount).SetLongData((long)unreadCount);
        }

        // The folder node is rewritten first, and the hierarchy row is updated after it.
        UpdateNode(folder.Properties, folder.Nid);
        // The hierarchy entries use 4-byte int bytes, with the unread count first when present and
        // the content count last.
        IList<NodeIndex.NodeEntry> entries = new List<NodeIndex.NodeEntry>();
        if (unread)
        {
            entries.Add(new NodeIndex.NodeEntry(ConstantHolder.ContentUnreadCount, BitConverter.GetBytes(unreadCount)));
        }
        entries.Add(new NodeIndex.NodeEntry(ConstantHolder.ContentCount, BitConverter.GetBytes(contentCount)));
        UpdateHierarchyRow(entries, folder.Nid);
    }

    /// <summary>
    /// Sets the subfolders flag in the bag, rewrites the folder node, and mirrors the flag as one
    /// byte in the folder's row of its parent's hierarchy table.
    /// </summary>
    private void SetSubfoldersFlag(NodeId2 folderId, PropertyBag2 properties, byte value)
    {
        // Requires the bag to already contain the subfolders property, because Get is used instead
        // of Set.
        properties.Get(ConstantHolder.Subfolders).SetLongData((long)value);
        UpdateNode(properties, folderId);
        IList<NodeIndex.NodeEntry> entries = new List<NodeIndex.NodeEntry>();
        // The flag is written as a single byte, which ReadRowProperties reads back as a bool from
        // its first byte.
        entries.Add(new NodeIndex.NodeEntry(ConstantHolder.Subfolders, new byte[] { value }));
        UpdateHierarchyRow(entries, folderId);
    }

    /// <summary>
    /// Converts one property record into an OutlookProperty using the same type mapping as
    /// ReadRowProperties. Two string tags take an extra decoding step, and a value that ReadValue
    /// cannot resolve gives null.
    /// </summary>
    private OutlookProperty ReadProperty(PropertyContext context, ushort type, uint value, long tag, NdbRoots subNode)
    {
        OutlookPropertyFlags flags = OutlookPropertyFlags.PROPATTR_READABLE | OutlookPropertyFlags.PROPATTR_WRITABLE;
        byte[] data = ReadValue(context, type, value, subNode);
        if (data == null)
            return null;

        // Inline values arrive as 8 bytes from ReadValue, so the integer reads take the low-order
        // bytes. For example, type 3 with value 7 reads 7 on a little-endian host.
        switch (type)
        {
            case 2:
                return new OutlookProperty(tag, flags, BitConverter.ToInt16(data, 0));
            case 3:
                return new OutlookProperty(tag, flags, BitConverter.ToInt32(data, 0));
            case 11:
                return new OutlookProperty(tag, flags, data[0] != 0);
            case 20:
                return new OutlookProperty(tag, flags, BitConverter.ToInt64(data, 0));
            // Tag 3604510 (type 30) and tag 3604511 (type 31) are passed through DecodeString.
            // Every other string is decoded directly.
            case 30:
                if (tag == 3604510L)
                    return new OutlookProperty(tag, flags, DecodeString(data, false));
                return new OutlookProperty(tag, flags, Encoding.ASCII.GetString(data));
            case 31:
                if (tag == 3604511L)
                    return new OutlookProperty(tag, flags, DecodeString(data, true));
                return new OutlookProperty(tag, flags, Encoding.Unicode.GetString(data));
            case 64:
                return new OutlookProperty(tag, flags, DateTime.FromFileTime(BitConverter.ToInt64(data, 0)));
            default:
                return new OutlookProperty(tag, flags, data);
        }
    }

    /// <summary>
    /// Resolves a record's 32-bit value to bytes in one of three ways: inline data, a heap entry of
    /// this context, or subnode data.
    /// </summary>
    private byte[] ReadValue(PropertyContext context, ushort type, uint value, NdbRoots subNode)
    {
        HnidValueType valueType;
        // Types 2, 3, 4, 10 and 11 are stored inline in the value itself.
        switch (type)
        {
            case 2:
            case 3:
            case 4:
            case 10:
            case 11:
                valueType = HnidValueType.DataValue;
                break;
            case 5:
            case 6:
            case 7:
            case 20:
            case 64:
            case 72:
                // Types 5, 6, 7, 20, 64 and 72 are fixed-size values kept in the heap. A value
                // that is not a heap id yields null, so ReadProperties skips that property.
                if (new NodeId2(value).Type != NidType.NID_TYPE_HID)
                    return null;
                valueType = HnidValueType.Hid;
                break;
            default:
                // For every other type, the node type of the value decides: a heap id means
                // variable data in the heap, and anything else is a subnode id.
                valueType = new NodeId2(value).Type == NidType.NID_TYPE_HID ? HnidValueType.HidVariable : HnidValueType.NidSubnode;
                break;
        }

        switch (valueType)
        {
            case HnidValueType.DataValue:
                // The value is widened to a long, so inline data is always 8 bytes, even for one
                // or two-byte types.
                return BitConverter.GetBytes((long)value);
            case HnidValueType.Hid:
            case HnidValueType.HidVariable:
                return context.Context.GetValueBytes(new NodeId(value));
            case HnidValueType.NidSubnode:
                {
                    // The value is turned into the id of the subnode that holds the data.
                    NodeId2 subNodeId = new HeapReference(value).ToNodeId();
                    NodeRecord record = mNdbLayer.FindNode(context.Context.NodeId);
                    // When reading a subnode's properties, its own subnode tree is searched.
                    // Otherwise the tree comes from the top-level node record found just above.
                    BlockId subNodeBlockId = subNode != null ? subNode.NodeTree : record.SubnodeBlockId;
                    return ReadSubNodeData(subNodeBlockId, subNodeId);
                }
            default:
                return null;
        }
    }

    /// <summary>
    /// DecodeSubject is applied using the container's format version, and the result is then read
    /// as ASCII or UTF-16.
    /// </summary>
    private string DecodeString(byte[] data, bool unicode)
    {
        byte[] decoded = ByteArrayHelper.DecodeSubject(data, FormatVersion);
        if (!unicode)
            return Encoding.ASCII.GetString(decoded);
        return Encoding.Unicode.GetString(decoded);
    }

    /// <summary>
    /// Public entry point that starts a fresh visited set.
    /// </summary>
    private byte[] ReadSubNodeData(BlockId subNodeBlockId, NodeId2 nodeId)
    {
        return ReadSubNodeData(subNodeBlockId, nodeId, new HashSet<ulong>());
    }

    /// <summary>
    /// Same tree walk and cycle rule as FindSubNode. It returns the raw data of the matching
    /// subnode, with X and XX data trees joined into one array by ReadTreeData.
    /// </summary>
    private byte[] ReadSubNodeData(BlockId subNodeBlockId, NodeId2 nodeId, HashSet<ulong> visited)
    {
        if (!visited.Add((ulong)subNodeBlockId.GetMaskedId()))
            return null;
        Block2 block = ReadBlock(subNodeBlockId);
        if (block.Type == BlockType.SlBlock)
        {
            BlockTable table = (BlockTable)(object)block;
            foreach (NdbRoots entry in table.Blocks)
            {
                if (entry.Index.Value != nodeId.Value)
                    continue;

                // The entry's data tree can be a single data block or an X or XX tree.
                Block2 dataBlock = ReadBlock(entry.BlockTree);
                // For any other block type the loop moves on to the next entry, and it returns
                // null if nothing else matches.
                switch (dataBlock.Type)
                {
                    case BlockType.DataBlock:
                        return ((DataBlock2)(object)dataBlock).Data;
                    case BlockType.XBlock:
                    case BlockType.XxBlock:
                        return ReadTreeData(dataBlock);
                }
            }
            return null;
        }

        if (block.Type == BlockType.SiBlock)
        {
            IndexBlock indexBlock = (IndexBlock)(object)block;
            foreach (BlockRecord record in indexBlock.Records)
            {
                byte[] data = ReadSubNodeData(record.ChildBlockId, nodeId, visited);
                if (data != null)
                    return data;
            }
        }
        return null;
    }

    /// <summary>
    /// Starts the tree read with a fresh visited set.
    /// </summary>
    private byte[] ReadTreeData(Block2 block)
    {
        return ReadTreeData(block, new HashSet<ulong>());
    }

    /// <summary>
    /// Joins the data blocks under an X block in the order they are listed, recursing through an XX
    /// block's children. For example, children of 10, 20 and 5 bytes give a 35-byte array in that
    /// order.
    /// </summary>
    private byte[] ReadTreeData(Block2 block, HashSet<ulong> visited)
    {
        byte[] data = null;
        byte[] result = null;
        // X-block children are read directly and not checked against the visited set.
        if (block.Type == BlockType.XBlock)
        {
            DataTree tree = (DataTree)(object)block;
            foreach (BlockId blockId in tree.GetBlockIds())
            {
                BlockDescriptor descriptor = mNdbLayer.FindBlock(blockId);
                Block2 child = mNdbLayer.ReadBlock(descriptor);
                if (child.Type == BlockType.DataBlock)
                {
                    data = ((DataBlock2)(object)child).Data;
                }
                // The first child's data becomes the result. Each later child's data is appended
                // to it with Concat.
                result = result != null ? ByteArrayHelper.Concat(result, data) : data;
            }
            return result;
        }

        // XX-block children are X blocks, read recursively and appended in order, and each child
        // is read only once.
        if (block.Type == BlockType.XxBlock)
        {
            BlockWriter writer = (BlockWriter)(object)block;
            foreach (BlockId blockId in writer.Children)
            {
                // A child id already visited is skipped, and its data is not appended a second
                // time.
                if (!visited.Add((ulong)blockId.GetMaskedId()))
                    continue;
                Block2 child = ReadBlock(blockId);
                data = ReadTreeData(child, visited);
                result = result != null ? ByteArrayHelper.Concat(result, data) : data;
            }
            return result;
        }
        return null;
    }

    /// <summary>
    /// Standard dispose pattern. The finalizer call is suppressed because disposal is already done.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only the managed block store is released, and only when called from Dispose.
    /// </summary>
    protected void Dispose(bool disposing)
    {
        if (disposing && mNdbLayer != null)
        {
            mNdbLayer.Dispose();
        }
        // The field is cleared either way. A second Dispose call therefore finds null and does
        // nothing.
        mNdbLayer = null;
    }
}
