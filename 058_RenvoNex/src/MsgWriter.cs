using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

internal class MsgWriter : IDisposable
{
    private const long NameIdStreamEntryTag = 196866L;
    private const long NameIdStreamStringTag = 262402L;
    private const long NameIdStreamGuidTag = 131330L;
    private const long NameIdBucketCountTag = 65539L;

    private readonly bool isWriteMode;

    private ushort namedPropCount;

    private byte[] nameIdEntries;

    private byte[] nameIdStrings;

    private byte[] recordKey;

    private PstStore storageAdapter;

    private readonly PropertyTable namedProperties = new PropertyTable();

    private readonly IList<Guid> guidList = new List<Guid>();

    public MsgWriter(Stream stream, bool writeMode)
    {
        storageAdapter = new PstStore(stream);
        isWriteMode = writeMode;
    }

    /// <summary>
    /// Creates a new store. The initialization steps run in order, and the data is flushed once
    /// before the writer is marked writable.
    /// </summary>
    public MsgWriter(Stream stream, EncryptionMode encryption)
    {
        storageAdapter = new PstStore(stream, encryption);
        InitFileStructures();
        SetSearchFolderSearchCriteria();
        CreateFolderExtraProps();
        CreateUnknownFolderProps();
        CreateRootFolderProps();
        SetRootFolderSearchContentsField();
        InitIpmSubtree();
        InitSearchRoot();
        InitDeletedItems();
        Storage.InnerStore().Flush();
        isWriteMode = true;
    }

    public PstStore Storage
    {
        get
        {
            return storageAdapter;
        }
    }

    public EncryptionMode Options
    {
        get
        {
            return Storage.Encryption();
        }
    }

    public bool IsWriteMode
    {
        get
        {
            return isWriteMode;
        }
    }

    public byte[] StoreData
    {
        get
        {
            return recordKey;
        }
    }

    /// <summary>
    /// Loads one message node with recipients, attachments and remapped named properties. Zero ids,
    /// missing nodes and argument failures dispose this writer before rethrowing as
    /// InvalidOperationException.
    /// </summary>
    public RenvoNex.Outlook.OutlookItem ReadItem(uint messageNid)
    {
        try
        {
            if (messageNid == 0)
            {
                throw new ArgumentException("Node Id can not be zero", "messageNid");
            }
            // Named-property state is per message, and GetMapiProps keeps appending to it. It must
            // be reset before every read, or indexes and streams from the previous message leak
            // into this one.
            namedPropCount = 0;
            namedProperties.Clear();
            guidList.Clear();
            nameIdEntries = null;
            nameIdStrings = null;
            PackWriter table = Storage.OpenNodeTable(messageNid);
            if (table == null)
            {
                throw new InvalidOperationException("Could not read messageImpl");
            }
            OutlookMessage message = GetSbNodeData(table);
            StreamMessageTable(messageNid, message);
            StreamAttachmentTable(messageNid, message);
            // The header is only rebuilt when at least one named property was remapped.
            if (namedProperties.Count != 0)
            {
                message.ClearHeader(GetMapiProps());
            }
            return message.CreateOutlookItem();
        }
        catch (InvalidOperationException)
        {
            // Abort disposes the store, so this writer cannot be used after any read failure.
            Abort();
            throw;
        }
        catch (ArgumentException innerException)
        {
            Abort();
            throw new InvalidOperationException("Could not read messageImpl", innerException);
        }
    }

    /// <summary>
    /// Reads the store's properties from node 33 and caches its record key, which entry ids built
    /// later by this writer depend on.
    /// </summary>
    public MessageStore BuildStoreData()
    {
        MessageStore messageStore = new MessageStore();
        try
        {
            // Node 33 holds the store properties. CreateFolderExtraProps writes them there, and
            // RenameStore saves them back there.
            PackWriter table = Storage.OpenNodeTable(33u);
            foreach (PropertyItem item in table.Values())
            {
                messageStore.Properties().Add(item.RawId(), item);
            }
            recordKey = messageStore.GetRecordKey();
        }
        catch (ArgumentException innerException)
        {
            Abort();
            throw new InvalidOperationException("Could not read messageImpl store", innerException);
        }
        return messageStore;
    }

    public IEnumerable<RenvoNex.Outlook.OutlookFolder> EnumerateSubfolders(RenvoNex.Outlook.OutlookFolder parent)
    {
        if (parent == null)
        {
            throw new ArgumentNullException("parent");
        }
        global::NodeId lid = new global::NodeId(ExtendedCodeKind.HierarchyTable, parent.Nid.Index());
        TnefEncoder searchTable = Storage.GetTable(lid);
        if (searchTable == null)
        {
            throw new InvalidOperationException("Could not read subfolders");
        }
        return new FolderEnumerable(searchTable, this);
    }

    public RenvoNex.Outlook.OutlookFolderCollection LoadSubfolders(RenvoNex.Outlook.OutlookFolder parent)
    {
        if (parent == null)
        {
            throw new ArgumentNullException("parent");
        }
        RenvoNex.Outlook.OutlookFolderCollection outlookFolderCollection = new RenvoNex.Outlook.OutlookFolderCollection();
        try
        {
            foreach (RenvoNex.Outlook.OutlookFolder item in EnumerateSubfolders(parent))
            {
                outlookFolderCollection.Add(item);
            }
        }
        catch (InvalidOperationException)
        {
            Dispose();
            throw;
        }
        catch (ArgumentException innerException)
        {
            Dispose();
            throw new InvalidOperationException("Could not read subfolders", innerException);
        }
        return outlookFolderCollection;
    }

    public CalendarComponentCollection ReadFolderMessages(RenvoNex.Outlook.OutlookFolder parent)
    {
        if (parent == null)
        {
            throw new ArgumentNullException("parent");
        }
        CalendarComponentCollection result = new CalendarComponentCollection();
        // Messages that fail to open are skipped silently, so the result may be shorter than the
        // folder's contents.
        IEnumerable<EntryRecord2> enumerable = Storage.InnerStore().Find(parent.Nid, ExtendedCodeKind.NormalMessage);
        foreach (EntryRecord2 item in enumerable)
        {
            AttachmentRecord record;
            try
            {
                PackWriter table = Storage.OpenNodeTable(item.Header().Packed());
                record = new AttachmentRecord(table, item.Header(), recordKey);
            }
            catch
            {
                continue;
            }
            result.Add(record);
        }
        return result;
    }

    /// <summary>
    /// A count of -1 means no limit and a count of 0 returns nothing. startPos seeks the table
    /// reader only when it is greater than 0.
    /// </summary>
    public IEnumerable<AttachmentRecord> EnumerateMessages(RenvoNex.Outlook.OutlookFolder parent, int startPos, int count)
    {
        if (parent == null)
        {
            throw new ArgumentNullException("parent");
        }
        global::NodeId lid;
        // Search folders keep their rows in a search-contents table, while other folders use a
        // contents table with the same index.
        if (parent.Nid.NodeKind() == ExtendedCodeKind.SearchFolder)
        {
            lid = new global::NodeId(ExtendedCodeKind.SearchContentsTable, parent.Nid.Index());
        }
        else
        {
            lid = new global::NodeId(ExtendedCodeKind.ContentsTable, parent.Nid.Index());
        }
        TnefEncoder searchTable = Storage.GetTable(lid);
        if (searchTable == null)
        {
            throw new InvalidOperationException("Could not read messagesImpl in outlookFolder");
        }
        return new MessageEnumerable(searchTable, recordKey, count, startPos);
    }

    public IEnumerable<Folder> EnumerateMessageContents(RenvoNex.Outlook.OutlookFolder parent)
    {
        if (parent == null)
        {
            throw new ArgumentNullException("parent");
        }
        return new MessageDataEnumerable(this, parent);
    }

    public IEnumerable<RenvoNex.Outlook.OutlookItem> EnumerateItems(RenvoNex.Outlook.OutlookFolder parent)
    {
        if (parent == null)
        {
            throw new ArgumentNullException("parent");
        }
        return new ItemEnumerable(this, parent);
    }

    public IEnumerable<string> EnumerateEntryIds(RenvoNex.Outlook.OutlookFolder parent)
    {
        if (parent == null)
        {
            throw new ArgumentNullException("parent");
        }
        return new EntryIdEnumerable(this, parent);
    }

    public void SaveMessage(uint messageNid, Stream fileStream)
    {
        try
        {
            if (messageNid == 0)
            {
                throw new ArgumentException("Node Id can not be zero", "messageNid");
            }
            BinaryRecordWriter writerComplData = new BinaryRecordWriter();
            PropertyTable namedProps = new PropertyTable();
            MsgFileWriter msgFileWriter = new MsgFileWriter(fileStream);
            // The same reset is needed as in ReadItem, because the name-id streams written below
            // come from this state.
            namedPropCount = 0;
            namedProperties.Clear();
            guidList.Clear();
            nameIdEntries = null;
            nameIdStrings = null;
            RecordReader recordReader = new RecordReader(messageNid, Storage.InnerStore());
            // The first record returned is consumed here and never written. The loop reads the
            // next one before processing, so each pass handles the record after the last one it
            // handled.
            PropertyRecord record = recordReader.ReadNext();
            while (record != null)
            {
                record = recordReader.ReadNext();
                if (record == null || record.Data() == null)
                {
                    continue;
                }
                long id = record.Tag();
                // High 16 bits from 0x8000 to 0xFFFE mark a named property, which is collected and
                // remapped instead of written directly.
                if ((id >> 16) >= 32768L && (id >> 16) <= 65534L)
                {
                    namedProps.Add(id, record.ToProperty());
                }
                else if (id == Constants.Subject || id == Constants.SubjectUnicode)
                {
                    StreamSubjectProps(record, "Root Entry", writerComplData, msgFileWriter);
                }
                else
                {
                    msgFileWriter.WriteObjectProperty(record, "Root Entry", writerComplData);
                }
            }
            // Unicode stores advertise 265849 and the other encryption mode advertises 134777. The
            // same pair is used in GetSbNodeData and MessageDataEnumerator.
            long storeSupportMask = Options == default(EncryptionMode) ? 265849L : 134777L;
            msgFileWriter.WritePropertyValue(Constants.StoreSupportMask, BitConverter.GetBytes(storeSupportMask), "Root Entry", writerComplData);
            // Remapping must run before the recipient and attachment tables and before
            // WriteNameIdStorage, because it fills the name-id state that those writes serialize.
            namedProps = GetMapiProps(namedProps);
            foreach (MessagePart part in namedProps.GetValues())
            {
                if (part.Bytes() != null)
                {
                    msgFileWriter.WritePropertyValue(part.RawId(), part.Bytes(), "Root Entry", writerComplData);
                }
            }
            int recipientCount = StreamMessageTable(messageNid, msgFileWriter);
            int attachmentCount = StreamAttachmentTable(messageNid, msgFileWriter);
            // The top-level property stream header records the recipient and attachment counts, so
            // it can only be built after both tables have been streamed.
            msgFileWriter.WritePropertiesStream(writerComplData.BuildBinary(recipientCount, attachmentCount).ToArray(), "Root Entry");
            msgFileWriter.WriteNameIdStorage();
            MsgPropertyWriter mapiProps = GetMapiProps();
            foreach (PropertyItem item in mapiProps.GetRecords().GetValues())
            {
                if (item.Bytes() != null)
                {
                    msgFileWriter.WritePropertyEntry(item, "__nameid_version1.0");
                }
            }
            msgFileWriter.Save();
        }
        catch (InvalidOperationException)
        {
            Abort();
            throw;
        }
        catch (ArgumentException innerException)
        {
            Abort();
            throw new InvalidOperationException("Could not read messageImpl", innerException);
        }
    }

    public PropertyItem ReadProperty(uint nid, long pattern)
    {
        byte[] array = Storage.FindBlockData(nid, pattern);
        if (array == null)
        {
            return null;
        }
        return new PropertyItem(pattern, array);
    }

    public CalendarComponentCollection ReadMessages(RenvoNex.Outlook.OutlookFolder parent, int startPos, int count)
    {
        if (parent == null)
        {
            throw new ArgumentNullException("parent");
        }
        CalendarComponentCollection result = new CalendarComponentCollection();
        try
        {
            foreach (AttachmentRecord message in EnumerateMessages(parent, startPos, count))
            {
                result.Add(message);
            }
        }
        catch (MailHeaderException)
        {
            throw;
        }
        catch (InvalidOperationException)
        {
            Abort();
            throw;
        }
        catch (ArgumentException innerException)
        {
            Dispose();
            throw new InvalidOperationException("Could not read messagesImpl in outlookFolder", innerException);
        }
        return result;
    }

    public CalendarComponentCollection ReadAllMessages(RenvoNex.Outlook.OutlookFolder parent)
    {
        return ReadMessages(parent, 0, -1);
    }

    public RenvoNex.Outlook.OutlookFolder ReadFolder(uint folderNid)
    {
        try
        {
            if (folderNid == 0)
            {
                throw new ArgumentException("Node Id can not be zero", "folderNid");
            }
            PackWriter table = Storage.OpenNodeTable(folderNid);
            if (table == null)
            {
                throw new InvalidOperationException("Could not read outlookFolder");
            }
            return new RenvoNex.Outlook.OutlookFolder(this, folderNid, recordKey);
        }
        catch (InvalidOperationException)
        {
            Abort();
            throw;
        }
        catch (ArgumentException innerException)
        {
            Abort();
            throw new InvalidOperationException("Could not read outlookFolder", innerException);
        }
    }

    public string EncodeMessage(RenvoNex.Outlook.OutlookFolder outlookFolder, OutlookMessage message)
    {
        if (outlookFolder == null)
        {
            throw new ArgumentNullException("outlookFolder", "The outlookFolder can not be null.");
        }
        if (message == null)
        {
            throw new ArgumentNullException("messageImpl", "The messageImpl can not be null.");
        }
        // A meeting request stored in a calendar folder is saved as an appointment.
        if (outlookFolder.ContainerClass == "IPF.Appointment" && message.GetMessageClass() == "IPM.Schedule.Meeting.Request")
        {
            message.Process(new PropertyItem(Constants.MessageClass, Encoding.Unicode.GetBytes("IPM.Appointment")));
        }
        PropertyTable props = Storage.ImportFolder(message, outlookFolder);
        if (outlookFolder.ContainerClass == "IPF.Appointment")
        {
            props.Add(Constants.AppointmentState, PropertyItem.CreateFromLong(Constants.AppointmentState, 0L));
        }
        Storage.AppendTable(props, outlookFolder.Nid);
        // A message counts as unread unless its Read flag is set, and that drives the folder's
        // unread counter.
        bool unread = (message.GetFlags() & RenvoNex.Outlook.OutlookMessageFlags.Read) != RenvoNex.Outlook.OutlookMessageFlags.Read;
        Storage.SaveFolderCounters(outlookFolder, unread, false);
        Storage.InnerStore().Flush();
        // The returned entry id is the new message's node id followed by the store record key, in
        // Base64. It is empty when no combined bytes result.
        global::NodeId nodeId = new global::NodeId((uint)props.EntryByKey(Constants.FolderNodeId).ReadInt32());
        byte[] array = ByteUtil.Combine(nodeId, recordKey);
        if (array == null)
        {
            return string.Empty;
        }
        return Convert.ToBase64String(array);
    }

    public void RenameStore(MessageStore messageStore)
    {
        if (messageStore == null)
        {
            throw new ArgumentNullException("messageStore", "The messageImpl store could not be null.");
        }
        if (messageStore.Properties() == null || messageStore.Properties().Count == 0)
        {
            throw new InvalidOperationException("Failed to change display name of messageImpl store. The messageImpl store properties can not be null.");
        }
        // Unicode stores keep the name in the Unicode display-name tag and the other mode uses the
        // ANSI one. The store must already have the matching tag before it can be renamed.
        long key = Options == default(EncryptionMode) ? Constants.DisplayName : Constants.DisplayNameAnsi;
        if (!messageStore.Properties().ContainsKey(key))
        {
            throw new InvalidOperationException("Failed to change display name of messageImpl store. The messageImpl store properties are not contains Name property.");
        }
        Storage.SavePropertyStore(messageStore.Properties(), new global::NodeId(33u));
        Storage.InnerStore().Flush();
    }

    public void Abort()
    {
        Dispose();
    }

    internal void WriteFolderProperties(uint nid, PropertyTable propsToWrite)
    {
        global::NodeId nodeId = new global::NodeId(nid);
        Storage.SavePropertyStore(propsToWrite, nodeId);
        IList<TnefEncoder.SortedEntry> list = new List<TnefEncoder.SortedEntry>();
        list.Add(new TnefEncoder.SortedEntry(Constants.DisplayName, propsToWrite.EntryByKey(Constants.DisplayName).Bytes()));
        Storage.WriteEntryRows(list, nodeId);
        Storage.InnerStore().Flush();
    }

    internal RenvoNex.Outlook.OutlookFolder CreateSubfolder(RenvoNex.Outlook.OutlookFolder parentFolder, string folderName, string containerClass)
    {
        RenvoNex.Outlook.OutlookFolderCollection subFolders = parentFolder.GetSubFolders();
        foreach (RenvoNex.Outlook.OutlookFolder item in subFolders)
        {
            // Names are compared case-insensitively, so "Inbox" and "inbox" count as duplicates.
            if (string.Compare(item.Name, folderName, true) == 0)
            {
                throw new InvalidOperationException("Failed to create the outlookFolder. The outlookFolder with same name already exists.");
            }
        }
        PropertyTable props = CreateMessageProps(folderName, false, containerClass);
        return AddFolder(parentFolder, props);
    }

    internal RenvoNex.Outlook.OutlookFolder AddFolder(RenvoNex.Outlook.OutlookFolder parentFolder, PropertyTable props)
    {
        // Folder properties are saved first so that FolderNodeId is assigned before the
        // hierarchy-table row is written and the folder is read back.
        Storage.SaveFolderProperties(props, parentFolder);
        TnefEncoder table = Storage.GetTable(new global::NodeId(ExtendedCodeKind.HierarchyTable, parentFolder.Nid.Index()));
        table.WriteAttribute(props);
        Storage.InnerStore().Flush();
        global::NodeId nodeId = new global::NodeId((uint)props.EntryByKey(Constants.FolderNodeId).ReadInt32());
        return ReadFolder(nodeId.Packed());
    }

    internal void ReparentNode(uint nid, uint parentNid)
    {
        global::NodeId nodeId = new global::NodeId(nid);
        // The node is written under its new parent before the old entry is removed, so it is never
        // missing from both places.
        Storage.WriteFolderEntries(nodeId, parentNid);
        DeleteNode(nodeId);
        Storage.InnerStore().Flush();
    }

    internal void DeleteNode(global::NodeId nid)
    {
        Storage.CreateIdentityEntries(nid);
    }

    internal void ClearNode(global::NodeId nid)
    {
        Storage.DeleteEntry(nid);
    }

    internal void SetFolderContainer(uint nid, RenvoNex.Outlook.OutlookFolder outlookFolder)
    {
        PropertyItem blockInfo = ReadProperty(nid, Constants.MessageFlags);
        global::NodeId nodeId = new global::NodeId(nid);
        Storage.WriteEntryRow(nodeId, outlookFolder.Nid.Packed());
        ClearNode(nodeId);
        bool unread = false;
        if (blockInfo != null && blockInfo.Bytes() != null)
        {
            // Bit 0 of the message flags marks the message as read. When no flags are present, the
            // message is counted as read.
            unread = (blockInfo.ReadInt64() & 1L) != 1L;
        }
        Storage.SaveFolderCounters(outlookFolder, unread, true);
        Storage.InnerStore().Flush();
    }

    internal string GetFullPath(global::NodeId nid, string displayName)
    {
        // When the root handle is 0, node 32802, the subtree top, ends the path.
        if (Storage.RootHandle() == 0 && nid.Packed() == 32802u)
        {
            return displayName;
        }
        EntryRecord2 record = Storage.InnerStore().Find(nid);
        if (record == null)
        {
            throw new InvalidOperationException("Impossible to find the full path.");
        }
        // A node that is its own parent is the root, so recursion stops there.
        if (record.Trailer() != null && record.Header().Packed() == record.Trailer().Packed())
        {
            return displayName;
        }
        if (record.Trailer() == null || record.Trailer().NodeKind() != ExtendedCodeKind.NormalFolder)
        {
            throw new InvalidOperationException("Impossible to find the full path.");
        }
        long key = Options == default(EncryptionMode) ? Constants.DisplayName : Constants.DisplayNameAnsi;
        PropertyItem name = ReadProperty(record.Trailer().Packed(), key);
        if (name == null)
        {
            name = new PropertyItem(key, (byte[])null);
        }
        // This builds the path from the inside out. "Inbox" under "Top" becomes "Top\Inbox", and
        // the recursion continues with the parent.
        return GetFullPath(record.Trailer(), string.Format("{0}\\{1}", name.ReadString(), displayName));
    }

    public void Dispose()
    {
        Dispose6(true);
        GC.SuppressFinalize(this);
    }

    protected void Dispose6(bool disposing)
    {
        if (disposing && Storage != null)
        {
            Storage.Dispose();
        }
        storageAdapter = null;
    }

    /// <summary>
    /// Reads the store's named-property map, node 97, and remaps each named property in props to a
    /// compact index. It appends matching records to the per-message nameIdEntries, nameIdStrings
    /// and guidList state.
    /// </summary>
    private PropertyTable GetMapiProps(IDictionary props)
    {
        PropertyTable result;
        try
        {
            PropertyTable table = new PropertyTable();
            Guid value = default(Guid);
            PackWriter nameMap = Storage.OpenNodeTable(97u);
            byte[] entries = null;
            byte[] guids = null;
            byte[] strings = null;
            foreach (PropertyItem item in nameMap.Values())
            {
                switch (item.Key())
                {
                    // Map record keys 2, 3 and 4 hold the guid, entry and string streams. Guids
                    // and entries are required, while strings are needed only when a string-named
                    // property is met.
                    case 2L:
                        guids = item.Bytes();
                        break;
                    case 3L:
                        entries = item.Bytes();
                        break;
                    case 4L:
                        strings = item.Bytes();
                        break;
                }
            }
            if (entries == null || guids == null)
            {
                throw new InvalidOperationException("Failed to get named properties");
            }
            foreach (PropertyItem property in props.Values)
            {
                long id = property.RawId();
                MessagePart info = new MessagePart();
                // Named property ids run from 0x8000 upward and each entry in the entry stream is
                // 8 bytes, so id 0x8003 maps to offset (0x8003 - 0x8000) * 8 = 24. Ids outside the
                // stream are skipped rather than failing the whole load.
                int offset = (int)((id >> 16) - 32768L) * 8;
                // The upper bound leaves room for a full 8-byte entry, so an entries array of
                // length 16 accepts offsets 0 and 8 only.
                if (offset < 0 || offset > entries.Length - 8)
                {
                    continue;
                }
                byte[] entry = new byte[8];
                Buffer.BlockCopy(entries, offset, entry, 0, entry.Length);
                info.Load(entry);
                // Guid index 1 resolves to the fixed MAPI set and index 2 to the fixed
                // public-strings set, and index 0 leaves the GUID from the previous property in
                // place. Only indexes 3 and above read from the guid stream.
                if (info.GuidIndex == 1)
                {
                    value = new Guid("00020328-0000-0000-C000-000000000046");
                }
                else if (info.GuidIndex == 2)
                {
                    value = new Guid("00020329-0000-0000-C000-000000000046");
                }
                else if (info.GuidIndex >= 3)
                {
                    // Stream guids start at index 3 and are 16 bytes each, so index 5 reads bytes
                    // 32 to 47.
                    long guidOffset = ((long)info.GuidIndex - 3L) * 16L;
                    if (guidOffset < 0L || guidOffset > guids.Length - 16L)
                    {
                        throw new InvalidOperationException("Failed to get named properties");
                    }
                    byte[] destinationArray = new byte[16];
                    Array.Copy(guids, (int)guidOffset, destinationArray, 0, destinationArray.Length);
                    value = new Guid(destinationArray);
                    // The guid list is rebuilt per load without duplicates, and the entry's index
                    // is renumbered to its position in this list plus 3. The written name map
                    // therefore only holds guids that are actually used.
                    if (!guidList.Contains(value))
                    {
                        guidList.Add(value);
                    }
                    info.GuidIndex = guidList.IndexOf(value) + 3;
                }
                // Each kept property gets the next sequential index, which also becomes its new
                // tag 0x8000 + namedPropCount. The source file's numbering is not preserved.
                info.Index = namedPropCount;
                string name;
                // A name kind of 0 means a numeric id, written as four hex digits. Any other kind
                // reads a length-prefixed string from the strings stream at offset Identifier.
                if (info.NameKind() == 0)
                {
                    name = info.Identifier.ToString("X4");
                }
                else
                {
                    if (strings == null)
                    {
                        throw new InvalidOperationException("Failed to get named properties");
                    }
                    long rawStringOffset = (long)info.Identifier;
                    // The first check ensures the 4-byte length prefix fits. The second ensures
                    // the declared length fits after the prefix. Either failure aborts the whole
                    // mapping.
                    if (rawStringOffset < 0L || rawStringOffset > strings.Length - 4L)
                    {
                        throw new InvalidOperationException("Failed to get named properties");
                    }
                    int stringOffset = (int)rawStringOffset;
                    int length = BitConverter.ToInt32(strings, stringOffset);
                    if (length < 0 || length > strings.Length - stringOffset - 4)
                    {
                        throw new InvalidOperationException("Failed to get named properties");
                    }
                    byte[] nameBytes = new byte[length];
                    Buffer.BlockCopy(strings, stringOffset + 4, nameBytes, 0, length);
                    // Unicode stores use UTF-16 names, and the other encryption mode reads
                    // single-byte ASCII. The same test selects the display-name tag elsewhere in
                    // this class.
                    if (Options == default(EncryptionMode))
                    {
                        name = Encoding.Unicode.GetString(nameBytes);
                    }
                    else
                    {
                        name = Encoding.ASCII.GetString(nameBytes);
                    }
                    // The identifier is rewritten to the offset in the newly built strings stream,
                    // which is its length before this append. The first string lands at 0, and a
                    // 5-byte name moves the next one to 4 + 5 = 9.
                    info.Identifier = (uint)(nameIdStrings == null ? 0 : nameIdStrings.Length);
                    nameIdStrings = ByteUtil.Combine(nameIdStrings, ByteUtil.Combine(BitConverter.GetBytes(length), nameBytes));
                }
                // The new tag keeps the original property type in the low 16 bits and puts the
                // remapped named id in the high 16 bits.
                long tag = ByteUtil.Combine((ushort)(32768 + namedPropCount), (ushort)property.Kind());
                string streamName = StreamStringValue(tag, (PropertyTag2)property.Kind());
                PropertyItem namedValue = new PropertyItem(streamName, tag, 6L, property.Bytes());
                info.Load(value, name, namedValue);
                nameIdEntries = ByteUtil.Combine(nameIdEntries, info.ToEntryBytes());
                table.Add(info.RawId(), info);
                namedProperties.Add(info.RawId(), info);
                namedPropCount++;
            }
            result = table;
        }
        catch
        {
            result = new PropertyTable();
        }
        return result;
    }

    private OutlookMessage GetSbNodeData(PackWriter table)
    {
        PropertyTable props = new PropertyTable();
        PropertyTable namedProps = new PropertyTable();
        foreach (PropertyItem item in table.Values())
        {
            string text = StreamStringValue(item.RawId(), item.Kind());
            long id = item.RawId();
            // These two tags are the subject properties, which are split into prefix and
            // normalized subject instead of being copied.
            if (id == 3604510L || id == 3604511L)
            {
                AddSubjectProps(props, item.Bytes());
                continue;
            }
            PropertyItem property = new PropertyItem(text, item.RawId(), 6L, item.Bytes());
            // Multi-valued string and binary properties keep their value lists in ChildList, so
            // the lists are copied across to the new property.
            if (property.Kind() == 4126 || property.Kind() == 4127)
            {
                foreach (string value in item.ChildList())
                {
                    property.ChildList().Add(value);
                }
            }
            else if (property.Kind() == 4354)
            {
                foreach (byte[] value in item.ChildList())
                {
                    property.ChildList().Add(value);
                }
            }
            if ((item.RawId() >> 16) < 32768L || (item.RawId() >> 16) > 65534L)
            {
                props.Add(item.RawId(), property);
            }
            else
            {
                namedProps.Add(item.RawId(), property);
            }
        }
        namedProps = GetMapiProps(namedProps);
        foreach (MessagePart info in namedProps.GetValues())
        {
            if (info.Bytes() != null)
            {
                props.Add(info.RawId(), info);
            }
        }
        long storeSupportMask = Options == default(EncryptionMode) ? 265849L : 134777L;
        // The store support mask is added so that readers know whether string properties are
        // Unicode.
        props.Add(Constants.StoreSupportMask, PropertyItem.CreateFromLongPair(Constants.StoreSupportMask, storeSupportMask, 0L));
        // This runs after the named properties are merged, so the RTF is built from the final
        // property set.
        PrepareRtfBody(props);
        return OutlookMessage.CreateFromProperties(props, false);
    }

    private void AddSBAttachments(BlockReference parent, OutlookMessage msg)
    {
        if (parent.Address() == 0)
        {
            return;
        }
        TnefEncoder table = Storage.EnumerateTable(parent, ExtendedCodeKind.AttachmentTable);
        if (table == null)
        {
            return;
        }
        foreach (UIntPair key in table.EnumerateKeys())
        {
            MsgAttachment attachment = new MsgAttachment();
            PackWriter records = Storage.EnumerateRecords(parent, new global::NodeId(key.First()));
            foreach (PropertyItem rap in records.Values())
            {
                if (rap.Bytes() == null)
                {
                    continue;
                }
                string text = StreamStringValue(rap.RawId(), rap.Kind());
                PropertyItem property = new PropertyItem(text, rap.RawId(), 6L, rap.Bytes());
                if (rap.ChildList().Count != 0)
                {
                    foreach (object value in rap.ChildList())
                    {
                        property.ChildList().Add(value);
                    }
                }
                if (property.Kind() != 13)
                {
                    attachment.Process(property);
                }
                else
                {
                    // Object-typed properties hold a 4-byte node id. A message node becomes an
                    // embedded message, and an attachment-object node becomes an embedded OLE
                    // storage.
                    global::NodeId objectId = new global::NodeId(BitConverter.ToUInt32(property.Bytes(), 0));
                    if (objectId.NodeKind() == ExtendedCodeKind.NormalMessage)
                    {
                        PackWriter embeddedRecords = Storage.EnumerateRecords(records.Header().MiniFat(), objectId);
                        OutlookMessage embedded = GetSbNodeData(embeddedRecords);
                        // Embedded messages are loaded recursively, including their own
                        // attachments and recipients, and then serialized into the attachment.
                        AddSBAttachments(embeddedRecords.Header().MiniFat(), embedded);
                        AddSBRecipients(embeddedRecords.Header().MiniFat(), embedded);
                        MemoryStream stream = new MemoryStream();
                        embedded.WriteTo(stream);
                        EmbeddedStreamProperty embeddedProperty = new EmbeddedStreamProperty(rap.RawId());
                        embeddedProperty.SetData(stream.ToArray());
                        foreach (PropertyItem value in embedded.GetRecords().GetValues())
                        {
                            embeddedProperty.Properties().Add(value.RawId(), value);
                        }
                        embeddedProperty.SetFormat(DocumentFormat.Outlook());
                        attachment.StoreRecord(embeddedProperty, 6L, rap.RawId());
                        // The 16777216 flag marks the attachment data as an embedded message.
                        attachment.GetPropertyList().GetRecords().Add(rap.RawId(), PropertyItem.CreateFromLongPair(rap.RawId(), 4294967295L, 16777216L));
                    }
                    else if (objectId.NodeKind() == ExtendedCodeKind.AttachmentObject)
                    {
                        Chunk chunk = Storage.OpenEntry(records.Header().MiniFat());
                        byte[] data = null;
                        if (chunk is EntryTable)
                        {
                            foreach (StreamSet entry in ((EntryTable)chunk).Items())
                            {
                                Chunk block = Storage.OpenEntry(entry.Fat());
                                if (block is BlockChainWriter)
                                {
                                    foreach (BlockReference reference in ((BlockChainWriter)block).Entries())
                                    {
                                        BlockChain chain = (BlockChain)Storage.OpenEntry(reference);
                                        foreach (BlockReference blockReference in chain.Blocks())
                                        {
                                            StorageBlock storageBlock = (StorageBlock)Storage.OpenEntry(blockReference);
                                            data = ByteUtil.Combine(data, storageBlock.Data());
                                        }
                                    }
                                }
                                else if (block is BlockChain)
                                {
                                    foreach (BlockReference blockReference in ((BlockChain)block).Blocks())
                                    {
                                        StorageBlock storageBlock = (StorageBlock)Storage.OpenEntry(blockReference);
                                        data = ByteUtil.Combine(data, storageBlock.Data());
                                    }
                                }
                                else if (block is StorageBlock)
                                {
                                    data = ByteUtil.Combine(data, ((StorageBlock)block).Data());
                                }
                            }
                        }
                        if (data != null)
                        {
                            EmbeddedStreamProperty objectProperty = new EmbeddedStreamProperty(rap.RawId());
                            objectProperty.SetData(data);
                            long index = 0L;
                            // The collected block bytes are parsed as a compound file. Each
                            // top-level stream becomes an indexed sub-property, and each storage
                            // is skipped.
                            CompoundFile compoundFile = new CompoundFile(new MemoryStream(data));
                            foreach (string name in compoundFile.RootStorage().Keys)
                            {
                                if (compoundFile.RootStorage()[name] is MemoryStream)
                                {
                                    byte[] streamData = ((MemoryStream)compoundFile.RootStorage()[name]).ToArray();
                                    PropertyItem streamProperty = new PropertyItem(name, index, 6L, streamData);
                                    objectProperty.Properties().Add(index, streamProperty);
                                    index++;
                                }
                            }
                            objectProperty.SetFormat(new DocumentFormat(compoundFile.RootStorage().GetClassId()));
                            attachment.StoreRecord(objectProperty, 6L, rap.RawId());
                            // The 67108864 flag marks OLE storage data. It is only set when block
                            // data was found.
                            attachment.GetPropertyList().GetRecords().Add(rap.RawId(), PropertyItem.CreateFromLongPair(rap.RawId(), 4294967295L, 67108864L));
                        }
                    }
                }
                // Attachment numbers are taken from the current count, so they run 0, 1, 2 in
                // table order.
                attachment.Process(PropertyItem.CreateFromLong(Constants.AttachmentNumber, msg.Attachments().Count));
                // This call runs once for every property record, so it applies repeatedly to the
                // same attachment.
                NameIdEntry.Apply(attachment);
            }
            msg.Attachments().Add(attachment);
        }
    }

    private int AddSBAttachments(BlockReference parent, MsgFileWriter writer)
    {
        if (parent.Address() == 0)
        {
            return 0;
        }
        TnefEncoder table = Storage.EnumerateTable(parent, ExtendedCodeKind.AttachmentTable);
        if (table == null)
        {
            return 0;
        }
        int num = 0;
        foreach (UIntPair item in table.EnumerateKeys())
        {
            string storageName = writer.GetAttachmentStorageName(num);
            writer.WriteAttachmentStorage(num);
            BinaryPayloadWriter payloadWriter = new BinaryPayloadWriter();
            RecordReader recordReader = new RecordReader(parent, item.First(), Storage.InnerStore());
            // The same skip-first pattern is used as in SaveMessage: the first record is discarded
            // and the loop processes the following ones.
            PropertyRecord record = recordReader.ReadNext();
            while (record != null)
            {
                record = recordReader.ReadNext();
                if (record == null || record.Data() == null)
                {
                    continue;
                }
                writer.WriteObjectProperty(record, storageName, payloadWriter);
            }
            writer.WritePropertyValue(Constants.AttachmentNumber, BitConverter.GetBytes((long)num), storageName, payloadWriter);
            writer.WritePropertiesStream(((MemoryStream)payloadWriter.GetStream()).ToArray(), storageName);
            num++;
        }
        return num;
    }

    private void AddSBRecipients(BlockReference parent, OutlookMessage msg)
    {
        if (parent.Address() == 0)
        {
            return;
        }
        TnefEncoder table = Storage.EnumerateTable(parent, ExtendedCodeKind.RecipientTable);
        if (table == null)
        {
            return;
        }
        TnefEncoder.BlockReader reader = table.CreateReader();
        while (reader.ReadNextRecord())
        {
            byte[] data = reader.Buffer();
            MapiRecipient recipient = new MapiRecipient();
            recipient.currentCodePage = msg.CodePage;
            AttachmentEntry[] columns = table.GetLayout().GetColumns();
            for (int i = 0; i < columns.Length; i++)
            {
                AttachmentEntry column = columns[i];
                // Property ids 26610 and 26611 are never copied into recipients.
                if (column.PropertyId() == 26610 || column.PropertyId() == 26611 || data == null)
                {
                    continue;
                }
                byte[] value;
                try
                {
                    value = table.ReadValue(column, data);
                }
                catch
                {
                    continue;
                }
                if (value == null)
                {
                    continue;
                }
                string text = StreamStringValue(column.Tag(), column.PropertyType());
                recipient.Process(new PropertyItem(text, column.Tag(), 6L, value));
            }
            // Recipient instance keys step by 3 from the base value. Recipient 0 gets the base
            // value and recipient 2 gets the base value plus 6.
            byte[] instanceKey = RtfCompressionHelper.ToLittleEndianBytes(msg.Recipients().Count * 3 + 2399141888L);
            recipient.Process(PropertyItem.CreateFromBytes(Constants.InstanceKey, instanceKey));
            recipient.Process(PropertyItem.CreateFromLongPair(Constants.RowId, msg.Recipients().Count, 0L));
            msg.Recipients().Add(recipient);
        }
    }

    private int StreamSbRecipients(BlockReference parent, MsgFileWriter writer)
    {
        if (parent.Address() == 0)
        {
            return 0;
        }
        TnefEncoder table = Storage.EnumerateTable(parent, ExtendedCodeKind.RecipientTable);
        if (table == null)
        {
            return 0;
        }
        int value = 0;
        foreach (UIntPair item in table.EnumerateKeys())
        {
            string storageName = writer.GetRecipientStorageName(value);
            SerializedStreamBuilder builder = new SerializedStreamBuilder();
            byte[] data = table.ReadBlockBytes(item.First());
            writer.WriteRecipientStorage(value);
            AttachmentEntry[] columns = table.GetLayout().GetColumns();
            for (int i = 0; i < columns.Length; i++)
            {
                AttachmentEntry column = columns[i];
                if (column.PropertyId() == 26610 || column.PropertyId() == 26611 || data == null)
                {
                    continue;
                }
                byte[] propertyValue = table.ReadValue(column, data);
                if (propertyValue == null)
                {
                    continue;
                }
                writer.WritePropertyValue(column.Tag(), propertyValue, storageName, builder);
            }
            // This differs from the load path, where the step is per recipient times 3. Here it
            // adds value + 3, so recipient 0 gets the base value plus 3, and row ids start at 1
            // instead of 0.
            byte[] instanceKey = RtfCompressionHelper.ToLittleEndianBytes(value + 3 + 2399141888L);
            writer.WritePropertyValue(Constants.InstanceKey, instanceKey, storageName, builder);
            writer.WritePropertyValue(Constants.RowId, BitConverter.GetBytes(value + 1L), storageName, builder);
            writer.WritePropertiesStream(((MemoryStream)builder.GetStream()).ToArray(), storageName);
            value++;
        }
        return value;
    }

    private MsgPropertyWriter GetMapiProps()
    {
        return new MsgPropertyWriter(namedProperties, guidList, nameIdEntries, nameIdStrings);
    }

    private void PrepareRtfBody(PropertyTable props)
    {
        byte[] decompressed;
        // Compressed RTF that decompresses becomes the uncompressed body and is marked as in sync.
        if (props.EntryByKey(Constants.RtfCompressed) != null && RtfCompressionHelper.TryDecompress(props.EntryByKey(Constants.RtfCompressed).Bytes(), out decompressed))
        {
            props.Add(Constants.RtfUncompressed, new PropertyItem(Constants.RtfUncompressed, PropertyItem.DefaultTypeCode, decompressed));
            props.Add(Constants.RtfInSync, new PropertyItem(Constants.RtfInSync, PropertyItem.DefaultTypeCode, BitConverter.GetBytes(1L)));
        }
        // These tags are the HTML body as binary and as string. Without either, no RTF is
        // generated from HTML.
        if (props.EntryByKey(269680898L) == null && props.EntryByKey(269680670L) == null)
        {
            return;
        }
        Encoding encoding;
        if (props.EntryByKey(Constants.InternetCodePage) == null)
        {
            // When no internet code page is present, the HTML bytes are decoded as ASCII.
            encoding = Encoding.ASCII;
        }
        else
        {
            long codePage = props.EntryByKey(Constants.InternetCodePage).ReadInt64();
            encoding = Encoding.GetEncoding((int)codePage);
        }
        string html = string.Empty;
        if (props.EntryByKey(269680898L) != null)
        {
            if (props.EntryByKey(269680898L).Bytes() != null)
            {
                html = encoding.GetString(props.EntryByKey(269680898L).Bytes());
            }
        }
        else if (props.EntryByKey(269680670L) != null && props.EntryByKey(269680670L).Bytes() != null)
        {
            html = encoding.GetString(props.EntryByKey(269680670L).Bytes());
        }
        string rtf = TextTransforms.ToRtfText(html);
        CharsetResolver charsetResolver = new CharsetResolver();
        charsetResolver.Analyze(rtf);
        Encoding rtfEncoding = Encoding.GetEncoding(charsetResolver.GetCodePage());
        charsetResolver.Reset();
        byte[] rtfBytes = rtfEncoding.GetBytes(rtf);
        // The HTML-derived RTF replaces any decompressed RTF set above. The in-sync flag is only
        // added as 0 when none exists yet.
        props.Add(Constants.RtfUncompressed, new PropertyItem(Constants.RtfUncompressed, PropertyItem.DefaultTypeCode, rtfBytes));
        if (!props.ContainsKey(Constants.RtfInSync))
        {
            props.Add(Constants.RtfInSync, new PropertyItem(Constants.RtfInSync, PropertyItem.DefaultTypeCode, BitConverter.GetBytes(0L)));
        }
    }

    /// <summary>
    /// Returns the __substg1.0_ stream name, tag in eight hex digits, for types stored as streams.
    /// Other types return empty.
    /// </summary>
    private string StreamStringValue(long tag, int type)
    {
        switch (type)
        {
            case 13:
            case 30:
            case 31:
            case 72:
            case 258:
            case 4098:
            case 4099:
            case 4100:
            case 4101:
            case 4102:
            case 4103:
            case 4116:
            case 4126:
            case 4127:
            case 4354:
            case 4160:
            case 4168:
                return "__substg1.0_" + tag.ToString("X8");
            default:
                return string.Empty;
        }
    }

    private string StreamStringValue(long tag, PropertyTag2 type)
    {
        switch (type)
        {
            case PropertyTag2.Object:
            case PropertyTag2.String8:
            case PropertyTag2.Unicode:
            case PropertyTag2.Binary:
            case PropertyTag2.MultipleInt16:
            case PropertyTag2.MultipleInt32:
            case PropertyTag2.MultipleFloat32:
            case PropertyTag2.MultipleFloat64:
            case PropertyTag2.MultipleCurrency:
            case PropertyTag2.MultipleAppTime:
            case PropertyTag2.MultipleInt64:
            case PropertyTag2.MultipleSystemTime:
            case PropertyTag2.MultipleGuid:
                return "__substg1.0_" + tag.ToString("X8");
            default:
                return string.Empty;
        }
    }

    private void StreamAttachmentTable(uint nid, OutlookMessage msg)
    {
        if (nid == 0)
        {
            throw new ArgumentException("Node Id can not be zero", "messageNid");
        }
        if (msg == null)
        {
            throw new ArgumentException("msg");
        }
        AddSBAttachments(Storage.GetEntryId(new global::NodeId(nid)), msg);
    }

    private int StreamAttachmentTable(uint nid, MsgFileWriter writer)
    {
        if (nid == 0)
        {
            throw new ArgumentException("Node Id can not be zero", "messageNid");
        }
        if (writer == null)
        {
            throw new ArgumentException("writer");
        }
        return AddSBAttachments(Storage.GetEntryId(new global::NodeId(nid)), writer);
    }

    private void StreamMessageTable(uint nid, OutlookMessage msg)
    {
        if (nid == 0)
        {
            throw new ArgumentException("Node Id can not be zero", "messageNid");
        }
        if (msg == null)
        {
            throw new ArgumentException("msg");
        }
        EntryRecord2 record = Storage.InnerStore().Find(new global::NodeId(nid));
        AddSBRecipients(record.Next(), msg);
    }

    private int StreamMessageTable(uint nid, MsgFileWriter writer)
    {
        if (nid == 0)
        {
            throw new ArgumentException("Node Id can not be zero", "messageNid");
        }
        if (writer == null)
        {
            throw new ArgumentException("writer");
        }
        EntryRecord2 record = Storage.InnerStore().Find(new global::NodeId(nid));
        return StreamSbRecipients(record.Next(), writer);
    }

    private void AddSubjectProps(PropertyTable props, byte[] bytes)
    {
        int num = 0;
        // Unicode stores set num to 1, which turns each subject tag into its Unicode variant, type
        // 0x1F instead of 0x1E.
        if (Options == default(EncryptionMode))
        {
            num = 1;
        }
        int typeCode = 30 + num;
        string suffix = typeCode.ToString("X4");
        byte[] data = ByteUtil.Combine(bytes, Options);
        if (data == null)
        {
            return;
        }
        props.Add(Constants.Subject + num, new PropertyItem("__substg1.0_0037" + suffix, Constants.Subject + num, 6L, data));
        string subject = props.EntryByKey(Constants.Subject + num).ReadString();
        if (string.IsNullOrEmpty(subject))
        {
            return;
        }
        // A subject of the form "word: rest" is split. For "RE: Hello", the prefix is "RE: " and
        // the normalized subject is "Hello".
        if (!Regex.IsMatch(subject, "^\\w+:\\s"))
        {
            props.Add(Constants.NormalizedSubject + num, new PropertyItem("__substg1.0_0E1D" + suffix, Constants.NormalizedSubject + num, 6L, data));
            return;
        }
        Match match = Regex.Match(subject, "^\\w+:\\s");
        byte[] prefix;
        if (num == 1)
        {
            prefix = Encoding.Unicode.GetBytes(match.Value);
        }
        else
        {
            prefix = Encoding.ASCII.GetBytes(match.Value);
        }
        props.Add(Constants.SubjectPrefix + num, new PropertyItem("__substg1.0_003D" + suffix, Constants.SubjectPrefix + num, 6L, prefix));
        byte[] normalized;
        if (num == 1)
        {
            normalized = Encoding.Unicode.GetBytes(subject.Substring(match.Value.Length, subject.Length - match.Value.Length));
        }
        else
        {
            normalized = Encoding.ASCII.GetBytes(subject.Substring(match.Value.Length, subject.Length - match.Value.Length));
        }
        props.Add(Constants.NormalizedSubject + num, new PropertyItem("__substg1.0_0E1D" + suffix, Constants.NormalizedSubject + num, 6L, normalized));
    }

    /// <summary>
    /// This is the streaming twin of AddSubjectProps. Both must apply the same prefix rule so that
    /// loaded and saved messages agree.
    /// </summary>
    private void StreamSubjectProps(PropertyRecord record, string name, PropertyBag bag, MsgFileWriter writer)
    {
        int num = Options == default(EncryptionMode) ? 1 : 0;
        byte[] data = ByteUtil.Combine(record.Data(), Options);
        if (data == null)
        {
            return;
        }
        writer.WritePropertyValue(Constants.Subject + num, data, name, bag);
        string subject;
        if (num == 1)
        {
            subject = Encoding.Unicode.GetString(data);
        }
        else
        {
            subject = Encoding.ASCII.GetString(data);
        }
        if (string.IsNullOrEmpty(subject))
        {
            return;
        }
        if (!Regex.IsMatch(subject, "^\\w+:\\s"))
        {
            writer.WritePropertyValue(Constants.NormalizedSubject + num, data, name, bag);
            return;
        }
        Match match = Regex.Match(subject, "^\\w+:\\s");
        byte[] prefix;
        if (num == 1)
        {
            prefix = Encoding.Unicode.GetBytes(match.Value);
        }
        else
        {
            prefix = Encoding.ASCII.GetBytes(match.Value);
        }
        writer.WritePropertyValue(Constants.SubjectPrefix + num, prefix, name, bag);
        byte[] normalized;
        if (num == 1)
        {
            normalized = Encoding.Unicode.GetBytes(subject.Substring(match.Value.Length, subject.Length - match.Value.Length));
        }
        else
        {
            normalized = Encoding.ASCII.GetBytes(subject.Substring(match.Value.Length, subject.Length - match.Value.Length));
        }
        writer.WritePropertyValue(Constants.NormalizedSubject + num, normalized, name, bag);
    }

    private void InitFileStructures()
    {
        Storage.WriteHierarchyTable(1549u);
        Storage.WriteContentTable(1550u);
        Storage.WriteRecipientTable(1551u);
        Storage.WriteAttachmentTable(1552u);
        Storage.WriteFolderTable(1682u);
        Storage.WriteMessageTable(1649u);
        Storage.WriteReportFolder(null, false);
    }

    private void SetRootFolderSearchContentsField()
    {
        PropertyTable props = CreateSpamFolderProps(false);
        Storage.SaveLinkedEntry(props, 8739u, 290u);
    }

    private void InitDeletedItems()
    {
        PropertyTable props = CreateIPMDeletedFolderProps(false);
        Storage.SaveEntryField(props, ExtendedCodeKind.NormalFolder, 32802u);
        Storage.WriteNodeField(1549u, ExtendedCodeKind.HierarchyTable);
        Storage.WriteNodeField(1550u, ExtendedCodeKind.ContentsTable);
        Storage.WriteNodeField(1551u, ExtendedCodeKind.AssociatedContentsTable);
    }

    private void InitSearchRoot()
    {
        PropertyTable props = CreateSearchFolderProps(false);
        Storage.SaveEntryField(props, ExtendedCodeKind.NormalFolder, 290u);
        Storage.WriteNodeField(1549u, ExtendedCodeKind.HierarchyTable);
        Storage.WriteNodeField(1550u, ExtendedCodeKind.ContentsTable);
        Storage.WriteNodeField(1551u, ExtendedCodeKind.AssociatedContentsTable);
    }

    private void InitIpmSubtree()
    {
        PropertyTable props = CreateIPMSubTreeFolderProps(false);
        Storage.SaveEntryField(props, ExtendedCodeKind.NormalFolder, 290u);
        IList<PropertyTable> list = new List<PropertyTable>();
        list.Add(CreateIPMDeletedFolderProps(true));
        Storage.WriteRecipientListField(1549u, ExtendedCodeKind.HierarchyTable, list);
        Storage.WriteNodeField(1550u, ExtendedCodeKind.ContentsTable);
        Storage.WriteNodeField(1551u, ExtendedCodeKind.AssociatedContentsTable);
    }

    private PropertyTable CreateMessageProps(string displayName, bool hasSubfolders, string containerClass)
    {
        PropertyTable props = new PropertyTable();
        byte[] bytes = Encoding.Unicode.GetBytes(displayName);
        props.Add(Constants.DisplayName, new PropertyItem(Constants.DisplayName, bytes));
        props.Add(Constants.ContentCount, PropertyItem.CreateFromLong(Constants.ContentCount, 0L));
        props.Add(Constants.ContentUnreadCount, PropertyItem.CreateFromLong(Constants.ContentUnreadCount, 0L));
        props.Add(Constants.Subfolders, PropertyItem.CreateFromLong(Constants.Subfolders, Convert.ToInt64(hasSubfolders)));
        if (!string.IsNullOrEmpty(containerClass))
        {
            props.Add(907214879L, new PropertyItem(907214879L, Encoding.Unicode.GetBytes(containerClass)));
        }
        return props;
    }

    private void CreateRootFolderProps()
    {
        // The root folder has an empty name and is flagged as having subfolders. It lists the
        // subtree, search root and spam folder in its hierarchy.
        PropertyTable props = CreateMessageProps(string.Empty, true, null);
        Storage.SaveLinkedEntry(props, 290u, 290u);
        IList<PropertyTable> list = new List<PropertyTable>();
        list.Add(CreateIPMSubTreeFolderProps(true));
        list.Add(CreateSearchFolderProps(true));
        list.Add(CreateSpamFolderProps(true));
        Storage.WriteRecipientList(1549u, 301u, list);
        Storage.WriteRecordPair(1550u, 302u);
        Storage.WriteRecordPair(1551u, 303u);
    }

    private PropertyTable CreateIPMSubTreeFolderProps(bool realParent)
    {
        PropertyTable props = CreateMessageProps("Top of Personal Folders", true, null);
        if (realParent)
        {
            props.Add(Constants.FolderNodeId, PropertyItem.CreateFromLong(Constants.FolderNodeId, 32802L));
        }
        return props;
    }

    private PropertyTable CreateIPMDeletedFolderProps(bool realParent)
    {
        PropertyTable props = CreateMessageProps("Deleted Items", false, null);
        if (realParent)
        {
            props.Add(Constants.FolderNodeId, PropertyItem.CreateFromLong(Constants.FolderNodeId, 32866L));
        }
        return props;
    }

    private PropertyTable CreateSearchFolderProps(bool realParent)
    {
        PropertyTable props = CreateMessageProps("Search Root", false, null);
        if (realParent)
        {
            props.Add(Constants.FolderNodeId, PropertyItem.CreateFromLong(Constants.FolderNodeId, 32834L));
        }
        return props;
    }

    private PropertyTable CreateSpamFolderProps(bool realParent)
    {
        PropertyTable props = CreateMessageProps("SPAM Search Folder 2", false, null);
        if (realParent)
        {
            props.Add(Constants.FolderNodeId, PropertyItem.CreateFromLong(Constants.FolderNodeId, 8739L));
        }
        return props;
    }

    private void SetSearchFolderSearchCriteria()
    {
        Storage.WriteRecord(481u);
        Storage.WriteRecord(513u);
    }

    private void CreateFolderExtraProps()
    {
        PropertyTable props = new PropertyTable();
        // A fresh GUID becomes the store record key. Every entry id in this store is a node id
        // followed by these 16 bytes.
        byte[] array = Guid.NewGuid().ToByteArray();
        props.Add(Constants.RecordKey, new PropertyItem(Constants.RecordKey, array));
        byte[] bytes = Encoding.Unicode.GetBytes("Personal folders");
        props.Add(Constants.DisplayName, new PropertyItem(Constants.DisplayName, bytes));
        byte[] key = ByteUtil.Combine(new global::NodeId(32802u), array);
        props.Add(Constants.IpmSubtreeEntryId, new PropertyItem(Constants.IpmSubtreeEntryId, key));
        byte[] key2 = ByteUtil.Combine(new global::NodeId(32866u), array);
        props.Add(Constants.WastebasketEntryId, new PropertyItem(Constants.WastebasketEntryId, key2));
        byte[] key3 = ByteUtil.Combine(new global::NodeId(32834u), array);
        props.Add(Constants.FinderEntryId, new PropertyItem(Constants.FinderEntryId, key3));
        props.Add(1744764931L, PropertyItem.CreateFromLong(1744764931L, 0L));
        Storage.SaveEntryId(props, 33u);
    }

    private void CreateUnknownFolderProps()
    {
        PropertyMapWriter propertyMapWriter = new PropertyMapWriter(Storage);
        propertyMapWriter.InitializeProperties();
    }

    private sealed class MessageEnumerable : IEnumerable<AttachmentRecord>
    {
        private readonly TnefEncoder table;
        private readonly byte[] recordKey;
        private readonly int count;
        private readonly int start;

        public MessageEnumerable(TnefEncoder table, byte[] recordKey, int count, int start)
        {
            this.table = table;
            this.count = count;
            this.start = start;
            this.recordKey = recordKey;
        }

        IEnumerator<AttachmentRecord> IEnumerable<AttachmentRecord>.GetEnumerator()
        {
            return new MessageEnumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new MessageEnumerator(this);
        }

        internal sealed class MessageEnumerator : IEnumerator<AttachmentRecord>
        {
            private AttachmentRecord current;
            private int position;
            private readonly TnefEncoder.BlockReader reader;
            private readonly MessageEnumerable owner;

            public MessageEnumerator(MessageEnumerable owner)
            {
                this.owner = owner;
                // With a count of 0 no reader is created, and MoveNext returns false before it
                // would use one.
                if (owner.count != 0)
                {
                    reader = owner.table.CreateReader();
                    if (owner.start > 0)
                    {
                        reader.Seek(owner.start);
                    }
                }
            }

            public bool MoveNext()
            {
                if (owner.count == 0 || (owner.count > 0 && position >= owner.count))
                {
                    return false;
                }
                if (reader.ReadNextRecord())
                {
                    byte[] data = reader.Buffer();
                    position++;
                    current = new AttachmentRecord(owner.table, data, owner.recordKey);
                    return true;
                }
                return false;
            }

            AttachmentRecord IEnumerator<AttachmentRecord>.Current
            {
                get
                {
                    return current;
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    return current;
                }
            }

            void IEnumerator.Reset()
            {
                throw new NotSupportedException();
            }

            void IDisposable.Dispose()
            {
            }
        }
    }

    private sealed class FolderEnumerable : IEnumerable<RenvoNex.Outlook.OutlookFolder>
    {
        private readonly TnefEncoder table;
        private readonly MsgWriter writer;

        public FolderEnumerable(TnefEncoder table, MsgWriter writer)
        {
            this.table = table;
            this.writer = writer;
        }

        IEnumerator<RenvoNex.Outlook.OutlookFolder> IEnumerable<RenvoNex.Outlook.OutlookFolder>.GetEnumerator()
        {
            return new FolderEnumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new FolderEnumerator(this);
        }

        internal sealed class FolderEnumerator : IEnumerator<RenvoNex.Outlook.OutlookFolder>
        {
            private RenvoNex.Outlook.OutlookFolder current;
            private readonly TnefEncoder.BlockReader reader;
            private readonly FolderEnumerable owner;

            public FolderEnumerator(FolderEnumerable owner)
            {
                this.owner = owner;
                reader = owner.table.CreateReader();
            }

            public bool MoveNext()
            {
                // Only rows whose node id is a normal folder are returned, and other rows are
                // skipped.
                while (reader.ReadNextRecord())
                {
                    byte[] data = reader.Buffer();
                    global::NodeId nodeId = new global::NodeId(BitConverter.ToUInt32(data, 0));
                    if (nodeId.NodeKind() == ExtendedCodeKind.NormalFolder)
                    {
                        current = new RenvoNex.Outlook.OutlookFolder(owner.writer, owner.table, nodeId, data);
                        return true;
                    }
                }
                return false;
            }

            RenvoNex.Outlook.OutlookFolder IEnumerator<RenvoNex.Outlook.OutlookFolder>.Current
            {
                get
                {
                    return current;
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    return current;
                }
            }

            void IEnumerator.Reset()
            {
                throw new NotSupportedException();
            }

            void IDisposable.Dispose()
            {
            }
        }
    }

    private sealed class MessageDataEnumerable : IEnumerable<Folder>
    {
        private readonly RenvoNex.Outlook.OutlookFolder folder;
        private readonly MsgWriter writer;

        public MessageDataEnumerable(MsgWriter writer, RenvoNex.Outlook.OutlookFolder folder)
        {
            this.folder = folder;
            this.writer = writer;
        }

        IEnumerator<Folder> IEnumerable<Folder>.GetEnumerator()
        {
            return new MessageDataEnumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new MessageDataEnumerator(this);
        }

        internal sealed class MessageDataEnumerator : IEnumerator<Folder>
        {
            private Folder current;
            private readonly MessageDataEnumerable owner;
            private readonly Permissions2 lineKind;
            private readonly TnefEncoder table;
            private readonly IEnumerator<UIntPair> keys;

            public MessageDataEnumerator(MessageDataEnumerable owner)
            {
                this.owner = owner;
                global::NodeId tableId;
                if (owner.folder.Nid.NodeKind() == ExtendedCodeKind.SearchFolder)
                {
                    tableId = new global::NodeId(ExtendedCodeKind.SearchContentsTable, owner.folder.Nid.Index());
                }
                else
                {
                    tableId = new global::NodeId(ExtendedCodeKind.ContentsTable, owner.folder.Nid.Index());
                }
                table = owner.writer.Storage.GetTable(tableId);
                if (table == null)
                {
                    throw new InvalidOperationException("Could not read messagesImpl in outlookFolder");
                }
                lineKind = Permissions2.Default;
                keys = table.EnumerateKeys().GetEnumerator();
            }

            public bool MoveNext()
            {
                if (!keys.MoveNext() || keys.Current == null)
                {
                    return false;
                }
                PstStore storage = owner.writer.Storage;
                ContentLineCollection lines = storage.ReadBlockTree(keys.Current.First(), null);
                int storeSupportMask = owner.writer.Options == default(EncryptionMode) ? 265849 : 134777;
                if (!lines.Contains(Constants.StoreSupportMask))
                {
                    lines.Add(new ContentLine2(Constants.StoreSupportMask, lineKind, storeSupportMask));
                }
                AttachmentCollection4 attachments = new AttachmentCollection4();
                BlockReference reference = storage.GetEntryId(new global::NodeId(keys.Current.First()));
                if (reference.Address() != 0)
                {
                    TnefEncoder attachmentTable = storage.EnumerateTable(reference, ExtendedCodeKind.AttachmentTable);
                    if (attachmentTable != null)
                    {
                        foreach (UIntPair key in attachmentTable.EnumerateKeys())
                        {
                            ContentLineCollection attachmentLines = storage.ReadAttachments(reference, new global::NodeId(key.First()));
                            attachments.Add(new MessageHolder(attachmentLines));
                        }
                    }
                }
                AttachmentCollection3 recipients = new AttachmentCollection3();
                reference = storage.GetEntryId(new global::NodeId(keys.Current.First()));
                if (reference.Address() != 0)
                {
                    TnefEncoder recipientTable = storage.EnumerateTable(reference, ExtendedCodeKind.RecipientTable);
                    if (recipientTable != null)
                    {
                        foreach (UIntPair key in recipientTable.EnumerateKeys())
                        {
                            ContentLineCollection recipientLines = storage.ReadValues(recipientTable, key);
                            byte[] instanceKey = RtfCompressionHelper.ToLittleEndianBytes(recipients.Count * 3 + 2399141888L);
                            recipientLines.Add(new ContentLine2(Constants.InstanceKey, lineKind, instanceKey));
                            recipientLines.Add(new ContentLine2(Constants.RowId, lineKind, recipients.Count));
                            recipients.Add(new Attachment4(recipientLines));
                        }
                    }
                }
                current = new Folder(lines, recipients, attachments);
                return true;
            }

            Folder IEnumerator<Folder>.Current
            {
                get
                {
                    return current;
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    return current;
                }
            }

            void IEnumerator.Reset()
            {
                throw new NotSupportedException();
            }

            void IDisposable.Dispose()
            {
            }
        }
    }

    private sealed class ItemEnumerable : IEnumerable<RenvoNex.Outlook.OutlookItem>
    {
        private readonly RenvoNex.Outlook.OutlookFolder folder;
        private readonly MsgWriter writer;

        public ItemEnumerable(MsgWriter writer, RenvoNex.Outlook.OutlookFolder folder)
        {
            this.folder = folder;
            this.writer = writer;
        }

        IEnumerator<RenvoNex.Outlook.OutlookItem> IEnumerable<RenvoNex.Outlook.OutlookItem>.GetEnumerator()
        {
            return new ItemEnumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new ItemEnumerator(this);
        }

        internal sealed class ItemEnumerator : IEnumerator<RenvoNex.Outlook.OutlookItem>
        {
            private RenvoNex.Outlook.OutlookItem current;
            private readonly ItemEnumerable owner;
            private readonly IEnumerator<UIntPair> keys;

            public ItemEnumerator(ItemEnumerable owner)
            {
                this.owner = owner;
                global::NodeId tableId;
                if (owner.folder.Nid.NodeKind() == ExtendedCodeKind.SearchFolder)
                {
                    tableId = new global::NodeId(ExtendedCodeKind.SearchContentsTable, owner.folder.Nid.Index());
                }
                else
                {
                    tableId = new global::NodeId(ExtendedCodeKind.ContentsTable, owner.folder.Nid.Index());
                }
                TnefEncoder table = owner.writer.Storage.GetTable(tableId);
                if (table == null)
                {
                    throw new InvalidOperationException("Could not read messagesImpl in outlookFolder");
                }
                keys = table.EnumerateKeys().GetEnumerator();
            }

            public bool MoveNext()
            {
                if (!keys.MoveNext() || keys.Current == null)
                {
                    return false;
                }
                // Each item is fully loaded on demand. A failed read disposes the writer, which
                // ends any further enumeration.
                current = owner.writer.ReadItem(keys.Current.First());
                return true;
            }

            RenvoNex.Outlook.OutlookItem IEnumerator<RenvoNex.Outlook.OutlookItem>.Current
            {
                get
                {
                    return current;
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    return current;
                }
            }

            void IEnumerator.Reset()
            {
                throw new NotSupportedException();
            }

            void IDisposable.Dispose()
            {
            }
        }
    }

    private sealed class EntryIdEnumerable : IEnumerable<string>
    {
        private readonly RenvoNex.Outlook.OutlookFolder folder;
        private readonly MsgWriter writer;

        public EntryIdEnumerable(MsgWriter writer, RenvoNex.Outlook.OutlookFolder folder)
        {
            this.folder = folder;
            this.writer = writer;
        }

        IEnumerator<string> IEnumerable<string>.GetEnumerator()
        {
            return new EntryIdEnumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new EntryIdEnumerator(this);
        }

        internal sealed class EntryIdEnumerator : IEnumerator<string>
        {
            private string current;
            private readonly EntryIdEnumerable owner;
            private readonly IEnumerator<UIntPair> keys;

            public EntryIdEnumerator(EntryIdEnumerable owner)
            {
                this.owner = owner;
                global::NodeId tableId;
                if (owner.folder.Nid.NodeKind() == ExtendedCodeKind.SearchFolder)
                {
                    tableId = new global::NodeId(ExtendedCodeKind.SearchContentsTable, owner.folder.Nid.Index());
                }
                else
                {
                    tableId = new global::NodeId(ExtendedCodeKind.ContentsTable, owner.folder.Nid.Index());
                }
                TnefEncoder table = owner.writer.Storage.GetTable(tableId);
                if (table == null)
                {
                    throw new InvalidOperationException("Could not read messagesImpl in outlookFolder");
                }
                keys = table.EnumerateKeys().GetEnumerator();
            }

            public bool MoveNext()
            {
                if (!keys.MoveNext() || keys.Current == null)
                {
                    return false;
                }
                byte[] entryId = ByteUtil.Combine(new global::NodeId(keys.Current.First()), owner.writer.recordKey);
                current = Convert.ToBase64String(entryId);
                return true;
            }

            string IEnumerator<string>.Current
            {
                get
                {
                    return current;
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    return current;
                }
            }

            void IEnumerator.Reset()
            {
                throw new NotSupportedException();
            }

            void IDisposable.Dispose()
            {
            }
        }
    }

    internal enum NodeId
    {
        RootFolder = 33,
        NamedPropertyMap = 97,
        MessageTable = 161,
        RecipientTable = 1682,
        AttachmentTable = 1649,
        IpmSubtree = 1549,
        DeletedItems = 1550,
        SearchRootFolder = 1551,
        SpamSearchFolder = 1552,
        AttachmentsList = 193,
        FolderFlags = 290,
        InitialNodeA = 481,
        InitialNodeB = 513,
        HierarchyTable = 577,
        ContainerTable = 609,
        NamedPropertyStream = 641,
        AttachmentStream = 673,
        RecipientStream = 737,
        MessageStream = 769,
        ItemStream = 801
    }
}
