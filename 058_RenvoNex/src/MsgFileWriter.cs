/// <summary>
/// Builds the storage tree in memory while writing stream data straight into sectors. Finish then
/// appends the mini stream, the directory and the header.
/// </summary>
internal sealed class MsgFileWriter {
    
    /// <summary>Root Entry.</summary>
    internal const string RootEntryName = "Root Entry";
    
    /// <summary>__nameid_version1.0.</summary>
    internal const string NameIdStreamName = "__nameid_version1.0";
    
    /// <summary>__properties_version1.0.</summary>
    internal const string PropertiesStreamName = "__properties_version1.0";
    
    /// <summary>__attach_version1.0_#XXXXXXXX.</summary>
    private const string AttachmentStorageFormat = "__attach_version1.0_#{0:X8}";
    
    /// <summary>__recip_version1.0_#XXXXXXXX.</summary>
    private const string RecipientStorageFormat = "__recip_version1.0_#{0:X8}";
    
    /// <summary>__substg1.0_XXXXXXXX.</summary>
    private const string SubstorageFormat = "__substg1.0_{0:X8}";
    
    /// <summary>Compound file stream.</summary>
    private readonly System.IO.Stream output;
    
    /// <summary>True when this writer opened the output itself and must close it.</summary>
    private bool ownsOutput;
    
    /// <summary>Compound file header.</summary>
    private readonly CompoundFileHeader header;
    
    /// <summary>Compound file storage.</summary>
    private readonly IndexedTable storage;
    
    /// <summary>Sector allocation table.</summary>
    private readonly UInt32Table miniAllocationTable;
    
    /// <summary>Current data stream.</summary>
    private readonly System.IO.MemoryStream miniStream;
    
    /// <summary>Directory entries tree.</summary>
    private StorageEntry root;
    
    /// <summary>
    /// Creates a new MAPI compound file.
    /// </summary>
    /// <param name="filename">The path of file.</param>
    public MsgFileWriter(string filename) : 
            this(System.IO.File.Create(filename)) {
        ownsOutput = true;
    }
    
    /// <summary>
    /// Creates a new MAPI compound file.
    /// </summary>
    public MsgFileWriter(System.IO.Stream stream) {
        // The sector size must be set before any position-to-sector conversion in this writer is
        // done.
        SectorLayout.SetSectorSize(SectorLayout.SectorSizeKind.Size512);
        output = stream;
        // The first sector is kept empty for the header, which Finish writes once all start
        // sectors are known.
        output.Position = SectorLayout.SectorSize;
        header = new CompoundFileHeader();
        storage = new IndexedTable(output, header);
        miniAllocationTable = new UInt32Table();
        miniStream = new System.IO.MemoryStream();
        root = new StorageEntry(RootEntryName);
    }
    
    /// <summary>
    /// Gets the name of the attachment storage within its parent Message Storage.
    /// The format is: __attach_version1.0_#XXXXXXXX where X represents a hex digit.
    /// </summary>
    internal string AttachmentStorageName(int index) {
        // The index is written as eight uppercase hex digits, so 1 becomes
        // "__attach_version1.0_#00000001".
        return string.Format(AttachmentStorageFormat, index);
    }
    
    /// <summary>
    /// Gets the name of the recipient storage within its parent Message Storage.
    /// The format is: __recip_version1.0_#XXXXXXXX where X represents a hex digit.
    /// </summary>
    internal string RecipientStorageName(int index) {
        return string.Format(RecipientStorageFormat, index);
    }
    
    /// <summary>
    /// Adds a Properties stream to the current storage.
    /// </summary>
    internal void WriteProperties(byte[] data, string name) {
        this.AddStream(PropertiesStreamName, new System.IO.MemoryStream(data), name);
    }
    
    internal void WriteEntry(PropertyValue entry, string name) {
        this.CreateNamedStream(entry.Tag(), entry.Data(), name);
    }
    
    /// <summary>
    /// Adds a NameID stream to the current storage.
    /// </summary>
    internal void WriteNameId() {
        AddStorage(NameIdStreamName, RootEntryName);
    }
    
    /// <summary>
    /// Adds an attachment storage stream to the current storage.
    /// </summary>
    internal void CreateAttachmentStorage(int index) {
        string streamName = AttachmentStorageName(index);
        AddStorage(streamName, RootEntryName);
    }
    
    /// <summary>
    /// Adds a recipient storage stream to the current storage.
    /// </summary>
    internal void CreateRecipientStorage(int index) {
        string streamName = RecipientStorageName(index);
        AddStorage(streamName, RootEntryName);
    }
    
    /// <summary>
    /// Adds a stream to the current storage.
    /// </summary>
    /// <param name="propertyTag">The property tag.</param>
    /// <param name="data">The data to add.</param>
    /// <param name="name">The name of the current storage.</param>
    /// <param name="store">The property store.</param>
    internal void WriteProperty(long propertyTag, byte[] data, string name, VersionedPropertyStore store) {
        //write size based on the type part of the property tag
        switch (((int)(propertyTag & 65535))) {
            case 30:
                //write size to string
                CreateNamedStream(propertyTag, data, name);
                PropertyValue d30 = new PropertyValue(propertyTag, null);
                // The recorded size includes the terminator, which is one byte in ASCII. A 10-byte
                // string is recorded as 11.
                d30.SetDataFromInt64((data.Length 
                                + System.Text.Encoding.ASCII.GetBytes("\0").Length));
                store.GetEntries().__n5feceb66ffc86f38d952786c(propertyTag, d30);
                return;
            case 31:
                //write size to string
                CreateNamedStream(propertyTag, data, name);
                PropertyValue d31 = new PropertyValue(propertyTag, null);
                // A Unicode terminator is two bytes, so 20 bytes of text are recorded as 22.
                d31.SetDataFromInt64((data.Length 
                                + System.Text.Encoding.Unicode.GetBytes("\0").Length));
                store.GetEntries().__n5feceb66ffc86f38d952786c(propertyTag, d31);
                return;
            case 258:
                //write size to object
                CreateNamedStream(propertyTag, data, name);
                PropertyValue d258 = new PropertyValue(propertyTag, null);
                // Object properties record the data length paired with a fixed second value.
                d258.SetDataFromInt64Pair(data.Length, 50391559);
                store.GetEntries().__n5feceb66ffc86f38d952786c(propertyTag, d258);
                return;
            default:
                //write fixed size property type
                store.GetEntries().__n5feceb66ffc86f38d952786c(propertyTag, new PropertyValue(propertyTag, data));
                return;
        }
    }
    
    /// <summary>
    /// Adds a stream to the current storage.
    /// </summary>
    /// <param name="record">The property record.</param>
    /// <param name="name">The name of the current storage.</param>
    /// <param name="store">The property store.</param>
    internal void WritePropertyRecord(PropertyRecord record, string name, VersionedPropertyStore store) {
        this.WriteProperty(record.bho(), record.bhp(), name, store);
    }
    
    /// <summary>
    /// Close the document.
    /// </summary>
    internal void Finish() {
        DirectoryEntryList directoryEntry = new DirectoryEntryList();
        AddDirectoryEntries(root, directoryEntry, true);
        // After this the tree is gone, so any further Add call fails. Finish can run only once.
        root = null;
        int tempIndex;
        // The mini stream is stored in regular sectors. Its start and length go on entry 0, which
        // is the root.
        if ((miniStream.Length > 0)) {
            directoryEntry[0u].StartSector = AllocateSectors(miniStream, true, out tempIndex);
            directoryEntry[0u].StreamSize = miniStream.Length;
            header.MiniFatStart = AllocateSectors(miniAllocationTable.SerializeToStream(), true, out header.miniFatSectorCount);
        }
        else {
            // 4294967294 (0xFFFFFFFE) is the compound-file end-of-chain marker. Here it means
            // there is no mini allocation table.
            header.MiniFatStart = 4294967294;
        }
        // The directory is written last because the stream entries need start sectors that are
        // known only now.
        header.RootDirectoryStart = AllocateSectors(directoryEntry.Serialize(), true, out tempIndex);
        storage.Save();
        //write header
        output.Position = 0;
        // The header is written over the reserved first sector, and the position is then moved
        // back to the end.
        header.Write(new System.IO.BinaryWriter(output, System.Text.Encoding.Unicode));
        //move to end of file
        output.Position = output.Length;
        if (ownsOutput) {
            output.Dispose();
        }
    }
    
    private uint AllocateSectors(System.IO.MemoryStream byteArray, bool value, out int sectorCount) {
        sectorCount = 0;
        if ((byteArray.Length == 0)) {
            return 4294967294;
        }
        // Data goes into regular sectors when it is large enough or when the caller forces it.
        // Otherwise it goes into 64-byte mini sectors inside the mini stream.
        bool usePadding = (header.IsRegularSized(byteArray.Length) || value);
        UInt32Table sectors = usePadding ? storage : miniAllocationTable;
        System.IO.Stream target = usePadding ? output : miniStream;
        int padding = usePadding ? SectorLayout.SectorSize : 64;
        //get available sector
        uint previousSectorIndex = SectorLayout.ToIndex(target.Position, usePadding);
        byteArray.Position = 0;
        //duplicate the data blocks and write it
        EmailUtilities.CopyStream(byteArray, target);
        EmailUtilities.AlignStreamPosition(target, padding);
        //calculate number of sectors
        sectorCount = EmailUtilities.DivideRoundUp(byteArray.Length, padding);
        // The data is written contiguously, so each sector points to the next one and the last
        // points to the end marker. For 3 sectors starting at s, the entries added are s+1, s+2
        // and end.
        for (uint currentSector = 1; 
            (currentSector < sectorCount); 
            currentSector = (currentSector + 1)) {
            sectors.Add((previousSectorIndex + currentSector));
        }
        sectors.Add(4294967294);
        return previousSectorIndex;
    }
    
    /// <summary>
    /// Create an instance name using the property ID.
    /// </summary>
    /// <param name="propertyTag">The property ID.</param>
    /// <returns>The name.</returns>
    private string StreamName(long propertyTag) {
        // The tag is written as eight hex digits, so 0x0037001F becomes "__substg1.0_0037001F".
        return string.Format(SubstorageFormat, propertyTag);
    }
    
    /// <summary>
    /// Creates a named data stream.
    /// </summary>
    /// <param name="propertyTag">The property tag.</param>
    /// <param name="data">The data.</param>
    /// <param name="name">The storage name.</param>
    private void CreateNamedStream(long propertyTag, byte[] data, string name) {
        string propertyString = StreamName(propertyTag);
        this.AddStream(propertyString, new System.IO.MemoryStream(data), name);
    }
    
    /// <summary>
    /// Adds a stream to the current storage.
    /// </summary>
    /// <param name="propertyString">The stream name.</param>
    /// <param name="data">The data to add.</param>
    /// <param name="name">The name of the current storage.</param>
    private void AddStream(string propertyString, System.IO.MemoryStream data, string name) {
        int tempIndex;
        uint index = AllocateSectors(data, false, out tempIndex);
        StorageEntry fileEntry = new StorageEntry(propertyString, index, data.Length);
        //query the name of the storage
        if ((root.GetName() == name)) {
            root.GetProperties().Add(propertyString, fileEntry);
            return;
        }
        root.FindChild(name).GetProperties().Add(propertyString, fileEntry);
    }
    
    /// <summary>
    /// Adds a storage to the current storage.
    /// </summary>
    /// <param name="streamName">The storage name.</param>
    /// <param name="parentName">The parent storage name.</param>
    private void AddStorage(string streamName, string parentName) {
        StorageEntry storageEntry = new StorageEntry(streamName);
        //query the name of the storage
        if ((root.GetName() == parentName)) {
            root.GetProperties().Add(streamName, storageEntry);
            return;
        }
        root.FindChild(parentName).GetProperties().Add(streamName, storageEntry);
    }
    
    /// <summary>
    /// Traverses the data node in the storage tree.
    /// </summary>
    /// <param name="node">The current node.</param>
    /// <param name="directoryList">The list of directory entries.</param>
    /// <param name="isLast">True if the node is the last of its siblings.</param>
    private void AddDirectoryEntries(StorageEntry node, DirectoryEntryList directoryList, bool isLast) {
        bool isRootStorage = (node.GetName() == RootEntryName);
        // Only the root entry gets a class identifier. Every other entry uses an empty Guid.
        System.Guid classIdentifier = isRootStorage ? new System.Guid("{00020d0b-0000-0000-c000-000000000046}") : System.Guid.Empty;
        //initialize directory entry for current storage
        DirectoryEntry currentEntry = new DirectoryEntry(node.GetName(), isRootStorage, classIdentifier);
        directoryList.Add(currentEntry);
        if ((node.GetProperties().Count > 0)) {
            //set child
            currentEntry.ChildId = ((uint)(directoryList.Count));
        }
        //for all children
        int index = 0;
        foreach (StorageEntry child in node.GetProperties().Values) {
            // A size of -1 marks a storage, which is walked recursively. Any other value is a
            // stream entry that carries its size and start sector.
            if ((child.GetRank() != -1)) {
                DirectoryEntry directoryEntry = new DirectoryEntry(child.GetName(), EntryKind.Stream, child.GetRank());
                directoryEntry.StartSector = child.GetSequence();
                directoryList.Add(directoryEntry);
                // Siblings are linked in insertion order, each pointing to the next, and the last
                // one gets no link.
                if ((index < (node.GetProperties().Count - 1))) {
                    //set next sibling
                    directoryEntry.RightSiblingId = ((uint)(directoryList.Count));
                }
            }
            else {
                AddDirectoryEntries(child, directoryList, (index == (node.GetProperties().Count - 1)));
            }
            index = (index + 1);
        }
        // This link is set after the whole subtree has been added, so it points past all of this
        // storage's descendants to the next sibling.
        if (!isLast) {
            //set current sibling
            currentEntry.RightSiblingId = ((uint)(directoryList.Count));
        }
    }
}
