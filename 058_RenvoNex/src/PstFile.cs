/*
 * Opens or creates a PST or OST message store over a file or stream and gives access to its
 * folders, messages and store-level properties. Both the open and create paths build a PstStore,
 * read the message store entry from it and resolve the root folder before returning, and the
 * instance methods assume all three fields are set. Lookups turn entry IDs, given as raw bytes or
 * Base64 text, into node IDs and ask PstStore for the item. Standard folders are found through
 * entry IDs kept in the store properties, in the root folder's properties or in a receive-folder
 * table. Creating a standard folder writes its entry ID back into those same places and then fixes
 * checksums.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RenvoNex.Outlook;

#pragma warning disable 1591

internal class PstFile : IDisposable
{
  /// <summary>
  /// Same node ID that the open and create paths and GetDefaultFolderEntryId use as the literal 290
  /// when reading the root folder.
  /// </summary>
  private const uint RootFolderNid = 290;
  /// <summary>
  /// Store entry built by PstStore.BuildStoreEntry; it supplies the display name, the store
  /// property set and the bytes used to locate the root folder.
  /// </summary>
  private BlobStore messageStore;
  private OutlookFolder rootFolder;
  private PstStore pstStore;

  public OutlookFolder RootFolder()
  {
    return this.rootFolder;
  }

  public string DisplayName()
  {
    return this.messageStore.ReadText();
  }

  /// <summary>
  /// Value from the node store's Root; GetFolder and GetOrCreateFolder compare it with
  /// ReplyMode2.Pst and ReplyMode2.Ost to pick a lookup path.
  /// </summary>
  public ReplyMode2 Configuration()
  {
    return this.pstStore.NodeStore().Root;
  }

  public bool IsReadOnly()
  {
    return !this.pstStore.IsWritable();
  }

  public LongKeyDictionary StoreProperties()
  {
    // The open and create paths always set messageStore, so null is only returned if that never
    // happened.
    if (this.messageStore == null)
      return null;
    return this.messageStore.GetStore();
  }

  public bool IsUnicode()
  {
    return this.pstStore.Options() == VisibilityLevel.Unicode;
  }

  public static PstFile Open(string fileName)
  {
    // Opens for read-write.
    return PstFile.OpenFile(fileName, true);
  }

  public static PstFile OpenFile(string fileName, bool writable)
  {
    FileStream stream = null;

    if (string.IsNullOrEmpty(fileName))
      throw new ArgumentNullException("fileName", "File name can not be null or empty");
    try
    {
      PstFile file;
      // Both branches differ only in the FileAccess mode; OpenStream gets the same flag so
      // PstStore knows whether writes are allowed.
      if (!writable)
      {
        stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        file = PstFile.OpenStream(stream, writable);
      }
      else
      {
        stream = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite);
        file = PstFile.OpenStream(stream, writable);
      }
      // On success the FileStream stays open and belongs to the returned PstFile's store.
      return file;
    }
    catch
    {
      // Closes the stream that was opened here so a failed open leaves no handle behind; the bare
      // throw rethrows the original exception unchanged.
      if (stream != null)
      {
        stream.Close();
        stream = null;
      }
      throw;
    }
  }

  public static PstFile OpenStream(Stream stream, bool writable)
  {
    if (stream == null)
      throw new ArgumentNullException("stream");
    PstFile file = new PstFile();
    file.pstStore = new PstStore(stream, writable);
    file.messageStore = file.pstStore.BuildStoreEntry();
    uint nid;
    // Without secondary bytes in the store entry the root falls back to the fixed root node;
    // otherwise those bytes are converted to a node ID.
    if (file.messageStore.ReadSecondaryBytes() == null)
      nid = 290U;
    else
      nid = ByteUtil.ToNodeId(file.messageStore.ReadSecondaryBytes());
    file.rootFolder = file.pstStore.ReadFolder(nid);
    return file;
  }

  public static PstFile OpenStream(Stream stream)
  {
    // Defaults to read-write, like Open.
    return PstFile.OpenStream(stream, true);
  }

  public static PstFile CreateFile(string fileName, VisibilityLevel format)
  {
    FileStream stream = null;

    // ANSI is rejected before the name check, so an ANSI request with an empty name reports
    // NotImplementedException.
    if (format == VisibilityLevel.Ansi)
      throw new NotImplementedException("The ANSI file version creation is not implemented.");
    if (string.IsNullOrEmpty(fileName))
      throw new ArgumentNullException("fileName", "File name can not be null or empty");
    // FileMode.CreateNew throws if the file already exists, so an existing file is never
    // overwritten.
    stream = new FileStream(fileName, FileMode.CreateNew, FileAccess.ReadWrite);
    try
    {
      return PstFile.CreateStream(stream, format);
    }
    catch
    {
      // Removes the file that was just created, so a failed creation leaves nothing on disk;
      // CreateStream has already closed the stream in its own catch.
      if (File.Exists(fileName))
        File.Delete(fileName);
      throw;
    }
  }

  public static PstFile CreateStream(Stream stream, VisibilityLevel format)
  {
    if (format == VisibilityLevel.Ansi)
      throw new NotImplementedException("The ANSI file version creation is not implemented.");
    if (stream == null)
      throw new ArgumentNullException("stream", "The stream can not be null");
    try
    {
      PstFile file = new PstFile();
      // Unlike OpenStream, this constructor takes the format and builds a new store on the stream.
      file.pstStore = new PstStore(stream, format);
      file.messageStore = file.pstStore.BuildStoreEntry();
      uint nid;
      if (file.messageStore.ReadSecondaryBytes() == null)
        nid = 290U;
      else
        nid = ByteUtil.ToNodeId(file.messageStore.ReadSecondaryBytes());
      file.rootFolder = file.pstStore.ReadFolder(nid);
      return file;
    }
    catch
    {
      if (stream != null)
      {
        stream.Close();
        stream = null;
      }
      throw;
    }
  }

  /// <summary>
  /// Uses the message's Content bytes as its entry ID.
  /// </summary>
  public OutlookMessage2 GetMessage(MsgMessage message)
  {
    return this.pstStore.ReadItem(ByteUtil.ToNodeId(message.Content())).GetMessage();
  }

  public OutlookMessage2 GetMessage(byte[] entryId)
  {
    return this.pstStore.ReadItem(ByteUtil.ToNodeId(entryId)).GetMessage();
  }

  public OutlookMessage2 GetMessage(string entryId)
  {
    // Invalid Base64 text makes Convert.FromBase64String throw a FormatException.
    return this.GetMessage(Convert.FromBase64String(entryId));
  }

  public void ExportEntry(string entryId, Stream stream)
  {
    if (string.IsNullOrEmpty(entryId))
      throw new ArgumentException("The entryId can't be null or empty.", "entryId");
    if (stream == null)
      throw new ArgumentNullException("stream");
    // Writes the item found at the decoded node ID to the caller's stream; the caller keeps
    // ownership of that stream.
    this.pstStore.WriteMessageToStream(ByteUtil.ToNodeId(Convert.FromBase64String(entryId)), stream);
  }

  /// <summary>
  /// Despite the name, this only creates: if the standard folder's entry ID is already recorded it
  /// throws instead of returning the existing folder. The read-only, ANSI and OST checks run first,
  /// in that order. Outbox and any other value not in the switch end in ArgumentOutOfRangeException
  /// unless an entry ID for it was already found.
  /// </summary>
  public OutlookFolder GetOrCreateFolder(string name, MailboxRight folder)
  {
    if (this.IsReadOnly())
      throw new InvalidOperationException("The PST is open for reading only.");
    if (this.pstStore.Options() == VisibilityLevel.Ansi)
      throw new NotImplementedException("The ANSI file version editing is not implemented.");
    if (this.Configuration() != ReplyMode2.Pst)
      throw new NotImplementedException("The OST file format is not supported for this _methodType.");
    byte[] entryId = this.GetDefaultFolderEntryId(folder);
    if (entryId != null)
      throw new InvalidOperationException("Failed to create the outlookFolder. This standard outlookFolder already exists.");
    // Inbox, Deleted Items and Sent Items, and the six special folders each record their entry IDs
    // in different places, so each group has its own creation helper.
    switch (folder)
    {
      case MailboxRight.Inbox:
        return this.CreateInbox(name);
      case MailboxRight.DeletedItems:
      case MailboxRight.SentItems:
        return this.CreateStoreFolder(folder, name);
      case MailboxRight.Appointments:
        return this.CreateSpecialFolder(ConstantTable.AppointmentEntryId, "IPF.Appointment", name);
      case MailboxRight.Contacts:
        return this.CreateSpecialFolder(ConstantTable.ContactEntryId, "IPF.Contact", name);
      case MailboxRight.Drafts:
        return this.CreateSpecialFolder(ConstantTable.DraftsEntryId, "IPF.Note", name);
      case MailboxRight.Journal:
        return this.CreateSpecialFolder(ConstantTable.JournalEntryId, "IPF.Journal", name);
      case MailboxRight.Notes:
        return this.CreateSpecialFolder(ConstantTable.NoteEntryId, "IPF.StickyNote", name);
      case MailboxRight.Tasks:
        return this.CreateSpecialFolder(ConstantTable.TaskEntryId, "IPF.Task", name);
      default:
        throw new ArgumentOutOfRangeException("defaultFolder");
    }
  }

  public OutlookFolder GetFolder(MailboxRight folder)
  {
    byte[] entryId;
    // In a PST every standard folder is resolved through its stored entry ID, and null means the
    // folder has not been created.
    if (this.Configuration() == ReplyMode2.Pst)
    {
      entryId = this.GetDefaultFolderEntryId(folder);
      if (entryId == null)
        return null;
      return this.GetFolder(entryId);
    }
    // A configuration that is neither PST nor OST gives null for every folder.
    if (this.Configuration() != ReplyMode2.Ost)
      return null;
    switch (folder)
    {
      // In an OST these three folders are read straight from fixed node IDs.
      case MailboxRight.Outbox:
        return this.pstStore.ReadFolder(8546U);
      case MailboxRight.DeletedItems:
        return this.pstStore.ReadFolder(8610U);
      case MailboxRight.SentItems:
        return this.pstStore.ReadFolder(8642U);
    }
    // Any other folder goes to GetOstFolderEntryId, which accepts only the six special folders and
    // throws for the rest, including Inbox.
    entryId = this.GetOstFolderEntryId(folder);
    if (entryId == null)
      return null;
    return this.FindOstFolder(entryId);
  }

  public OutlookFolder GetFolder(byte[] entryId)
  {
    if (entryId == null)
      throw new ArgumentNullException("entryId", "Entry ID can not be null");
    return this.pstStore.ReadFolder(ByteUtil.ToNodeId(entryId));
  }

  public OutlookFolder GetFolderByEntryId(string entryIdString)
  {
    if (string.IsNullOrEmpty(entryIdString))
      throw new ArgumentNullException("entryIdString", "Entry ID can not be null or empty");
    return this.GetFolder(Convert.FromBase64String(entryIdString));
  }

  public PropertyValue GetProperty(byte[] entryId, long propertyTag)
  {
    if (entryId == null)
      throw new ArgumentNullException("entryId");
    return this.pstStore.ReadProperty(ByteUtil.ToNodeId(entryId), propertyTag);
  }

  public void SetDisplayName(string newName)
  {
    if (string.IsNullOrEmpty(newName))
      throw new ArgumentNullException("newName", "The display name of messageImpl store could not be null or empty.");
    if (this.messageStore == null)
      throw new InvalidOperationException("The messageImpl store could not be null.");
    // The new text is set on the store entry first so that RenameStore persists the updated entry.
    this.messageStore.WriteText(newName);
    this.pstStore.RenameStore(this.messageStore);
  }

  private byte[] GetDefaultFolderEntryId(MailboxRight folder)
  {
    byte[] entryId = null;
    PropertyValue value = null;
    OutlookFolder root;
    switch (folder)
    {
      case MailboxRight.Inbox:
        // Inbox has no stored entry ID; it is found by scanning the rows of the table at node
        // 1579.
        TnefWriter table = this.pstStore.NodeStore().OpenTable(new NodeId(1579U));
        if (table == null)
          break;
        TnefWriter.BlockReader reader = table.CreateBlockReader();
        while (reader.MoveNextRecord())
        {
          // The message-class tag to look up depends on whether the file is Unicode or ANSI.
          long classTag;
          if (this.pstStore.Options() == VisibilityLevel.Unicode)
            classTag = ConstantTable.ReceiveMessageClassUnicode;
          else
            classTag = ConstantTable.ReceiveMessageClassAnsi;
          // The first four bytes of each record are read as a uint and used as the row key for
          // attribute lookups.
          PropertyValue classValue = table.FindAttribute(classTag, BitConverter.ToUInt32(reader.Buffer, 0));
          if (classValue == null)
            continue;
          string messageClass = classValue.ReadMultiValueText();
          // The comparison ignores case but needs an exact match, so "ipm" is accepted and
          // "IPM.Note" is skipped.
          if (string.IsNullOrEmpty(messageClass) || string.Compare(messageClass, "IPM", true) != 0)
            continue;
          PropertyValue folderValue = table.FindAttribute(ConstantTable.ReceiveFolderNid, BitConverter.ToUInt32(reader.Buffer, 0));
          if (folderValue == null)
            continue;
          // ReadInt64 is cast to uint, which keeps only the low 32 bits as the node ID.
          uint nid = (uint)folderValue.ReadInt64();
          // The first matching row wins, and the entry ID is built from that node ID plus the
          // store's primary bytes. If the table is missing or no row matches, the method falls
          // through and returns null.
          return ByteUtil.ToEntryId(new NodeId(nid), this.messageStore.ReadPrimaryBytes());
        }
        break;
      case MailboxRight.Outbox:
        // Outbox, Deleted Items and Sent Items are kept in the store-level property set.
        value = this.messageStore.GetStore().GetEntry(ConstantTable.OutboxEntryId);
        break;
      case MailboxRight.DeletedItems:
        value = this.messageStore.GetStore().GetEntry(ConstantTable.DeletedItemsEntryId);
        break;
      case MailboxRight.SentItems:
        value = this.messageStore.GetStore().GetEntry(ConstantTable.SentItemsEntryId);
        break;
      case MailboxRight.Appointments:
        // The six special folders are kept in the root folder's properties, which are read fresh
        // from the store each time.
        root = this.pstStore.ReadFolder(290U);
        value = root.Properties.GetEntry(ConstantTable.AppointmentEntryId);
        break;
      case MailboxRight.Contacts:
        root = this.pstStore.ReadFolder(290U);
        value = root.Properties.GetEntry(ConstantTable.ContactEntryId);
        break;
      case MailboxRight.Drafts:
        root = this.pstStore.ReadFolder(290U);
        value = root.Properties.GetEntry(ConstantTable.DraftsEntryId);
        break;
      case MailboxRight.Journal:
        root = this.pstStore.ReadFolder(290U);
        value = root.Properties.GetEntry(ConstantTable.JournalEntryId);
        break;
      case MailboxRight.Notes:
        root = this.pstStore.ReadFolder(290U);
        value = root.Properties.GetEntry(ConstantTable.NoteEntryId);
        break;
      case MailboxRight.Tasks:
        root = this.pstStore.ReadFolder(290U);
        value = root.Properties.GetEntry(ConstantTable.TaskEntryId);
        break;
      default:
        throw new ArgumentOutOfRangeException("defaultFolder");
    }
    if (value != null)
      entryId = value.Data();
    return entryId;
  }

  private OutlookFolder FindOstFolder(byte[] entryId)
  {
    // Reads eight bytes at offset 38 of the entry ID as the key to match; an entry ID shorter than
    // 46 bytes makes BitConverter throw.
    long sourceKey = BitConverter.ToInt64(entryId, 38);
    OutlookFolder parent = this.pstStore.ReadFolder(8514U);
    // Only the direct children of node 8514 are searched, not deeper levels.
    foreach (OutlookFolder child in parent.EnumerateFolders())
    {
      OutlookFolder candidate = this.pstStore.ReadFolder(child.Nid.Id());
      if (candidate.Properties.ContainsKey(1744044052L))
      {
        long value = candidate.Properties.GetEntry(1744044052L).ReadInt64();
        // The candidate's property is shifted right by 16 bits and masked to its low 48 bits
        // before comparing. For example, a stored value of 0x00AB_0000_0000_1234_0000 reduces to
        // 0x00AB_0000_0000_1234.
        if (sourceKey == (value >> 16 & 281474976710655L))
          return candidate;
      }
    }
    return null;
  }

  private byte[] GetOstFolderEntryId(MailboxRight folder)
  {
    byte[] entryId = null;
    PropertyValue value = null;
    // In an OST the special-folder entry IDs are read from node 8578 instead of from the root
    // folder.
    OutlookFolder source = this.pstStore.ReadFolder(8578U);
    switch (folder)
    {
      case MailboxRight.Appointments:
        value = source.Properties.GetEntry(ConstantTable.AppointmentEntryId);
        break;
      case MailboxRight.Contacts:
        value = source.Properties.GetEntry(ConstantTable.ContactEntryId);
        break;
      case MailboxRight.Drafts:
        value = source.Properties.GetEntry(ConstantTable.DraftsEntryId);
        break;
      case MailboxRight.Journal:
        value = source.Properties.GetEntry(ConstantTable.JournalEntryId);
        break;
      case MailboxRight.Notes:
        value = source.Properties.GetEntry(ConstantTable.NoteEntryId);
        break;
      case MailboxRight.Tasks:
        value = source.Properties.GetEntry(ConstantTable.TaskEntryId);
        break;
      default:
        throw new ArgumentOutOfRangeException("defaultFolder");
    }
    if (value != null)
      entryId = value.Data();
    return entryId;
  }

  private OutlookFolder CreateInbox(string name)
  {
    OutlookFolder inbox = this.pstStore.CreateFolder(this.rootFolder, name, "IPF.Note");
    // Runs right after the folder is created and before the special-folder lookups below.
    this.pstStore.NodeStore().WriteMessageProps(inbox.Nid, true);
    // Copies the entry IDs of any special folders that already exist onto the new Inbox.
    // CreateSpecialFolder does the reverse for folders created later, so the Inbox stays in step
    // whichever is created first.
    OutlookFolder folder = this.GetFolder(MailboxRight.Appointments);
    if (folder != null)
      inbox.Properties.Add(ConstantTable.AppointmentEntryId, new PropertyValue(ConstantTable.AppointmentEntryId, folder.EntryId));
    folder = this.GetFolder(MailboxRight.Contacts);
    if (folder != null)
      inbox.Properties.Add(ConstantTable.ContactEntryId, new PropertyValue(ConstantTable.ContactEntryId, folder.EntryId));
    folder = this.GetFolder(MailboxRight.Drafts);
    if (folder != null)
      inbox.Properties.Add(ConstantTable.DraftsEntryId, new PropertyValue(ConstantTable.DraftsEntryId, folder.EntryId));
    folder = this.GetFolder(MailboxRight.Journal);
    if (folder != null)
      inbox.Properties.Add(ConstantTable.JournalEntryId, new PropertyValue(ConstantTable.JournalEntryId, folder.EntryId));
    folder = this.GetFolder(MailboxRight.Notes);
    if (folder != null)
      inbox.Properties.Add(ConstantTable.NoteEntryId, new PropertyValue(ConstantTable.NoteEntryId, folder.EntryId));
    folder = this.GetFolder(MailboxRight.Tasks);
    if (folder != null)
      inbox.Properties.Add(ConstantTable.TaskEntryId, new PropertyValue(ConstantTable.TaskEntryId, folder.EntryId));
    // Persists the Inbox property set, including any entry IDs added above, before checksums are
    // fixed.
    this.pstStore.NodeStore().SetProperties(inbox.Properties, inbox.Nid);
    this.pstStore.NodeStore().PstFile.FixChecksums();
    return inbox;
  }

  private OutlookFolder CreateStoreFolder(MailboxRight folder, string name)
  {
    long propertyTag;
    if (folder == MailboxRight.DeletedItems)
      propertyTag = ConstantTable.DeletedItemsEntryId;
    else
      propertyTag = ConstantTable.SentItemsEntryId;
    OutlookFolder created = this.pstStore.CreateFolder(this.rootFolder, name, "IPF.Note");
    // Records the new folder's entry ID in the store properties, which is where
    // GetDefaultFolderEntryId looks for Deleted Items and Sent Items.
    this.messageStore.GetStore().Add(propertyTag, new PropertyValue(propertyTag, created.EntryId));
    // Writes the whole updated store property set back to node 33.
    this.pstStore.NodeStore().SetProperties(this.messageStore.GetStore(), new NodeId(33U));
    this.pstStore.NodeStore().PstFile.FixChecksums();
    return created;
  }

  private OutlookFolder CreateSpecialFolder(long propertyTag, string containerClass, string name)
  {
    OutlookFolder created = this.pstStore.CreateFolder(this.rootFolder, name, containerClass);
    // Re-reads the root folder to update its properties; the rootFolder field is used only as the
    // parent of the new folder.
    OutlookFolder root = this.pstStore.ReadFolder(290U);
    root.Properties.Add(propertyTag, new PropertyValue(propertyTag, created.EntryId));
    this.pstStore.NodeStore().SetProperties(root.Properties, root.Nid);
    // If an Inbox already exists, the same entry ID is also added to its properties.
    OutlookFolder inbox = this.GetFolder(MailboxRight.Inbox);
    if (inbox != null)
    {
      inbox.Properties.Add(propertyTag, new PropertyValue(propertyTag, created.EntryId));
      this.pstStore.NodeStore().SetProperties(inbox.Properties, inbox.Nid);
    }
    // Called last, after every property write for this creation.
    this.pstStore.NodeStore().PstFile.FixChecksums();
    return created;
  }

  public void Dispose()
  {
    this.Dispose6(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// The null check makes repeated disposal harmless. The store field is cleared even when
  /// disposing is false, and methods that use the store fail after disposal.
  /// </summary>
  protected void Dispose6(bool disposing)
  {
    if (disposing && this.pstStore != null)
      this.pstStore.Dispose();
    this.pstStore = null;
  }
}
