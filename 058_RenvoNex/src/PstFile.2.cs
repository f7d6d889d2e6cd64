/// <summary>
/// Holds the message store, its root folder and the writer that owns the underlying stream.
/// Disposing releases the writer, so the stream passed in at open or create time belongs to this
/// object from then on.
/// </summary>
internal class PstFile : System.IDisposable
{
    /// <summary>
    /// The node id of root folder of PST file, it's a fixed value
    /// </summary>
    private const uint RootNodeId = 290;
    /// <summary>
    /// The PST message store
    /// </summary>
    private MessageStore store;
    /// <summary>
    /// The root folder of the PST file.
    /// </summary>
    private RenvoNex.Outlook.OutlookFolder rootFolder;
    /// <summary>
    /// The pst file context.
    /// </summary>
    private MsgWriter writer;
    /// <summary>
    /// Gets the root folder.
    /// </summary>
    /// <value>The root folder.</value>
    public RenvoNex.Outlook.OutlookFolder RootFolder
    {
        get { return this.rootFolder; }
    }
    /// <summary>
    /// Gets the display name of the message store.
    /// </summary>
    /// <value>The display name of the message store.</value>
    public string DisplayName
    {
        get
        {
            return this.store.DisplayName;
        }
    }
    /// <summary>
    /// Gets the type of the PST file.
    /// </summary>
    /// <value>The type of the PST file.</value>
    public OnOff StoreStatus
    {
        get
        {
            return this.writer.Storage.Status;
        }
    }
    /// <summary>
    /// Gets a value indicating whether the file was opened with write access.
    /// </summary>
    public bool IsEncrypted
    {
        // Returns whether the writer is in write mode. OpenDefaultFolder relies on this to refuse
        // read-only files.
        get { return this.writer.IsWriteMode; }
    }
    /// <summary>
    /// Gets the property table of the message store.
    /// </summary>
    public PropertyTable IpmRoot
    {
        get
        {
            // Returns null instead of throwing when no store has been loaded.
            if (this.store == null)
            {
                return null;
            }
            return this.store.Properties;
        }
    }
    /// <summary>
    /// Gets a value indicating whether the file options are the default ones.
    /// </summary>
    public bool IsReadOnly
    {
        get
        {
            // True only for Unicode files.
            return this.writer.Options == EncryptionMode.Unicode;
        }
    }
    /// <summary>
    /// Opens the PST file with "Read and Write" file model from local file system.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    /// <returns>The PST file context</returns>
    public static PstFile OpenFile(string fileName)
    {
        // Always opens with write access, so a read-only file throws an exception here.
        return OpenFileWithAccess(fileName, true);
    }
    /// <summary>
    /// Opens the PST file from local file system, and you could decide to open it in
    /// "Read and Write" or "Read only" model
    /// </summary>
    /// <param name="fileName">Name of PST file</param>
    /// <param name="requiredWriteAccess"><c>True:</c> open with "Read and Write" model, when this file could't be accessed with write permission, will throw an exception</param>
    /// <returns>
    /// The PST file context
    /// </returns>
    public static PstFile OpenFileWithAccess(string fileName, bool requiredWriteAccess)
    {
        PstFile pstFile = null;
        System.IO.FileStream fileStream = null;
        if (string.IsNullOrEmpty(fileName))
        {
            throw new System.ArgumentNullException("fileName", "File name can not be null or empty");
        }
        try
        {
            if (requiredWriteAccess)
            {
                fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite);
            }
            else
            {
                fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            }
            pstFile = OpenStream(fileStream, requiredWriteAccess);
            return pstFile;
        }
        catch
        {
            // When opening fails, the stream created here is closed before the exception is
            // rethrown. On success the returned PstFile keeps it.
            if (fileStream != null)
            {
                fileStream.Close();
                fileStream = null;
            }
            throw;
        }
    }
    /// <summary>
    /// Opens the PST file from a Stream, and you could decide to open it in
    /// "Read and Write" or "Read only" model
    /// </summary>
    /// <param name="stream">The Stream to be used.</param>
    /// <param name="requiredWriteAccess"><c>True:</c> open with "Read and Write" model, when this Stream cannot be accessed with write permission, will throw an exception</param>
    /// <returns>
    ///  The PST file context
    /// </returns>
    public static PstFile OpenStream(System.IO.Stream stream
        , bool requiredWriteAccess)
    {
        if (stream == null)
        {
            throw new System.ArgumentNullException("stream");
        }
        PstFile pstFile = new PstFile();
        // The write-access flag goes to the writer. For a read-only stream with true, the writer
        // or a later write is what fails.
        pstFile.writer = new MsgWriter(stream, requiredWriteAccess);
        pstFile.store = pstFile.writer.BuildStoreData();
        uint rootNodeId;
        // When the store has no root entry id, the fixed node id 290 is used instead.
        if (pstFile.store.RootEntryId == null)
        {
            rootNodeId = RootNodeId;
        }
        else
        {
            rootNodeId = ByteUtil.GetNodeId(pstFile.store.RootEntryId);
        }
        pstFile.rootFolder = pstFile.writer.ReadFolder(rootNodeId);
        return pstFile;
    }


    /// <summary>
    /// Opens the PST file from local file system with "Read and Write" file model.
    /// </summary>
    /// <param name="stream">The Stream to be used.</param>
    /// <returns>The PST file context</returns>
    public static PstFile OpenStreamDefault(System.IO.Stream stream)
    {
        // Always requests write access on the stream.
        return OpenStream(stream, true);
    }

    /// <summary>
    /// Creates and opens a new PST file to the specified path.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    /// <param name="fileInUnicode">The format of the new PST file; the ANSI format is not supported.</param>
    /// <returns>The PST file context</returns>
    public static PstFile CreateFile(string fileName, EncryptionMode fileInUnicode)
    {
        System.IO.FileStream fileStream = null;
        PstFile messageProp;

        // The format is checked before the name, so an ANSI request throws NotImplementedException
        // even when the name is empty.
        if (fileInUnicode == EncryptionMode.Ansi)
        {
            // Supporting ANSI file version is not implemented.
            throw new System.NotImplementedException("The ANSI file version creation is not implemented.");
        }

        if (string.IsNullOrEmpty(fileName))
        {
            throw new System.ArgumentNullException("fileName", "File name can not be null or empty");
        }
        // CreateNew throws if the file already exists. Because that happens before the try block,
        // an existing file is never deleted by the catch below.
        fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.CreateNew, System.IO.FileAccess.ReadWrite);

        try
        {
            messageProp = CreateStream(fileStream, fileInUnicode);
            return messageProp;
        }
        catch
        {
            // CreateStream closes the stream when it fails and then rethrows, so the partly
            // written file can be deleted here.
            if (System.IO.File.Exists(fileName))
            {
                System.IO.File.Delete(fileName);
            }
            throw;
        }
    }
    /// <summary>
    /// Creates and opens a new PST file in the specified stream.
    /// </summary>
    /// <param name="stream">The Stream to be used.</param>
    /// <param name="fileInUnicode">The format of the new PST file; the ANSI format is not supported.</param>
    /// <returns>The PST file context</returns>
    public static PstFile CreateStream(System.IO.Stream stream, EncryptionMode fileInUnicode)
    {

        PstFile messageProp;
        uint rootNodeId;
        if (fileInUnicode == EncryptionMode.Ansi)
        {
            // Supporting ANSI file version is not implemented.
            throw new System.NotImplementedException("The ANSI file version creation is not implemented.");
        }
        if (stream == null)
        {
            throw new System.ArgumentNullException("stream", "The stream can not be null");
        }

        try
        {
            messageProp = new PstFile();
            messageProp.writer = new MsgWriter(stream, fileInUnicode);
            messageProp.store = messageProp.writer.BuildStoreData();
            if (messageProp.store.RootEntryId == null)
            {
                rootNodeId = RootNodeId;
            }
            else
            {
                rootNodeId = ByteUtil.GetNodeId(messageProp.store.RootEntryId);
            }
            messageProp.rootFolder = messageProp.writer.ReadFolder(rootNodeId);

            return messageProp;
        }
        catch
        {
            // Closes the caller's stream when creation fails, so the caller must not reuse it
            // after an exception.
            if (stream != null)
            {
                stream.Close();
                stream = null;
            }
            throw;
        }
    }
    /// <summary>
    /// Converts an Outlook entry identifier into an Outlook item.
    /// </summary>
    /// <param name="entryID">The record that holds the binary EntryID.</param>
    /// <returns>indicates the PST's each EntryID, in well-defined location</returns>
    public OutlookMessage GetMessage(AttachmentRecord entryID)
    {
        uint nodeId = ByteUtil.GetNodeId(entryID.Data);
        return this.writer.ReadItem(nodeId).ToMessage();
    }
    /// <summary>
    /// Converts an Outlook entry identifier into an Outlook item.
    /// </summary>
    /// <param name="entryIDBytes">An array of bytes that represents the EntryID.</param>
    /// <returns>	indicates the PST's each EntryID, in well-defined location</returns>
    public OutlookMessage GetMessageFromBytes(byte[] entryIDBytes)
    {
        return this.writer.ReadItem(ByteUtil.GetNodeId(entryIDBytes)).ToMessage();
    }
    /// <summary>
    /// Converts an Outlook entry identifier into an Outlook item.
    /// </summary>
    /// <param name="entryID">A string that represents the entryID.</param>
    /// <returns>indicates the PST's each EntryID, in well-defined location</returns>
    public OutlookMessage GetMessageFromBase64(string entryID)
    {
        // Throws FormatException when the text is not valid base64.
        return this.GetMessageFromBytes(System.Convert.FromBase64String(entryID));
    }

    /// <summary>
    /// Writes the message with "entryId" to the specified stream.
    /// </summary>
    /// <param name="entryId">The entryId of a message</param>
    /// <param name="stream">The stream that receives the message</param>
    public void ExportMessage(string entryId, System.IO.Stream stream)
    {
        if (string.IsNullOrEmpty(entryId))
        {
            throw new System.ArgumentException("The entryId can't be null or empty.", "entryId");
        }
        if (stream == null)
        {
            throw new System.ArgumentNullException("stream");
        }

        // The base64 text is decoded here, so invalid input throws FormatException before anything
        // is written to the stream.
        byte[] entryIdBytes = System.Convert.FromBase64String(entryId);
        uint nodeId = ByteUtil.GetNodeId(entryIdBytes);
        this.writer.SaveMessage(nodeId, stream);
    }

    /// <summary>
    /// Creates a new standard folder that has the specified type and display name.
    /// </summary>
    /// <param name="folderName">The display name for the new folder.</param>
    /// <param name="folderType">The type of the standard folder.</param>
    /// <returns>The folder that has been created</returns>
    public RenvoNex.Outlook.OutlookFolder OpenDefaultFolder(string folderName, DefaultFolderType folderType)
    {
        byte[] entryID = null;

        // The check order matters: write access first, then the file format, then the status. All
        // of them run before any folder is created, so a failing call leaves the file unchanged.
        if (!this.IsEncrypted)
        {
            throw new System.InvalidOperationException("The PST is open for reading only.");
        }
        // Only Unicode files can be edited here.
        if (this.writer.Options == EncryptionMode.Ansi)
        {
            throw new System.NotImplementedException(
                "The ANSI file version editing is not implemented."
                );
        }
        if (this.StoreStatus != OnOff.Off)
        {
            throw new System.NotImplementedException(
                "The OST file format is not supported for this _methodType.");
        }

        // Each standard type may exist only once. An existing entry id makes this throw before
        // anything is written.
        entryID = this.GetDefaultFolderEntryId(folderType);
        if (entryID != null)
        {
            throw new System.InvalidOperationException(
                "Failed to create the outlookFolder. This standard outlookFolder already exists.");
        }

        switch (folderType)
        {
            case DefaultFolderType.Inbox:
                return this.CreateInboxFolder(folderName);

            case DefaultFolderType.Wastebasket:
            case DefaultFolderType.Finder:
                return this.CreateStoreFolder(folderType, folderName);

            case DefaultFolderType.Calendar:
                return this.CreateDefaultFolder(Constants.IpmAppointmentEntryId, "IPF.Appointment", folderName);

            case DefaultFolderType.Contacts:
                return this.CreateDefaultFolder(Constants.IpmContactEntryId, "IPF.Contact", folderName);

            case DefaultFolderType.Drafts:
                return this.CreateDefaultFolder(Constants.IpmDraftsEntryId, "IPF.Note", folderName);

            case DefaultFolderType.Journal:
                return this.CreateDefaultFolder(Constants.IpmJournalEntryId, "IPF.Journal", folderName);

            case DefaultFolderType.Notes:
                return this.CreateDefaultFolder(Constants.IpmNoteEntryId, "IPF.StickyNote", folderName);

            case DefaultFolderType.Tasks:
                return this.CreateDefaultFolder(Constants.IpmTaskEntryId, "IPF.Task", folderName);

            default:
                throw new System.ArgumentOutOfRangeException("defaultFolder");
        }
    }
    /// <summary>
    /// Gets a standard folder.
    /// </summary>
    /// <param name="folderType">Type of outlook default folder.</param>
    /// <returns>The folder, or null when it doesn't exist</returns>
    public RenvoNex.Outlook.OutlookFolder FindDefaultFolder(DefaultFolderType folderType)
    {
        byte[] entryID = null;

        // Only Off and On are handled. Any other status makes every lookup return null.
        if (this.StoreStatus != OnOff.Off)
        {
            if (this.StoreStatus != OnOff.On)
            {
                return null;
            }

            // With On, these three folders are read from fixed node ids and never through
            // properties. The other types are looked up on node 8578 and then matched by
            // FindFolderByParentEntryId.
            switch (folderType)
            {
                case DefaultFolderType.IpmSubtree:
                    return this.writer.ReadFolder(8546u);
                case DefaultFolderType.Wastebasket:
                    return this.writer.ReadFolder(8610u);
                case DefaultFolderType.Finder:
                    return this.writer.ReadFolder(8642u);
            }

            entryID = this.GetOstDefaultFolderEntryId(folderType);
            if (entryID == null)
            {
                return null;
            }
            return this.FindFolderByParentEntryId(entryID);
        }

        // With Off, the entry id comes from the store properties, the receive table or the fixed
        // root folder, depending on the type.
        entryID = this.GetDefaultFolderEntryId(folderType);
        if (entryID == null)
        {
            return null;
        }
        return this.GetFolderByEntryId(entryID);
    }
    /// <summary>
    /// Gets the specific folder.
    /// </summary>
    /// <param name="folderEIDBytes">The EID of the folder</param>
    /// <returns>The folder</returns>
    public RenvoNex.Outlook.OutlookFolder GetFolderByEntryId(byte[] folderEIDBytes)
    {
        if (folderEIDBytes == null)
        {
            // The name reported in the exception differs from the parameter name.
            throw new System.ArgumentNullException("entryId", "Entry ID can not be null");
        }

        return this.writer.ReadFolder(ByteUtil.GetNodeId(folderEIDBytes));
    }
    /// <summary>
    /// Gets the specific folder.
    /// </summary>
    /// <param name="folderEIDString">The EID of the folder</param>
    /// <returns>The folder</returns>
    public RenvoNex.Outlook.OutlookFolder GetFolderByEntryIdString(string folderEIDString)
    {
        if (string.IsNullOrEmpty(folderEIDString))
        {
            throw new System.ArgumentNullException("entryIdString", "Entry ID can not be null or empty");
        }
        // An empty string is rejected above, and invalid base64 throws FormatException.
        return this.GetFolderByEntryId(System.Convert.FromBase64String(folderEIDString));
    }
    /// <summary>
    /// Reads a property of the item referenced by "entryId".
    /// </summary>
    /// <param name="entryId">The entryId of the item</param>
    /// <param name="propertyMetadata">The tag of the property</param>
    /// <returns>The property of the item</returns>
    public PropertyItem GetEntryProperty(byte[] entryId, long propertyMetadata)
    {
        if (entryId == null)
        {
            throw new System.ArgumentNullException("entryId");
        }

        return this.writer.ReadProperty(ByteUtil.GetNodeId(entryId), propertyMetadata);
    }
    /// <summary>
    /// Changes the display name of the PST file.
    /// </summary>
    /// <param name="newName">The new name  of the message store(PST file).</param>
    public void SetDisplayName(string newName)
    {
        // An empty name is rejected, and the store must be loaded before the rename is written
        // through the writer.
        if (string.IsNullOrEmpty(newName))
        {
            throw new System.ArgumentNullException("newName", "The display name of messageImpl store could not be null or empty.");
        }
        if (this.store == null)
        {
            throw new System.InvalidOperationException("The messageImpl store could not be null.");
        }

        // The in-memory name is changed first, so DisplayName shows the new value even if
        // RenameStore then throws.
        this.store.DisplayName = newName;
        this.writer.RenameStore(this.store);
    }

    /// <summary>
    /// Gets the entry identifier of a standard folder of a PST file.
    /// </summary>
    /// <returns>The entry identifier, or null when the folder doesn't exist</returns>
    private byte[] GetDefaultFolderEntryId(DefaultFolderType defaultFolder)
    {
        byte[] entryID = null;
        PropertyItem property = null;
        RenvoNex.Outlook.OutlookFolder folder;

        switch (defaultFolder)
        {
            case DefaultFolderType.Inbox:
                {
                    TnefEncoder receiveTable = this.writer.Storage.OpenTable(new NodeId(1579u));
                    if (receiveTable != null)
                    {
                        TnefEncoder.BlockReader reader = receiveTable.CreateReader();
                        while (reader.ReadNextRecord())
                        {
                            long classTag;
                            // Unicode files and ANSI files keep the message class under different
                            // property tags.
                            if (this.writer.Options == EncryptionMode.Unicode)
                            {
                                classTag = Constants.MessageClassUnicode;
                            }
                            else
                            {
                                classTag = Constants.MessageClassAnsi;
                            }
                            // The first four bytes of each record are used as the row key for both
                            // lookups in this table.
                            PropertyItem classProperty = receiveTable.BuildEntry(classTag, System.BitConverter.ToUInt32(reader.Buffer, 0));
                            if (classProperty == null)
                            {
                                continue;
                            }
                            string messageClass = classProperty.ReadString();
                            if (string.IsNullOrEmpty(messageClass))
                            {
                                continue;
                            }
                            // The comparison ignores case. The first record whose class is exactly
                            // "IPM" decides the result, and any later matches are ignored.
                            if (string.Compare(messageClass, "IPM", true) != 0)
                            {
                                continue;
                            }
                            PropertyItem folderProperty = receiveTable.BuildEntry(Constants.ReceiveFolderNodeId, System.BitConverter.ToUInt32(reader.Buffer, 0));
                            if (folderProperty == null)
                            {
                                continue;
                            }
                            // The stored value is 64 bits wide, but only its low 32 bits are kept
                            // as the node id.
                            uint nodeId = (uint)folderProperty.ReadInt64();
                            // The entry id is rebuilt from the node id and the store record key,
                            // and it is not read from a stored binary property.
                            return ByteUtil.BuildEntryId(new NodeId(nodeId), this.store.RecordKey);
                        }
                    }
                    break;
                }

            case DefaultFolderType.IpmSubtree:
                property = this.store.Properties.EntryByKey(Constants.IpmSubtreeEntryId);
                break;

            case DefaultFolderType.Wastebasket:
                property = this.store.Properties.EntryByKey(Constants.IpmWastebasketEntryId);
                break;

            case DefaultFolderType.Finder:
                property = this.store.Properties.EntryByKey(Constants.FinderEntryId);
                break;

            case DefaultFolderType.Calendar:
                // The standard folder ids are read from the folder at the fixed RootNodeId, not
                // from the root named in the store. CreateDefaultFolder writes them to that same
                // folder, which keeps the two consistent.
                folder = this.writer.ReadFolder(RootNodeId);
                property = folder.Properties.EntryByKey(Constants.IpmAppointmentEntryId);
                break;

            case DefaultFolderType.Contacts:
                folder = this.writer.ReadFolder(RootNodeId);
                property = folder.Properties.EntryByKey(Constants.IpmContactEntryId);
                break;

            case DefaultFolderType.Drafts:
                folder = this.writer.ReadFolder(RootNodeId);
                property = folder.Properties.EntryByKey(Constants.IpmDraftsEntryId);
                break;

            case DefaultFolderType.Journal:
                folder = this.writer.ReadFolder(RootNodeId);
                property = folder.Properties.EntryByKey(Constants.IpmJournalEntryId);
                break;

            case DefaultFolderType.Notes:
                folder = this.writer.ReadFolder(RootNodeId);
                property = folder.Properties.EntryByKey(Constants.IpmNoteEntryId);
                break;

            case DefaultFolderType.Tasks:
                folder = this.writer.ReadFolder(RootNodeId);
                property = folder.Properties.EntryByKey(Constants.IpmTaskEntryId);
                break;

            default:
                throw new System.ArgumentOutOfRangeException("defaultFolder");
        }

        if (property != null)
        {
            entryID = property.Bytes();
        }
        return entryID;
    }
    private RenvoNex.Outlook.OutlookFolder FindFolderByParentEntryId(byte[] entryId)
    {
        RenvoNex.Outlook.OutlookFolder result = null;
        PropertyItem property = null;
        // Reads eight bytes at offset 38, so the entry id must be at least 46 bytes long. A
        // shorter array makes BitConverter throw an ArgumentException.
        long ipmSubTreeId = System.BitConverter.ToInt64(entryId, 38);
        // Only the direct subfolders of this fixed node are searched. The first folder whose
        // 0x67F40014 value matches is returned, and null is returned when none matches.
        RenvoNex.Outlook.OutlookFolder parentFolder = this.writer.ReadFolder(8514u);

        using (var folderEnumerator = parentFolder.EnumerateFolders().GetEnumerator())
        {
            while (folderEnumerator.MoveNext())
            {
                // Each child is re-read through the writer by its packed node id so that its full
                // property table is available. A child without the 0x67F40014 property is skipped.
                RenvoNex.Outlook.OutlookFolder folder = this.writer.ReadFolder(folderEnumerator.Current.Nid.Packed);
                if (!folder.Properties.ContainsKey(0x67F40014L))
                {
                    continue;
                }
                property = folder.Properties.EntryByKey(0x67F40014L);
                // The property is read as a signed 64-bit value, shifted right by 16 and masked to
                // 48 bits, which also clears any sign-extended bits. For example,
                // 0x0000ABCDEF120005 becomes 0x0000ABCDEF12, and only that 48-bit part is compared
                // with the eight bytes read from the entry id.
                if (ipmSubTreeId == ((long)property.ReadInt64() >> 16 & (long)0xffffffffffff))
                {
                    result = folder;
                    break;
                }
            }
        }

        return result;
    }

    private byte[] GetOstDefaultFolderEntryId(DefaultFolderType _methodType)
    {
        PropertyItem property = null;

        byte[] entryID = null;
        RenvoNex.Outlook.OutlookFolder defaultFolder =
            this.writer.ReadFolder(8578u);

        switch (_methodType)
        {
            case DefaultFolderType.Calendar:
                property = defaultFolder.Properties.EntryByKey(Constants.IpmAppointmentEntryId);
                break;

            case DefaultFolderType.Contacts:
                property = defaultFolder.Properties.EntryByKey(Constants.IpmContactEntryId);
                break;

            case DefaultFolderType.Drafts:
                property = defaultFolder.Properties.EntryByKey(Constants.IpmDraftsEntryId);
                break;

            case DefaultFolderType.Journal:
                property = defaultFolder.Properties.EntryByKey(Constants.IpmJournalEntryId);
                break;

            case DefaultFolderType.Notes:
                property = defaultFolder.Properties.EntryByKey(Constants.IpmNoteEntryId);
                break;

            case DefaultFolderType.Tasks:
                property = defaultFolder.Properties.EntryByKey(Constants.IpmTaskEntryId);
                break;

            default:
                throw new System.ArgumentOutOfRangeException("defaultFolder");

        }
        if (property != null)
        {
            entryID = property.Bytes();
        }
        return entryID;
    }

    /// <summary>
    /// Creates the inbox folder and links the existing standard folders to it.
    /// </summary>
    /// <param name="folderName">Name of the folder</param>
    /// <returns>The folder that has been created</returns>
    private RenvoNex.Outlook.OutlookFolder CreateInboxFolder(string folderName)
    {
        // The folder is created under the root and updated before any links are added. Only the
        // standard folders that already exist are linked, and any created later are linked by
        // CreateDefaultFolder.
        RenvoNex.Outlook.OutlookFolder messageFolder = this.writer.CreateSubfolder(this.rootFolder, folderName, "IPF.Note");
        this.writer.Storage.Update(messageFolder.Nid, true);

        RenvoNex.Outlook.OutlookFolder linkedFolder = this.FindDefaultFolder(DefaultFolderType.Calendar);
        if (linkedFolder != null)
        {
            messageFolder.Properties.SetEntry(Constants.IpmAppointmentEntryId, new PropertyItem(Constants.IpmAppointmentEntryId, linkedFolder.EntryId));
        }
        linkedFolder = this.FindDefaultFolder(DefaultFolderType.Contacts);
        if (linkedFolder != null)
        {
            messageFolder.Properties.SetEntry(Constants.IpmContactEntryId, new PropertyItem(Constants.IpmContactEntryId, linkedFolder.EntryId));
        }
        linkedFolder = this.FindDefaultFolder(DefaultFolderType.Drafts);
        if (linkedFolder != null)
        {
            messageFolder.Properties.SetEntry(Constants.IpmDraftsEntryId, new PropertyItem(Constants.IpmDraftsEntryId, linkedFolder.EntryId));
        }
        linkedFolder = this.FindDefaultFolder(DefaultFolderType.Journal);
        if (linkedFolder != null)
        {
            messageFolder.Properties.SetEntry(Constants.IpmJournalEntryId, new PropertyItem(Constants.IpmJournalEntryId, linkedFolder.EntryId));
        }
        linkedFolder = this.FindDefaultFolder(DefaultFolderType.Notes);
        if (linkedFolder != null)
        {
            messageFolder.Properties.SetEntry(Constants.IpmNoteEntryId, new PropertyItem(Constants.IpmNoteEntryId, linkedFolder.EntryId));
        }
        linkedFolder = this.FindDefaultFolder(DefaultFolderType.Tasks);
        if (linkedFolder != null)
        {
            messageFolder.Properties.SetEntry(Constants.IpmTaskEntryId, new PropertyItem(Constants.IpmTaskEntryId, linkedFolder.EntryId));
        }

        // The collected link properties are written in a single update. Flush then persists the
        // blocks, and without it the changes may stay only in the buffers.
        this.writer.Storage.Update(messageFolder.Properties, messageFolder.Nid);
        this.writer.Storage.Blocks.Flush();
        return messageFolder;
    }
    private RenvoNex.Outlook.OutlookFolder CreateStoreFolder(DefaultFolderType _methodType, string folderName)
    {
        long propId;
        if (_methodType == DefaultFolderType.Wastebasket)
        {
            propId = Constants.IpmWastebasketEntryId;
        }
        else
        {
            propId = Constants.FinderEntryId;
        }
        // The new folder's entry id is stored on the store properties at node 33. That is where
        // GetDefaultFolderEntryId looks for the Wastebasket and Finder ids.
        RenvoNex.Outlook.OutlookFolder folder = this.writer.CreateSubfolder(this.rootFolder, folderName, "IPF.Note");
        this.store.Properties.SetEntry(propId, new PropertyItem(propId, folder.EntryId));
        this.writer.Storage.Update(this.store.Properties, new NodeId(33u));
        this.writer.Storage.Blocks.Flush();
        return folder;
    }
    private RenvoNex.Outlook.OutlookFolder CreateDefaultFolder(long propId, string iPF, string folderName)
    {
        RenvoNex.Outlook.OutlookFolder item = this.writer.CreateSubfolder(this.rootFolder, folderName, iPF);
        // The fixed root is re-read so that the update works on its current property table and not
        // on the copy cached in rootFolder.
        RenvoNex.Outlook.OutlookFolder rootFolder = this.writer.ReadFolder(RootNodeId);
        rootFolder.Properties.SetEntry(propId, new PropertyItem(propId, item.EntryId));
        this.writer.Storage.Update(rootFolder.Properties, rootFolder.Nid);
        // If an inbox already exists, the new link is copied onto it as well, so it carries the
        // same entries that CreateInboxFolder would have set.
        RenvoNex.Outlook.OutlookFolder folder = this.FindDefaultFolder(DefaultFolderType.Inbox);
        if (folder != null)
        {
            folder.Properties.SetEntry(propId, new PropertyItem(propId, item.EntryId));
            this.writer.Storage.Update(folder.Properties, folder.Nid);
        }
        // A single flush after all updates persists the root and inbox changes together.
        this.writer.Storage.Blocks.Flush();
        return item;
    }

    /// <summary>
    /// Releases all resources used by this instance.
    /// </summary>
    public void Dispose()
    {
        // Finalization is suppressed because the writer has already been released.
        this.ReleaseResources(true);
        // GC不会调用析构方法
        System.GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Releases the resources of the message store.
    /// </summary>
    /// <param name="disposing">True: release all the resouce; False: release the unmanaged resource and call Dispose of all managed resource</param>
    protected void ReleaseResources(bool disposing)
    {
        // Only the explicit path disposes the writer. The writer reference is cleared in both
        // cases, so any member that uses it throws NullReferenceException after disposal.
        if (disposing)
        {
            if (this.writer != null)
            {
                this.writer.Dispose();
            }
        }
        this.writer = null;
    }
}
