/// <summary>
/// Reads and writes a personal-folder store through a PstWriter node store. The first constructor
/// wraps an existing stream, while the second lays out a new store: tables, reserved records, the
/// store record, the property map and the fixed folders, with checksums updated once at the end.
/// Reading a message opens its property table and remaps its named properties into per-message name
/// tables held in shared fields. It then adds recipients and attachments from the message's
/// subnodes, and either builds an OutlookItem or streams an MSG file under "Root Entry". Folder and
/// message listings are lazy enumerables whose enumerators pull rows from a folder's hierarchy or
/// contents table on each MoveNext. Many failed reads dispose the node store, and methods that
/// change the file update checksums afterwards.
/// </summary>
internal class PstStore : System.IDisposable {
	private readonly bool isWritable;

	/// <summary>
	/// Running count of named properties mapped for the current message. It becomes each entry's
	/// Index and picks its new tag, so it must start at zero for every message.
	/// </summary>
	private ushort namedPropertyCount;

	/// <summary>
	/// Serialized NamedPropertyEntry records appended by MapNamedProperties in mapping order; null
	/// until the first named property is mapped.
	/// </summary>
	private byte[] nameIdEntries;

	/// <summary>
	/// Name strings appended by MapNamedProperties, each as a 4-byte length followed by the name
	/// bytes. A string-named entry's Id2 holds its byte offset into this buffer.
	/// </summary>
	private byte[] nameIdStrings;

	/// <summary>
	/// Filled by BuildStoreEntry from the store record and passed to every ByteUtil.CreateEntryId
	/// call in this class; it stays null until BuildStoreEntry has run.
	/// </summary>
	private byte[] entryIdBytes;

	/// <summary>
	/// Nulled by Dispose7, and most members reach the file through NodeStore(), so those calls fail
	/// once the store has been disposed.
	/// </summary>
	private PstWriter nodeStore;

	/// <summary>
	/// Named properties of the current message keyed by their remapped tag;
	/// CreateNamedPropertyStore passes them, the set list and both byte buffers to a
	/// NamedPropertyStore.
	/// </summary>
	private readonly LongKeyDictionary namedProperties = new LongKeyDictionary();

	/// <summary>
	/// Property-set GUIDs in first-seen order. A set's position in this list plus 3 becomes the
	/// remapped TypeCode of every entry in that set.
	/// </summary>
	private readonly System.Collections.Generic.IList<System.Guid> propertySets = new System.Collections.Generic.List<System.Guid>();

	/// <summary>
	/// Opens an existing store without writing anything; writable is only recorded and reported by
	/// IsWritable.
	/// </summary>
	public PstStore(System.IO.Stream stream, bool writable) {
		nodeStore = new PstWriter(stream);
		isWritable = writable;
	}

	/// <summary>
	/// The order matters: tables and reserved records come first, then the store record at node 33
	/// and the property map, then the folders, and checksums are updated only after all of them are
	/// written.
	/// </summary>
	public PstStore(System.IO.Stream stream, VisibilityLevel level) {
		nodeStore = new PstWriter(stream, level);
		WriteTables();
		WriteReservedRecords();
		WriteStoreRecord();
		InitializePropertyMap();
		WriteRootFolder();
		WriteSpamSearchFolder();
		WriteTopFolder();
		WriteSearchRootFolder();
		WriteDeletedItemsFolder();
		NodeStore().PstFile.FixChecksums();
		isWritable = true;
	}

	public PstWriter NodeStore() {
		return nodeStore;
	}

	public VisibilityLevel Options() {
		return NodeStore().Options;
	}

	public bool IsWritable() {
		return isWritable;
	}

	public byte[] EntryIdBytes() {
		return entryIdBytes;
	}

	public RenvoNex.Outlook.OutlookItem ReadItem(uint messageNid) {
		try {
			// Zero is rejected before any state changes. The ArgumentException is caught below,
			// the store is disposed and an InvalidOperationException is thrown in its place.
			if (messageNid == 0u) {
				throw new System.ArgumentException("Node Id can not be zero", "messageNid");
			}
			// MapNamedProperties appends to these shared fields. Without this reset, indexes, GUID
			// positions and string offsets would carry on from the previously read message.
			namedPropertyCount = 0;
			namedProperties.Clear();
			propertySets.Clear();
			nameIdEntries = null;
			nameIdStrings = null;
			TableWriter table = NodeStore().OpenFolderTree(messageNid);
			if (table == null) {
				throw new System.InvalidOperationException("Could not read messageImpl");
			}
			// Regular and named properties come from the message node; recipients and attachments
			// come from its subnodes.
			OutlookMessage2 message = ReadMessage(table);
			LoadRecipients(messageNid, message);
			LoadAttachments(messageNid, message);
			// The named-property store is built only after attachments load, because embedded
			// messages read there also pass through MapNamedProperties and add to the same shared
			// fields.
			if (namedProperties.Count != 0) {
				message.WriteExtended(CreateNamedPropertyStore());
			}
			return message.CreateOutlookItem();
		}
		catch (System.InvalidOperationException) {
			AbortOnError();
			throw;
		}
		catch (System.ArgumentException ex) {
			AbortOnError();
			throw new System.InvalidOperationException("Could not read messageImpl", ex);
		}
	}

	/// <summary>
	/// Copies every property of node 33, the record WriteStoreRecord creates, into a BlobStore. It
	/// also caches the primary bytes as entryIdBytes, which later entry ids depend on.
	/// </summary>
	public BlobStore BuildStoreEntry() {
		BlobStore store = new BlobStore();
		try {
			TableWriter table = NodeStore().OpenFolderTree(33u);
			foreach (PropertyValue current in table.Entries()) {
				store.GetStore().__n5feceb66ffc86f38d952786c(current.Tag(), current);
			}
			entryIdBytes = store.ReadPrimaryBytes();
		}
		catch (System.ArgumentException ex) {
			AbortOnError();
			throw new System.InvalidOperationException("Could not read messageImpl store", ex);
		}
		return store;
	}

	public System.Collections.Generic.IEnumerable<RenvoNex.Outlook.OutlookFolder> EnumerateSubfolders(RenvoNex.Outlook.OutlookFolder parent) {
		if (parent == null) {
			throw new System.ArgumentNullException("parent");
		}
		// The hierarchy table node shares the parent's index and only its node type differs. The
		// table is opened here, but its rows are decoded only as the returned sequence is
		// enumerated.
		NodeId tableId = new NodeId(ErrorCode2.HierarchyTable, parent.Nid.Index);
		TnefWriter table = NodeStore().CreatePropertyBuilder(tableId);
		if (table == null) {
			throw new System.InvalidOperationException("Could not read subfolders");
		}
		return new SubfolderEnumerable(table, this);
	}

	/// <summary>
	/// Materialises EnumerateSubfolders. Any failure during enumeration disposes the whole store,
	/// not just this listing.
	/// </summary>
	public RenvoNex.Outlook.OutlookFolderCollection ReadSubfolders(RenvoNex.Outlook.OutlookFolder parent) {
		if (parent == null) {
			throw new System.ArgumentNullException("parent");
		}
		RenvoNex.Outlook.OutlookFolderCollection outlookFolderCollection = new RenvoNex.Outlook.OutlookFolderCollection();
		try {
			foreach (RenvoNex.Outlook.OutlookFolder current in EnumerateSubfolders(parent)) {
				outlookFolderCollection.Add(current);
			}
		}
		catch (System.InvalidOperationException) {
			Dispose();
			throw;
		}
		catch (System.ArgumentException ex) {
			Dispose();
			throw new System.InvalidOperationException("Could not read subfolders", ex);
		}
		return outlookFolderCollection;
	}

	public ComponentCollection ReadAttachments(RenvoNex.Outlook.OutlookFolder parent) {
		if (parent == null) {
			throw new System.ArgumentNullException("parent");
		}
		ComponentCollection result = new ComponentCollection();
		// Collects a MsgMessage for each NormalMessage index entry under the folder. The bare
		// catch skips any entry whose node cannot be opened or parsed, so the result can be
		// shorter than the entry list.
		System.Collections.Generic.IEnumerable<IndexEntry> entries = NodeStore().PstFile.EnumerateEntries(parent.Nid, ErrorCode2.NormalMessage);
		foreach (IndexEntry current in entries) {
			MsgMessage message;
			try {
				TableWriter table = NodeStore().OpenFolderTree(current.Node.Id());
				message = new MsgMessage(table, current.Node, entryIdBytes);
			}
			catch {
				continue;
			}
			result.Add(message);
		}
		return result;
	}

	public System.Collections.Generic.IEnumerable<MsgMessage> EnumerateMessages(RenvoNex.Outlook.OutlookFolder parent, int startIndex, int count) {
		if (parent == null) {
			throw new System.ArgumentNullException("parent");
		}
		// Search folders keep their rows in a search contents table, other folders in a contents
		// table, both at the folder's index. A count of -1 means no limit and 0 yields nothing.
		NodeId tableId = ((parent.Nid.NodeType() == ErrorCode2.SearchFolder) ? new NodeId(ErrorCode2.SearchContentsTable, parent.Nid.Index) : new NodeId(ErrorCode2.ContentsTable, parent.Nid.Index));
		TnefWriter table = NodeStore().CreatePropertyBuilder(tableId);
		if (table == null) {
			throw new System.InvalidOperationException("Could not read messagesImpl in outlookFolder");
		}
		return new MessageAttachments(table, entryIdBytes, count, startIndex);
	}

	public System.Collections.Generic.IEnumerable<MessageModel> EnumerateMessageRows(RenvoNex.Outlook.OutlookFolder parent) {
		if (parent == null) {
			throw new System.ArgumentNullException("parent");
		}
		return new MessageRowEnumerable(this, parent);
	}

	public System.Collections.Generic.IEnumerable<RenvoNex.Outlook.OutlookItem> EnumerateItems(RenvoNex.Outlook.OutlookFolder parent) {
		if (parent == null) {
			throw new System.ArgumentNullException("parent");
		}
		return new ItemEnumerable(this, parent);
	}

	public System.Collections.Generic.IEnumerable<string> EnumerateEntryIds(RenvoNex.Outlook.OutlookFolder parent) {
		if (parent == null) {
			throw new System.ArgumentNullException("parent");
		}
		return new EntryIdEnumerable(this, parent);
	}

	/// <summary>
	/// Writes the message as an MSG file: regular properties first, then named ones, recipients,
	/// attachments, the top-level header and finally the name-id storage.
	/// </summary>
	public void WriteMessageToStream(uint messageNid, System.IO.Stream stream) {
		try {
			if (messageNid == 0u) {
				throw new System.ArgumentException("Node Id can not be zero", "messageNid");
			}
			// propertyStore gathers the top-level header as properties are written. namedSource
			// holds named properties until all regular ones are done and they can be remapped.
			OutlookPropertyStore propertyStore = new OutlookPropertyStore();
			LongKeyDictionary namedSource = new LongKeyDictionary();
			MsgFileWriter writer = new MsgFileWriter(stream);
			// Same per-message reset as ReadItem, needed because MapNamedProperties and
			// CreateNamedPropertyStore below use the shared fields.
			namedPropertyCount = 0;
			namedProperties.Clear();
			propertySets.Clear();
			nameIdEntries = null;
			nameIdStrings = null;
			ContentReader reader = new ContentReader(messageNid, NodeStore().PstFile);
			PropertyRecord record = reader.ReadNextRecord();
			while (record != null) {
				record = reader.ReadNextRecord();
				// Records without data are skipped; a null record ends the loop on the next check.
				if (record == null || record.bhp() == null) {
					continue;
				}
				// The upper 16 bits of the tag are the property id, and ids from 32768 to 65534
				// are named and deferred. Example: tag 0x8005001F gives id 0x8005 = 32773, which
				// goes to namedSource.
				long id = record.bho() >> 16;
				if (id >= 32768L && id <= 65534L) {
					namedSource.__n5feceb66ffc86f38d952786c(record.bho(), record.bhq());
				}
				else if (record.bho() == ConstantTable.zws || record.bho() == ConstantTable.zwu) {
					WriteSubjectProperties(record, "Root Entry", propertyStore, writer);
				}
				else {
					writer.WritePropertyRecord(record, "Root Entry", propertyStore);
				}
			}
			// Stored as 8 bytes, with the value chosen by the Unicode option.
			long version = ((Options() == VisibilityLevel.Unicode) ? 265849 : 134777);
			writer.WriteProperty(ConstantTable.zwn, System.BitConverter.GetBytes(version), "Root Entry", propertyStore);
			// Remaps the deferred properties to new tags. Entries outside the file's entry stream
			// are left out, and any mapping failure yields an empty set, so named properties are
			// dropped rather than failing the write.
			namedSource = MapNamedProperties(namedSource);
			foreach (NamedPropertyEntry entry in namedSource.__n4b227777d4dd1fc61c6f884f()) {
				if (entry.Data() != null) {
					writer.WriteProperty(entry.Tag(), entry.Data(), "Root Entry", propertyStore);
				}
			}
			// Recipients and attachments are written before the header because thb needs their
			// counts.
			int recipientCount = WriteRecipients(messageNid, writer);
			int attachmentCount = WriteAttachments(messageNid, writer);
			writer.WriteProperties(propertyStore.thb(recipientCount, attachmentCount).ToArray(), "Root Entry");
			// The name-id storage is written after MapNamedProperties has filled nameIdEntries and
			// nameIdStrings; only entries with data are emitted.
			writer.WriteNameId();
			NamedPropertyStore nameStore = CreateNamedPropertyStore();
			foreach (PropertyValue value in nameStore.GetEntries().__n4b227777d4dd1fc61c6f884f()) {
				if (value.Data() != null) {
					writer.WriteEntry(value, "__nameid_version1.0");
				}
			}
			writer.Finish();
		}
		catch (System.InvalidOperationException) {
			AbortOnError();
			throw;
		}
		catch (System.ArgumentException ex) {
			AbortOnError();
			throw new System.InvalidOperationException("Could not read messageImpl", ex);
		}
	}

	/// <summary>
	/// Returns null when the node has no block for the tag, so callers must test for null, as
	/// BuildFolderPath and UpdateFolderFlags do.
	/// </summary>
	public PropertyValue ReadProperty(uint nid, long tag) {
		byte[] array = NodeStore().ReadBlock(nid, tag);
		if (array == null) {
			return null;
		}
		return new PropertyValue(tag, array);
	}

	public ComponentCollection ReadMessagesPage(RenvoNex.Outlook.OutlookFolder parent, int startIndex, int count) {
		if (parent == null) {
			throw new System.ArgumentNullException("parent");
		}
		ComponentCollection result = new ComponentCollection();
		try {
			foreach (MsgMessage current in EnumerateMessages(parent, startIndex, count)) {
				result.Add(current);
			}
		}
		catch (CorruptionException) {
			throw;
		}
		catch (System.InvalidOperationException) {
			AbortOnError();
			throw;
		}
		catch (System.ArgumentException ex) {
			Dispose();
			throw new System.InvalidOperationException("Could not read messagesImpl in outlookFolder", ex);
		}
		return result;
	}

	public ComponentCollection ReadAllMessages(RenvoNex.Outlook.OutlookFolder parent) {
		// A count of -1 means no upper limit, so every row from the first onward is read.
		return ReadMessagesPage(parent, 0, -1);
	}

	public RenvoNex.Outlook.OutlookFolder ReadFolder(uint folderNid) {
		try {
			if (folderNid == 0u) {
				throw new System.ArgumentException("Node Id can not be zero", "folderNid");
			}
			// Opening the tree only proves the node can be read; the folder object itself is built
			// from the id and entryIdBytes.
			TableWriter table = NodeStore().OpenFolderTree(folderNid);
			if (table == null) {
				throw new System.InvalidOperationException("Could not read outlookFolder");
			}
			return new RenvoNex.Outlook.OutlookFolder(this, folderNid, entryIdBytes);
		}
		catch (System.InvalidOperationException) {
			AbortOnError();
			throw;
		}
		catch (System.ArgumentException ex) {
			AbortOnError();
			throw new System.InvalidOperationException("Could not read outlookFolder", ex);
		}
	}

	public string SaveMessage(RenvoNex.Outlook.OutlookFolder outlookFolder, OutlookMessage2 messageImpl) {
		if (outlookFolder == null) {
			throw new System.ArgumentNullException("outlookFolder", "The outlookFolder can not be null.");
		}
		if (messageImpl == null) {
			throw new System.ArgumentNullException("messageImpl", "The messageImpl can not be null.");
		}
		// In an appointment folder a meeting request is stored with the appointment class. The
		// message object's own class is rewritten before CreateMessage copies its properties.
		if (outlookFolder.ContainerClass == "IPF.Appointment" && messageImpl.GetMessageClass() == "IPM.Schedule.Meeting.Request") {
			messageImpl.SaveEntry(new PropertyValue(ConstantTable.zik, System.Text.Encoding.Unicode.GetBytes("IPM.Appointment")));
		}
		// The returned properties carry the new node id under ytn, which is read back below.
		LongKeyDictionary properties = NodeStore().CreateMessage(messageImpl, outlookFolder);
		if (outlookFolder.ContainerClass == "IPF.Appointment") {
			properties.__n5feceb66ffc86f38d952786c(ConstantTable.zjh, PropertyValue.CreateWithTag(ConstantTable.zjh, 0L));
		}
		NodeStore().AddMessageRef(properties, outlookFolder.Nid);
		// Unread when the Read flag is clear. For example, flags without Read give unread = true,
		// and SyncFolderCounts applies that to the folder's counts.
		bool unread = (messageImpl.__n19581e27de7ced00ff1ce50b() & RenvoNex.Outlook.OutlookMessageFlags.Read) != RenvoNex.Outlook.OutlookMessageFlags.Read;
		NodeStore().SyncFolderCounts(outlookFolder, unread, false);
		NodeStore().PstFile.FixChecksums();
		// The node id from ytn and entryIdBytes form the entry id. An empty string is returned
		// when CreateEntryId gives null.
		NodeId nodeId = new NodeId((uint)properties.GetEntry(ConstantTable.ytn).ReadInt32());
		byte[] array = ByteUtil.CreateEntryId(nodeId, entryIdBytes);
		if (array == null) {
			return string.Empty;
		}
		return System.Convert.ToBase64String(array);
	}

	public void RenameStore(BlobStore messageStore) {
		if (messageStore == null) {
			throw new System.ArgumentNullException("messageStore", "The messageImpl store could not be null.");
		}
		if (messageStore.GetStore() == null || messageStore.GetStore().Count == 0) {
			throw new System.InvalidOperationException("Failed to change display name of messageImpl store. The messageImpl store properties can not be null.");
		}
		// The required name tag depends on the Unicode option, so a property set holding only the
		// other form is rejected before anything is written to node 33.
		long nameTag = ((Options() == VisibilityLevel.Unicode) ? ConstantTable.zbu : ConstantTable.zbs);
		if (!messageStore.GetStore().ContainsKey(nameTag)) {
			throw new System.InvalidOperationException("Failed to change display name of messageImpl store. The messageImpl store properties are not contains Name property.");
		}
		NodeStore().SetProperties(messageStore.GetStore(), new NodeId(33u));
		NodeStore().PstFile.FixChecksums();
	}

	public void AbortOnError() {
		// Only disposes the node store; later calls that reach NodeStore() will fail.
		Dispose();
	}

	/// <summary>
	/// The properties must contain a zbu entry, because its data is also written as a record pair
	/// on the same node.
	/// </summary>
	internal void CreateFolderRecord(uint nid, LongKeyDictionary properties) {
		NodeId nodeId = new NodeId(nid);
		NodeStore().SetProperties(properties, nodeId);
		System.Collections.Generic.IList<TnefWriter.TnefAttribute> attributes = new System.Collections.Generic.List<TnefWriter.TnefAttribute>();
		attributes.Add(new TnefWriter.TnefAttribute(ConstantTable.zbu, properties.GetEntry(ConstantTable.zbu).Data()));
		NodeStore().WriteRecordPairs(attributes, nodeId);
		NodeStore().PstFile.FixChecksums();
	}

	internal RenvoNex.Outlook.OutlookFolder CreateFolder(RenvoNex.Outlook.OutlookFolder parent, string name, string containerClass) {
		RenvoNex.Outlook.OutlookFolderCollection subFolders = parent.GetSubFolders();
		// Names are compared without case, so "inbox" clashes with an existing "Inbox". New
		// folders are created with subFolder set to false.
		foreach (RenvoNex.Outlook.OutlookFolder current in subFolders) {
			if (string.Compare(current.Name, name, true) == 0) {
				throw new System.InvalidOperationException("Failed to create the outlookFolder. The outlookFolder with same name already exists.");
			}
		}
		LongKeyDictionary properties = CreateFolderProperties(name, false, containerClass);
		return AddFolderRecord(parent, properties);
	}

	internal RenvoNex.Outlook.OutlookFolder AddFolderRecord(RenvoNex.Outlook.OutlookFolder parent, LongKeyDictionary properties) {
		// Saves the folder under the parent and adds its row to the parent's hierarchy table. The
		// ytn entry then gives the new node id, and the folder is re-read through ReadFolder.
		NodeStore().SaveFolder(properties, parent);
		TnefWriter hierarchy = NodeStore().CreatePropertyBuilder(new NodeId(ErrorCode2.HierarchyTable, parent.Nid.Index));
		hierarchy.WriteMessage(properties);
		NodeStore().PstFile.FixChecksums();
		NodeId nodeId = new NodeId((uint)properties.GetEntry(ConstantTable.ytn).ReadInt32());
		return ReadFolder(nodeId.Id());
	}

	internal void RemoveFolder(uint nid, uint parentNid) {
		NodeId nodeId = new NodeId(nid);
		// Records are copied to the parent before RegisterFolder is called on the node.
		NodeStore().CopyRecords(nodeId, parentNid);
		RemoveNode(nodeId);
		NodeStore().PstFile.FixChecksums();
	}

	internal void RemoveNode(NodeId nodeId) {
		NodeStore().RegisterFolder(nodeId);
	}

	internal void DeleteNode(NodeId nodeId) {
		NodeStore().RemoveEntry(nodeId);
	}

	internal void UpdateFolderFlags(uint nid, RenvoNex.Outlook.OutlookFolder folder) {
		// The flags are read before the node is appended to the target folder and its old entry
		// deleted. Without flags the message counts as read.
		PropertyValue flags = ReadProperty(nid, ConstantTable.zio);
		NodeId nodeId = new NodeId(nid);
		NodeStore().AppendRecord(nodeId, folder.Nid.Id());
		DeleteNode(nodeId);
		bool unread = false;
		if (flags != null && flags.Data() != null) {
			// Bit 1 clear means unread. For example, flags 0 give unread = true and flags 1 give
			// false.
			unread = (flags.ReadInt64() & 1L) != 1L;
		}
		NodeStore().SyncFolderCounts(folder, unread, true);
		NodeStore().PstFile.FixChecksums();
	}

	/// <summary>
	/// Climbs parent by parent, putting each parent's display name and a backslash in front.
	/// Example: path "Inbox" under a parent named "Top" becomes "Top\Inbox", and the climb
	/// continues from that parent.
	/// </summary>
	internal string BuildFolderPath(NodeId nodeId, string path) {
		// With a zero Root, node 32802 ends the climb, the same id that CreateTopFolderProperties
		// assigns.
		if (NodeStore().Root == 0 && nodeId.Id() == 32802u) {
			return path;
		}
		IndexEntry entry = NodeStore().PstFile.GetEntry(nodeId);
		if (entry == null) {
			throw new System.InvalidOperationException("Impossible to find the full path.");
		}
		// A node that is its own parent also ends the climb and returns the path built so far.
		if (entry.Node.Id() == entry.ParentId.Id()) {
			return path;
		}
		if (entry.ParentId == null || entry.ParentId.NodeType() != ErrorCode2.NormalFolder) {
			throw new System.InvalidOperationException("Impossible to find the full path.");
		}
		long nameTag = ((Options() == VisibilityLevel.Unicode) ? ConstantTable.zbu : ConstantTable.zbs);
		PropertyValue name = ReadProperty(entry.ParentId.Id(), nameTag);
		// A parent without a stored name still adds a segment, using a PropertyValue with null
		// data.
		if (name == null) {
			name = new PropertyValue(nameTag, null);
		}
		return BuildFolderPath(entry.ParentId, string.Format("{0}\\{1}", name.ReadMultiValueText(), path));
	}

	public void Dispose() {
		Dispose7(true);
		System.GC.SuppressFinalize(this);
	}

	protected void Dispose7(bool disposing) {
		// The node store is disposed only when disposing is true, but the field is cleared either
		// way. A second Dispose finds NodeStore() null and does nothing more.
		if (disposing && NodeStore() != null) {
			NodeStore().Dispose();
		}
		nodeStore = null;
	}

	/// <summary>
	/// Rebuilds named properties against a name table local to this message, using the file's name
	/// table at node 97 as the source.
	/// </summary>
	private LongKeyDictionary MapNamedProperties(System.Collections.IDictionary namedSource) {
		try {
			LongKeyDictionary result = new LongKeyDictionary();
			System.Guid propertySet = default(System.Guid);
			TableWriter nameTable = NodeStore().OpenFolderTree(97u);
			byte[] entryStream = null;
			byte[] guidStream = null;
			byte[] stringStream = null;
			foreach (PropertyValue current in nameTable.Entries()) {
				// The table's properties are sorted by TagHighWord into the GUID, entry and string
				// streams; other values are ignored.
				switch (current.TagHighWord()) {
				case 2L:
					guidStream = current.Data();
					break;
				case 3L:
					entryStream = current.Data();
					break;
				case 4L:
					stringStream = current.Data();
					break;
				}
			}
			// The entry and GUID streams are required. The string stream is needed only once a
			// string-named entry turns up.
			if (entryStream == null || guidStream == null) {
				throw new System.InvalidOperationException("Failed to get named properties");
			}
			foreach (PropertyValue source in namedSource.Values) {
				long tag = source.Tag();
				NamedPropertyEntry entry = new NamedPropertyEntry();
				// Entries are 8 bytes, indexed by id minus 32768. Example: id 32773 gives offset
				// 40. An id beyond the stream gets no entry and consumes no index.
				int offset = (int)((tag >> 16) - 32768L) * 8;
				if (offset >= entryStream.Length) {
					continue;
				}
				byte[] header = new byte[8];
				System.Buffer.BlockCopy(entryStream, offset, header, 0, header.Length);
				entry.ReadHeader(header);
				// TypeCodes 1 and 2 use one fixed GUID and keep their code. A TypeCode of 0 keeps
				// whatever propertySet held from the previous entry, or the default Guid for the
				// first one.
				if (entry.TypeCode == 1 || entry.TypeCode == 2) {
					propertySet = new System.Guid("00020329-0000-0000-C000-000000000046");
				}
				else if (entry.TypeCode >= 3) {
					byte[] guidBytes = new byte[16];
					// TypeCodes of 3 and above index the GUID stream in 16-byte steps; for
					// example, 5 reads bytes 32 to 47. The code is then rewritten to this
					// message's list position plus 3.
					System.Array.Copy(guidStream, (entry.TypeCode - 3) * 16, guidBytes, 0, guidBytes.Length);
					propertySet = new System.Guid(guidBytes);
					if (!propertySets.Contains(propertySet)) {
						propertySets.Add(propertySet);
					}
					entry.TypeCode = propertySets.IndexOf(propertySet) + 3;
				}
				// Index follows mapping order, so the mapped entries are numbered 0, 1, 2 and so
				// on.
				entry.Index = namedPropertyCount;
				string name;
				if (entry.GetIsNamed() != 0) {
					if (stringStream == null) {
						throw new System.InvalidOperationException("Failed to get named properties");
					}
					// For string names Id2 is a byte offset to a 4-byte length and the name bytes.
					// Example: a 30-byte stream allows offsets up to 26, and at offset 8 a length
					// of at most 18.
					int nameOffset = (int)entry.Id2;
					if (nameOffset < 0 || nameOffset > stringStream.Length - 4) {
						throw new System.InvalidOperationException("Failed to get named properties");
					}
					int nameLength = System.BitConverter.ToInt32(stringStream, nameOffset);
					if (nameLength < 0 || nameLength > stringStream.Length - nameOffset - 4) {
						throw new System.InvalidOperationException("Failed to get named properties");
					}
					byte[] nameBytes = new byte[nameLength];
					System.Buffer.BlockCopy(stringStream, nameOffset + 4, nameBytes, 0, nameLength);
					name = ((Options() == VisibilityLevel.Unicode) ? System.Text.Encoding.Unicode.GetString(nameBytes) : System.Text.Encoding.ASCII.GetString(nameBytes));
					// Id2 becomes the offset at which this name starts in nameIdStrings, so it
					// matches the length-prefixed copy appended next.
					entry.Id2 = (uint)((nameIdStrings == null) ? 0 : nameIdStrings.Length);
					nameIdStrings = ByteUtil.voj(nameIdStrings, ByteUtil.voj(System.BitConverter.GetBytes(nameLength), nameBytes));
				}
				else {
					// Numeric names become four or more hex digits, e.g. Id2 0x8233 gives "8233".
					name = entry.Id2.ToString("X4");
				}
				// The new tag pairs 32768 plus namedPropertyCount with the source's type, so the
				// first mapped property gets 0x8000 whatever its id was in the file.
				long streamTag = ByteUtil.voj((ushort)(32768 + namedPropertyCount), (ushort)source.Id());
				string streamName = GetStreamName(streamTag, (SocketOption)source.Id());
				PropertyValue value = new PropertyValue(streamName, streamTag, 6L, source.Data());
				entry.Populate(propertySet, name, value);
				nameIdEntries = ByteUtil.voj(nameIdEntries, entry.ToBytes());
				result.__n5feceb66ffc86f38d952786c(entry.Tag(), entry);
				namedProperties.__n5feceb66ffc86f38d952786c(entry.Tag(), entry);
				namedPropertyCount++;
			}
			return result;
		}
		catch {
			return new LongKeyDictionary();
		}
	}

	private OutlookMessage2 ReadMessage(TableWriter table) {
		LongKeyDictionary properties = new LongKeyDictionary();
		LongKeyDictionary namedSource = new LongKeyDictionary();
		foreach (PropertyValue source in table.Entries()) {
			string streamName = GetStreamName(source.Tag(), source.Id());
			long tag = source.Tag();
			// These two subject tags are not kept as they are; AddSubjectProperties stores the
			// subject and derives the prefix and normalized subject.
			if (tag == 3604510L || tag == 3604511L) {
				AddSubjectProperties(properties, source.Data());
				continue;
			}
			PropertyValue property = new PropertyValue(streamName, source.Tag(), 6L, source.Data());
			// Types 4126 and 4127 copy their string values and type 4354 its byte-array values;
			// other properties keep only their Data.
			if (property.Id() == 4126 || property.Id() == 4127) {
				foreach (string text in source.Values()) {
					property.Values().Add(text);
				}
			}
			else if (property.Id() == 4354) {
				foreach (byte[] bytes in source.Values()) {
					property.Values().Add(bytes);
				}
			}
			long id = source.Tag() >> 16;
			// Ids outside 32768 to 65534 are kept directly; the rest wait for remapping.
			if (id < 32768L || id > 65534L) {
				properties.__n5feceb66ffc86f38d952786c(source.Tag(), property);
			}
			else {
				namedSource.__n5feceb66ffc86f38d952786c(source.Tag(), property);
			}
		}
		namedSource = MapNamedProperties(namedSource);
		foreach (NamedPropertyEntry entry in namedSource.__n4b227777d4dd1fc61c6f884f()) {
			if (entry.Data() != null) {
				properties.__n5feceb66ffc86f38d952786c(entry.Tag(), entry);
			}
		}
		// The version entry is always set here, replacing any value read from the node.
		int version = ((Options() == VisibilityLevel.Unicode) ? 265849 : 134777);
		properties.__n5feceb66ffc86f38d952786c(ConstantTable.zwn, PropertyValue.CreateWithDataPair(ConstantTable.zwn, version, 0L));
		NormalizeBody(properties);
		return OutlookMessage2.FromPropertyBag(properties, false);
	}

	private void LoadMessageAttachments(AddressPair messageKey, OutlookMessage2 message) {
		// A key whose qzs() is zero means no subnode tree, so the message has no attachments.
		if (messageKey.qzs() == 0ul) {
			return;
		}
		TnefWriter attachmentTable = NodeStore().BuildPropertyWriter(messageKey, ErrorCode2.AttachmentTable);
		if (attachmentTable == null) {
			return;
		}
		// Each row's First() is an attachment node id inside the message's subnode tree.
		foreach (UIntPair row in attachmentTable.EnumerateRecords()) {
			OutlookAttachment attachment = new OutlookAttachment();
			TableWriter attachmentNode = NodeStore().BuildFolderNode(messageKey, new NodeId(row.First()));
			foreach (PropertyValue source in attachmentNode.Entries()) {
				if (source.Data() == null) {
					continue;
				}
				string streamName = GetStreamName(source.Tag(), source.Id());
				PropertyValue property = new PropertyValue(streamName, source.Tag(), 6L, source.Data());
				if (source.Values().Count != 0) {
					foreach (object value in source.Values()) {
						property.Values().Add(value);
					}
				}
				// Properties of type 13 hold a 4-byte child node id; all other properties are
				// copied onto the attachment unchanged.
				if (property.Id() == 13) {
					NodeId childId = new NodeId(System.BitConverter.ToUInt32(property.Data(), 0));
					// An embedded message is read recursively with its own attachments and
					// recipients from its subnode tree. It is serialized into the wrapper and its
					// properties are copied as wrapper children.
					if (childId.NodeType() == ErrorCode2.NormalMessage) {
						TableWriter embeddedNode = NodeStore().BuildFolderNode(attachmentNode.Root().SecondRegion, childId);
						OutlookMessage2 embedded = ReadMessage(embeddedNode);
						LoadMessageAttachments(embeddedNode.Root().SecondRegion, embedded);
						LoadMessageRecipients(embeddedNode.Root().SecondRegion, embedded);
						System.IO.MemoryStream stream = new System.IO.MemoryStream();
						embedded.SaveToStream(stream);
						EmbeddedMessage2 wrapper = new EmbeddedMessage2(source.Tag());
						wrapper.CopyDataFrom(stream.ToArray());
						foreach (PropertyValue entry in embedded.GetEntries().__n4b227777d4dd1fc61c6f884f()) {
							wrapper.GetChildren().__n5feceb66ffc86f38d952786c(entry.Tag(), entry);
						}
						wrapper.SetFormat(DocumentFormat.Outlook);
						attachment.WriteRecord(wrapper, 6L, source.Tag());
						attachment.GetRootStorage().GetEntries().__n5feceb66ffc86f38d952786c(source.Tag(), PropertyValue.CreateWithDataPair(source.Tag(), 4294967295L, 16777216L));
					}
					else if (childId.NodeType() == ErrorCode2.EmbeddedObject) {
						IStorageRecord record = NodeStore().GetFolderByKey(attachmentNode.Root().SecondRegion);
						byte[] objectData = null;
						if (record is RecordTable) {
							// Each layout's FirstRegion can resolve to a BlockPage, which holds
							// two levels, a BlockBuilder with one level, or a DataBlock directly.
							// Data blocks are joined in enumeration order, and other record kinds
							// add nothing.
							foreach (StreamLayout layout in ((RecordTable)record).GetEntries()) {
								IStorageRecord block = NodeStore().GetFolderByKey(layout.FirstRegion);
								if (block is BlockPage) {
									foreach (AddressPair pageKey in ((BlockPage)block).Blocks()) {
										BlockBuilder builder = (BlockBuilder)NodeStore().GetFolderByKey(pageKey);
										foreach (AddressPair blockKey in builder.qza()) {
											DataBlock dataBlock = (DataBlock)NodeStore().GetFolderByKey(blockKey);
											objectData = ByteUtil.voj(objectData, dataBlock.Data);
										}
									}
								}
								else if (block is BlockBuilder) {
									foreach (AddressPair blockKey in ((BlockBuilder)block).qza()) {
										DataBlock dataBlock = (DataBlock)NodeStore().GetFolderByKey(blockKey);
										objectData = ByteUtil.voj(objectData, dataBlock.Data);
									}
								}
								else if (block is DataBlock) {
									objectData = ByteUtil.voj(objectData, ((DataBlock)block).Data);
								}
							}
						}
						// Nothing is added when no bytes were found. Otherwise the bytes are
						// parsed as a compound document.
						if (objectData != null) {
							EmbeddedMessage2 objectMessage = new EmbeddedMessage2(source.Tag());
							objectMessage.CopyDataFrom(objectData);
							long index = 0L;
							CompoundDocument document = new CompoundDocument(new System.IO.MemoryStream(objectData));
							// Only stream children of the root become children, numbered 0, 1, 2
							// in Keys order, and sub-storages are skipped. The document's root
							// ClassId sets the format.
							foreach (string key in document.Root().Keys) {
								if (document.Root()[key] is System.IO.MemoryStream) {
									byte[] streamData = ((System.IO.MemoryStream)document.Root()[key]).ToArray();
									PropertyValue streamValue = new PropertyValue(key, index, 6L, streamData);
									objectMessage.GetChildren().__n5feceb66ffc86f38d952786c(index, streamValue);
									index++;
								}
							}
							objectMessage.SetFormat(new DocumentFormat(document.Root().ClassId));
							attachment.WriteRecord(objectMessage, 6L, source.Tag());
							attachment.GetRootStorage().GetEntries().__n5feceb66ffc86f38d952786c(source.Tag(), PropertyValue.CreateWithDataPair(source.Tag(), 4294967295L, 67108864L));
						}
					}
				}
				else {
					attachment.SaveEntry(property);
				}
				// The message's attachment count is taken before this attachment is added, so the
				// value is its zero-based position; the first attachment gets 0.
				attachment.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.yvu, message.__n624b60c58c9d8bfb6ff1886c().Count));
				MailAttachment.WriteAttachment(attachment);
			}
			message.__n624b60c58c9d8bfb6ff1886c().Add(attachment);
		}
	}

	/// <summary>
	/// Writes each attachment row into its own numbered storage and returns how many were written,
	/// which the caller needs for the top-level header.
	/// </summary>
	private int WriteAttachmentsTo(AddressPair messageKey, MsgFileWriter writer) {
		if (messageKey.qzs() == 0ul) {
			return 0;
		}
		TnefWriter attachmentTable = NodeStore().BuildPropertyWriter(messageKey, ErrorCode2.AttachmentTable);
		if (attachmentTable == null) {
			return 0;
		}
		int count = 0;
		foreach (UIntPair row in attachmentTable.EnumerateRecords()) {
			string storageName = writer.AttachmentStorageName(count);
			writer.CreateAttachmentStorage(count);
			PayloadBuilder payload = new PayloadBuilder();
			ContentReader reader = new ContentReader(messageKey, row.First(), NodeStore().PstFile);
			PropertyRecord record = reader.ReadNextRecord();
			while (record != null) {
				record = reader.ReadNextRecord();
				if (record != null && record.bhp() != null) {
					writer.WritePropertyRecord(record, storageName, payload);
				}
			}
			// The attachment number is written as an 8-byte value before the storage's property
			// header is emitted.
			writer.WriteProperty(ConstantTable.yvu, System.BitConverter.GetBytes((long)count), storageName, payload);
			writer.WriteProperties(((System.IO.MemoryStream)payload.GetState()).ToArray(), storageName);
			count++;
		}
		return count;
	}

	private void LoadMessageRecipients(AddressPair messageKey, OutlookMessage2 message) {
		if (messageKey.qzs() == 0ul) {
			return;
		}
		TnefWriter recipientTable = NodeStore().BuildPropertyWriter(messageKey, ErrorCode2.RecipientTable);
		if (recipientTable == null) {
			return;
		}
		TnefWriter.BlockReader reader = recipientTable.CreateBlockReader();
		while (reader.MoveNextRecord()) {
			byte[] row = reader.Buffer;
			OutlookRecipient recipient = new OutlookRecipient();
			// Each recipient takes the message's code page, so the message must have it set before
			// recipients load.
			recipient.CodePageValue = message.CodePage;
			ChildNodeEntry[] columns = recipientTable.Header.Columns();
			for (int i = 0; i < columns.Length; i++) {
				ChildNodeEntry column = columns[i];
				// Two column ids are never copied, and a row without a buffer adds no properties.
				if (column.niq() == 26610 || column.niq() == 26611 || row == null) {
					continue;
				}
				byte[] data;
				try {
					// A column whose bytes cannot be read is skipped, and the remaining columns
					// are still copied.
					data = recipientTable.GetPropertyBytes(column, row);
				}
				catch {
					continue;
				}
				if (data == null) {
					continue;
				}
				string streamName = GetStreamName(column.nio(), column.nip());
				PropertyValue property = new PropertyValue(streamName, column.nio(), 6L, data);
				recipient.SaveEntry(property);
			}
			// The row id is Count*3 + 2399141888 in little-endian bytes, so the second recipient
			// (Count 1) gets 2399141891. ztu stores the zero-based position.
			byte[] rowId = RtfCompression.ToLittleEndianBytes(message.__n8527a891e224136950ff32ca().Count * 3 + 2399141888L);
			recipient.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.zfp, rowId));
			recipient.SaveEntry(PropertyValue.CreateWithDataPair(ConstantTable.ztu, message.__n8527a891e224136950ff32ca().Count, 0L));
			message.__n8527a891e224136950ff32ca().Add(recipient);
		}
	}

	private int WriteRecipientsTo(AddressPair messageKey, MsgFileWriter writer) {
		if (messageKey.qzs() == 0ul) {
			return 0;
		}
		LongSetSerializer serializer = new LongSetSerializer();
		TnefWriter recipientTable = NodeStore().BuildPropertyWriter(messageKey, ErrorCode2.RecipientTable);
		if (recipientTable == null) {
			return 0;
		}
		int count = 0;
		foreach (UIntPair current in recipientTable.EnumerateRecords()) {
			string storageName = writer.RecipientStorageName(count);
			// Each row's bytes are fetched through the row's node id and written into its own
			// numbered recipient storage.
			byte[] row = recipientTable.GetTableBytes(current.First());
			writer.CreateRecipientStorage(count);
			ChildNodeEntry[] columns = recipientTable.Header.Columns();
			for (int i = 0; i < columns.Length; i++) {
				ChildNodeEntry column = columns[i];
				if (column.niq() == 26610 || column.niq() == 26611 || row == null) {
					continue;
				}
				byte[] data = recipientTable.GetPropertyBytes(column, row);
				if (data == null) {
					continue;
				}
				writer.WriteProperty(column.nio(), data, storageName, serializer);
			}
			// Here the row id is count + 3 + 2399141888, so the first recipient gets 2399141891,
			// and ztu is written as count + 1, starting at 1.
			byte[] rowId = RtfCompression.ToLittleEndianBytes(count + 3 + 2399141888L);
			writer.WriteProperty(ConstantTable.zfp, rowId, storageName, serializer);
			writer.WriteProperty(ConstantTable.ztu, System.BitConverter.GetBytes(count + 1L), storageName, serializer);
			writer.WriteProperties(((System.IO.MemoryStream)serializer.GetState()).ToArray(), storageName);
			count++;
		}
		return count;
	}

	/// <summary>
	/// Reflects the shared fields as they are now, so it must be called after every
	/// MapNamedProperties call for the message.
	/// </summary>
	private NamedPropertyStore CreateNamedPropertyStore() {
		return new NamedPropertyStore(namedProperties, propertySets, nameIdEntries, nameIdStrings);
	}

	private void NormalizeBody(LongKeyDictionary properties) {
		byte[] rtf;
		// If the compressed body decompresses, the RTF is stored under zyn and ztw is set to 1.
		if (properties.GetEntry(ConstantTable.ztv) != null && RtfCompression.TryDecompress(properties.GetEntry(ConstantTable.ztv).Data(), out rtf)) {
			properties.__n5feceb66ffc86f38d952786c(ConstantTable.zyn, new PropertyValue(ConstantTable.zyn, PropertyValue.DefaultKind, rtf));
			properties.__n5feceb66ffc86f38d952786c(ConstantTable.ztw, new PropertyValue(ConstantTable.ztw, PropertyValue.DefaultKind, System.BitConverter.GetBytes(1L)));
		}
		// Without either HTML tag the method stops here, leaving any RTF from above.
		if (properties.GetEntry(269680898L) == null && properties.GetEntry(269680670L) == null) {
			return;
		}
		System.Text.Encoding encoding;
		// The code page comes from abiw when present, otherwise ASCII is used to decode the HTML.
		if (properties.GetEntry(ConstantTable.abiw) == null) {
			encoding = System.Text.Encoding.ASCII;
		}
		else {
			long codePage = properties.GetEntry(ConstantTable.abiw).ReadInt64();
			encoding = System.Text.Encoding.GetEncoding((int)codePage);
		}
		string html = string.Empty;
		// 269680898 wins when present, even if its data is null, in which case the HTML stays
		// empty. 269680670 is used only when the first tag is absent.
		if (properties.GetEntry(269680898L) != null) {
			if (properties.GetEntry(269680898L).Data() != null) {
				html = encoding.GetString(properties.GetEntry(269680898L).Data());
			}
		}
		else if (properties.GetEntry(269680670L) != null && properties.GetEntry(269680670L).Data() != null) {
			html = encoding.GetString(properties.GetEntry(269680670L).Data());
		}
		// The converted RTF is encoded with the code page from helper.ScanCurrent and replaces any
		// RTF decompressed above. ztw is set to 0 only if not already set.
		string rtfText = RtfTextConverter.ToRtf(html);
		TextEncodingHelper helper = new TextEncodingHelper();
		helper.Append(rtfText);
		System.Text.Encoding rtfEncoding = System.Text.Encoding.GetEncoding(helper.ScanCurrent());
		helper.Reset();
		byte[] rtfBytes = rtfEncoding.GetBytes(rtfText);
		properties.__n5feceb66ffc86f38d952786c(ConstantTable.zyn, new PropertyValue(ConstantTable.zyn, PropertyValue.DefaultKind, rtfBytes));
		if (!properties.ContainsKey(ConstantTable.ztw)) {
			properties.__n5feceb66ffc86f38d952786c(ConstantTable.ztw, new PropertyValue(ConstantTable.ztw, PropertyValue.DefaultKind, System.BitConverter.GetBytes(0L)));
		}
	}

	/// <summary>
	/// Only the listed types get a stream name. Example: tag 0x0037001F gives
	/// "__substg1.0_0037001F"; any other type gives an empty string.
	/// </summary>
	private string GetStreamName(long tag, int type) {
		switch (type) {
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
		case 4160:
		case 4168:
			return "__substg1.0_" + tag.ToString("X8");
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Same naming rule keyed by SocketOption; MapNamedProperties casts the source type to it.
	/// </summary>
	private string GetStreamName(long tag, SocketOption type) {
		switch (type) {
		case SocketOption.Option13: // Object
		case SocketOption.Option30: // String8
		case SocketOption.Option31: // Unicode
		case SocketOption.Option258: // Binary
		case SocketOption.Option4098: // MultipleInt16
		case SocketOption.Option4099: // MultipleInt32
		case SocketOption.Option4100: // MultipleFloat
		case SocketOption.Option4101: // MultipleDouble
		case SocketOption.Option4102: // MultipleCurrency
		case SocketOption.Option4103: // MultipleAppTime
		case SocketOption.Option4116: // MultipleInt64
		case SocketOption.Option4160: // MultipleSystemTime
		case SocketOption.Option4168: // MultipleGuid
			return "__substg1.0_" + tag.ToString("X8");
		default:
			return string.Empty;
		}
	}

	private void LoadAttachments(uint messageNid, OutlookMessage2 message) {
		if (messageNid == 0) {
			throw new System.ArgumentException("Node Id can not be zero", "messageNid");
		}
		if (message == null) {
			throw new System.ArgumentException("msg");
		}
		// The attachment subnode key comes from ResolveKey on the message node.
		LoadMessageAttachments(NodeStore().ResolveKey(new NodeId(messageNid)), message);
	}

	private int WriteAttachments(uint messageNid, MsgFileWriter writer) {
		if (messageNid == 0) {
			throw new System.ArgumentException("Node Id can not be zero", "messageNid");
		}
		if (writer == null) {
			throw new System.ArgumentException("writer");
		}
		return WriteAttachmentsTo(NodeStore().ResolveKey(new NodeId(messageNid)), writer);
	}

	private void LoadRecipients(uint messageNid, OutlookMessage2 message) {
		if (messageNid == 0) {
			throw new System.ArgumentException("Node Id can not be zero", "messageNid");
		}
		if (message == null) {
			throw new System.ArgumentException("msg");
		}
		// The recipient subnode key comes from the message's index entry.
		IndexEntry entry = NodeStore().PstFile.GetEntry(new NodeId(messageNid));
		LoadMessageRecipients(entry.SubnodeBlock, message);
	}

	private int WriteRecipients(uint messageNid, MsgFileWriter writer) {
		if (messageNid == 0) {
			throw new System.ArgumentException("Node Id can not be zero", "messageNid");
		}
		if (writer == null) {
			throw new System.ArgumentException("writer");
		}
		IndexEntry entry = NodeStore().PstFile.GetEntry(new NodeId(messageNid));
		return WriteRecipientsTo(entry.SubnodeBlock, writer);
	}

	private void AddSubjectProperties(LongKeyDictionary properties, byte[] data) {
		int unicode = 0;
		if (Options() == VisibilityLevel.Unicode) {
			unicode = 1;
		}
		// Type is 30, or 31 under Unicode, giving the suffix "001E" or "001F", and every tag below
		// moves up by one in the Unicode case.
		int type = 30 + unicode;
		string suffix = type.ToString("X4");
		// The data is converted for the store's option first. If the conversion gives null, no
		// subject properties are added.
		byte[] subject = ByteUtil.voj(data, Options());
		if (subject == null) {
			return;
		}
		properties.__n5feceb66ffc86f38d952786c(ConstantTable.zws + unicode, new PropertyValue("__substg1.0_0037" + suffix, ConstantTable.zws + unicode, 6L, subject));
		string text = properties.GetEntry(ConstantTable.zws + unicode).ReadMultiValueText();
		if (string.IsNullOrEmpty(text)) {
			return;
		}
		// A subject without a prefix is stored unchanged as the normalized subject.
		if (!System.Text.RegularExpressions.Regex.IsMatch(text, "^\\w+:\\s")) {
			properties.__n5feceb66ffc86f38d952786c(ConstantTable.zjv + unicode, new PropertyValue("__substg1.0_0E1D" + suffix, ConstantTable.zjv + unicode, 6L, subject));
			return;
		}
		// Example: "RE: Lunch" gives the prefix "RE: " and the normalized subject "Lunch". "Re :
		// Lunch" does not match because \w+ must be followed directly by the colon.
		System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(text, "^\\w+:\\s");
		byte[] prefix = ((unicode == 1) ? System.Text.Encoding.Unicode.GetBytes(match.Value) : System.Text.Encoding.ASCII.GetBytes(match.Value));
		properties.__n5feceb66ffc86f38d952786c(ConstantTable.zww + unicode, new PropertyValue("__substg1.0_003D" + suffix, ConstantTable.zww + unicode, 6L, prefix));
		string rest = text.Substring(match.Value.Length, text.Length - match.Value.Length);
		byte[] normalized = ((unicode == 1) ? System.Text.Encoding.Unicode.GetBytes(rest) : System.Text.Encoding.ASCII.GetBytes(rest));
		properties.__n5feceb66ffc86f38d952786c(ConstantTable.zjv + unicode, new PropertyValue("__substg1.0_0E1D" + suffix, ConstantTable.zjv + unicode, 6L, normalized));
	}

	/// <summary>
	/// Applies the same subject split as AddSubjectProperties, but writes the three properties into
	/// the MSG storage instead of a property bag.
	/// </summary>
	private void WriteSubjectProperties(PropertyRecord record, string storageName, VersionedPropertyStore store, MsgFileWriter writer) {
		int unicode = ((Options() == VisibilityLevel.Unicode) ? 1 : 0);
		byte[] subject = ByteUtil.voj(record.bhp(), Options());
		if (subject == null) {
			return;
		}
		writer.WriteProperty(ConstantTable.zws + unicode, subject, storageName, store);
		string text = ((unicode == 1) ? System.Text.Encoding.Unicode.GetString(subject) : System.Text.Encoding.ASCII.GetString(subject));
		if (string.IsNullOrEmpty(text)) {
			return;
		}
		if (!System.Text.RegularExpressions.Regex.IsMatch(text, "^\\w+:\\s")) {
			writer.WriteProperty(ConstantTable.zjv + unicode, subject, storageName, store);
			return;
		}
		System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(text, "^\\w+:\\s");
		byte[] prefix = ((unicode == 1) ? System.Text.Encoding.Unicode.GetBytes(match.Value) : System.Text.Encoding.ASCII.GetBytes(match.Value));
		writer.WriteProperty(ConstantTable.zww + unicode, prefix, storageName, store);
		string rest = text.Substring(match.Value.Length, text.Length - match.Value.Length);
		byte[] normalized = ((unicode == 1) ? System.Text.Encoding.Unicode.GetBytes(rest) : System.Text.Encoding.ASCII.GetBytes(rest));
		writer.WriteProperty(ConstantTable.zjv + unicode, normalized, storageName, store);
	}

	private void WriteTables() {
		// Creates the table nodes the folders below build on, then the message properties with no
		// input.
		NodeStore().WriteSearchTable(1549u);
		NodeStore().WriteMessageTable(1550u);
		NodeStore().WriteRecipientTable(1551u);
		NodeStore().WriteAttachmentTable(1552u);
		NodeStore().WriteHierarchyTable(1682u);
		NodeStore().WriteContentsTable(1649u);
		NodeStore().WriteMessageProps(null, false);
	}

	private void WriteSpamSearchFolder() {
		LongKeyDictionary properties = CreateSpamSearchProperties(false);
		// Writes the spam search folder record with the parent id given here.
		NodeStore().WriteFolderRecordWithParent(properties, 8739u, 290u);
	}

	private void WriteDeletedItemsFolder() {
		LongKeyDictionary properties = CreateDeletedItemsProperties(false);
		// Each folder writer stores its record and then its hierarchy, contents and associated
		// contents tables under the fixed ids 1549 to 1551.
		NodeStore().WriteFolderRecordKind(properties, ErrorCode2.NormalFolder, 32802u);
		NodeStore().WriteRecordKind(1549u, ErrorCode2.HierarchyTable);
		NodeStore().WriteRecordKind(1550u, ErrorCode2.ContentsTable);
		NodeStore().WriteRecordKind(1551u, ErrorCode2.AssociatedContentsTable);
	}

	private void WriteSearchRootFolder() {
		LongKeyDictionary properties = CreateSearchRootProperties(false);
		NodeStore().WriteFolderRecordKind(properties, ErrorCode2.NormalFolder, 290u);
		NodeStore().WriteRecordKind(1549u, ErrorCode2.HierarchyTable);
		NodeStore().WriteRecordKind(1550u, ErrorCode2.ContentsTable);
		NodeStore().WriteRecordKind(1551u, ErrorCode2.AssociatedContentsTable);
	}

	private void WriteTopFolder() {
		// The top folder's hierarchy gets one child row, the deleted-items properties carrying
		// their ytn id.
		LongKeyDictionary properties = CreateTopFolderProperties(false);
		NodeStore().WriteFolderRecordKind(properties, ErrorCode2.NormalFolder, 290u);
		System.Collections.Generic.IList<LongKeyDictionary> children = new System.Collections.Generic.List<LongKeyDictionary>();
		children.Add(CreateDeletedItemsProperties(true));
		NodeStore().WriteChildrenKind(1549u, ErrorCode2.HierarchyTable, children);
		NodeStore().WriteRecordKind(1550u, ErrorCode2.ContentsTable);
		NodeStore().WriteRecordKind(1551u, ErrorCode2.AssociatedContentsTable);
	}

	private LongKeyDictionary CreateFolderProperties(string name, bool subFolder, string containerClass) {
		LongKeyDictionary properties = new LongKeyDictionary();
		// The name is always stored as Unicode under zbu, whatever the store option. Two counters
		// start at 0, and zwr holds subFolder as 0 or 1.
		byte[] array = System.Text.Encoding.Unicode.GetBytes(name);
		properties.__n5feceb66ffc86f38d952786c(ConstantTable.zbu, new PropertyValue(ConstantTable.zbu, array));
		properties.__n5feceb66ffc86f38d952786c(ConstantTable.yzi, PropertyValue.CreateWithTag(ConstantTable.yzi, 0L));
		properties.__n5feceb66ffc86f38d952786c(ConstantTable.yzp, PropertyValue.CreateWithTag(ConstantTable.yzp, 0L));
		properties.__n5feceb66ffc86f38d952786c(ConstantTable.zwr, PropertyValue.CreateWithTag(ConstantTable.zwr, System.Convert.ToInt64(subFolder)));
		// The container class property is written only for a non-empty class; a null or empty
		// class leaves the folder without one.
		if (!string.IsNullOrEmpty(containerClass)) {
			properties.__n5feceb66ffc86f38d952786c(907214879L, new PropertyValue(907214879L, System.Text.Encoding.Unicode.GetBytes(containerClass)));
		}
		return properties;
	}

	private void WriteRootFolder() {
		// The root folder is its own parent. Its hierarchy gets rows for the top, search root and
		// spam search folders, each carrying a ytn id because isRoot is true.
		LongKeyDictionary properties = CreateFolderProperties(string.Empty, true, null);
		NodeStore().WriteFolderRecordWithParent(properties, 290u, 290u);
		System.Collections.Generic.IList<LongKeyDictionary> children = new System.Collections.Generic.List<LongKeyDictionary>();
		children.Add(CreateTopFolderProperties(true));
		children.Add(CreateSearchRootProperties(true));
		children.Add(CreateSpamSearchProperties(true));
		NodeStore().WriteChildren(1549u, 301u, children);
		NodeStore().WriteRecordWithSize(1550u, 302u);
		NodeStore().WriteRecordWithSize(1551u, 303u);
	}

	private LongKeyDictionary CreateTopFolderProperties(bool isRoot) {
		LongKeyDictionary properties = CreateFolderProperties("Top of Personal Folders", true, null);
		// With isRoot set, the properties carry the node id used for the folder's hierarchy row.
		if (isRoot) {
			properties.__n5feceb66ffc86f38d952786c(ConstantTable.ytn, PropertyValue.CreateWithTag(ConstantTable.ytn, 32802L));
		}
		return properties;
	}

	private LongKeyDictionary CreateDeletedItemsProperties(bool isRoot) {
		LongKeyDictionary properties = CreateFolderProperties("Deleted Items", false, null);
		if (isRoot) {
			properties.__n5feceb66ffc86f38d952786c(ConstantTable.ytn, PropertyValue.CreateWithTag(ConstantTable.ytn, 32866L));
		}
		return properties;
	}

	private LongKeyDictionary CreateSearchRootProperties(bool isRoot) {
		LongKeyDictionary properties = CreateFolderProperties("Search Root", false, null);
		if (isRoot) {
			properties.__n5feceb66ffc86f38d952786c(ConstantTable.ytn, PropertyValue.CreateWithTag(ConstantTable.ytn, 32834L));
		}
		return properties;
	}

	private LongKeyDictionary CreateSpamSearchProperties(bool isRoot) {
		LongKeyDictionary properties = CreateFolderProperties("SPAM Search Folder 2", false, null);
		if (isRoot) {
			properties.__n5feceb66ffc86f38d952786c(ConstantTable.ytn, PropertyValue.CreateWithTag(ConstantTable.ytn, 8739L));
		}
		return properties;
	}

	private void WriteReservedRecords() {
		// Writes two reserved records before the store record.
		NodeStore().WriteRecord(481u);
		NodeStore().WriteRecord(513u);
	}

	private void WriteStoreRecord() {
		LongKeyDictionary properties = new LongKeyDictionary();
		// A new random key is made for each new store, and all three entry ids below are built
		// from it.
		byte[] recordKey = System.Guid.NewGuid().ToByteArray();
		properties.__n5feceb66ffc86f38d952786c(ConstantTable.zse, new PropertyValue(ConstantTable.zse, recordKey));
		byte[] name = System.Text.Encoding.Unicode.GetBytes("Personal folders");
		properties.__n5feceb66ffc86f38d952786c(ConstantTable.zbu, new PropertyValue(ConstantTable.zbu, name));
		// These node ids match the ytn values that CreateTopFolderProperties,
		// CreateDeletedItemsProperties and CreateSearchRootProperties assign.
		byte[] topFolderId = ByteUtil.CreateEntryId(new NodeId(32802u), recordKey);
		properties.__n5feceb66ffc86f38d952786c(ConstantTable.zhc, new PropertyValue(ConstantTable.zhc, topFolderId));
		byte[] deletedItemsId = ByteUtil.CreateEntryId(new NodeId(32866u), recordKey);
		properties.__n5feceb66ffc86f38d952786c(ConstantTable.zhe, new PropertyValue(ConstantTable.zhe, deletedItemsId));
		byte[] searchRootId = ByteUtil.CreateEntryId(new NodeId(32834u), recordKey);
		properties.__n5feceb66ffc86f38d952786c(ConstantTable.zcm, new PropertyValue(ConstantTable.zcm, searchRootId));
		properties.__n5feceb66ffc86f38d952786c(1744764931L, PropertyValue.CreateWithTag(1744764931L, 0L));
		NodeStore().WriteFolderRecord(properties, 33u);
	}

	private void InitializePropertyMap() {
		new PropertyWriter(NodeStore()).BuildPropertyMap();
	}

	/// <summary>
	/// Yields MsgMessage objects from a folder's contents table rows. Each GetEnumerator call
	/// starts a new reader at startIndex.
	/// </summary>
	private sealed class MessageAttachments : System.Collections.Generic.IEnumerable<MsgMessage> {
		private readonly TnefWriter table;

		private readonly byte[] entryIdBytes;

		private readonly int count;

		private readonly int startIndex;

		public MessageAttachments(TnefWriter table, byte[] entryIdBytes, int count, int startIndex) {
			this.table = table;
			this.count = count;
			this.startIndex = startIndex;
			this.entryIdBytes = entryIdBytes;
		}

		System.Collections.Generic.IEnumerator<MsgMessage> System.Collections.Generic.IEnumerable<MsgMessage>.GetEnumerator() {
			return new MessageAttachmentEnumerator(this);
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return new MessageAttachmentEnumerator(this);
		}

		internal sealed class MessageAttachmentEnumerator : System.Collections.Generic.IEnumerator<MsgMessage> {
			private MsgMessage current;

			private int index;

			private readonly TnefWriter.BlockReader reader;

			private readonly MessageAttachments owner;

			public MessageAttachmentEnumerator(MessageAttachments owner) {
				this.owner = owner;
				// With a count of 0 no reader is created; MoveNext tests the count first, so the
				// null reader is never used.
				if (owner.count != 0) {
					reader = owner.table.CreateBlockReader();
					if (owner.startIndex > 0) {
						reader.SeekRecord(owner.startIndex);
					}
				}
			}

			public bool MoveNext() {
				// A negative count has no limit. Example: count 5 with startIndex 10 yields at
				// most five rows, starting where SeekRecord(10) leaves the reader.
				if (owner.count == 0 || (owner.count > 0 && index >= owner.count)) {
					return false;
				}
				if (!reader.MoveNextRecord()) {
					return false;
				}
				byte[] row = reader.Buffer;
				index++;
				// The message is built from the row bytes and the table, not from the message's
				// own node.
				current = new MsgMessage(owner.table, row, owner.entryIdBytes);
				return true;
			}

			MsgMessage System.Collections.Generic.IEnumerator<MsgMessage>.Current {
				get {
					return current;
				}
			}

			object System.Collections.IEnumerator.Current {
				get {
					return current;
				}
			}

			/// <summary>
			/// Reset is not supported; call GetEnumerator again for a new pass.
			/// </summary>
			void System.Collections.IEnumerator.Reset() {
				throw new System.NotSupportedException();
			}

			void System.IDisposable.Dispose() {
			}
		}
	}

	private sealed class SubfolderEnumerable : System.Collections.Generic.IEnumerable<RenvoNex.Outlook.OutlookFolder> {
		private readonly TnefWriter table;

		private readonly PstStore store;

		public SubfolderEnumerable(TnefWriter table, PstStore store) {
			this.table = table;
			this.store = store;
		}

		System.Collections.Generic.IEnumerator<RenvoNex.Outlook.OutlookFolder> System.Collections.Generic.IEnumerable<RenvoNex.Outlook.OutlookFolder>.GetEnumerator() {
			return new SubfolderEnumerator(this);
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return new SubfolderEnumerator(this);
		}

		internal sealed class SubfolderEnumerator : System.Collections.Generic.IEnumerator<RenvoNex.Outlook.OutlookFolder> {
			private RenvoNex.Outlook.OutlookFolder current;

			private readonly TnefWriter.BlockReader reader;

			private readonly SubfolderEnumerable owner;

			public SubfolderEnumerator(SubfolderEnumerable owner) {
				this.owner = owner;
				reader = owner.table.CreateBlockReader();
			}

			public bool MoveNext() {
				while (reader.MoveNextRecord()) {
					byte[] row = reader.Buffer;
					// The first four bytes of a row are read as its node id, and rows whose id is
					// not a NormalFolder are skipped.
					NodeId nodeId = new NodeId(System.BitConverter.ToUInt32(row, 0));
					if (nodeId.NodeType() == ErrorCode2.NormalFolder) {
						current = new RenvoNex.Outlook.OutlookFolder(owner.store, owner.table, nodeId, row);
						return true;
					}
				}
				return false;
			}

			RenvoNex.Outlook.OutlookFolder System.Collections.Generic.IEnumerator<RenvoNex.Outlook.OutlookFolder>.Current {
				get {
					return current;
				}
			}

			object System.Collections.IEnumerator.Current {
				get {
					return current;
				}
			}

			void System.Collections.IEnumerator.Reset() {
				throw new System.NotSupportedException();
			}

			void System.IDisposable.Dispose() {
			}
		}
	}

	/// <summary>
	/// Each step builds a MessageModel from one contents-table row: the message's properties plus
	/// its attachment and recipient property lists.
	/// </summary>
	private sealed class MessageRowEnumerable : System.Collections.Generic.IEnumerable<MessageModel> {
		private readonly RenvoNex.Outlook.OutlookFolder folder;

		private readonly PstStore store;

		public MessageRowEnumerable(PstStore store, RenvoNex.Outlook.OutlookFolder folder) {
			this.folder = folder;
			this.store = store;
		}

		System.Collections.Generic.IEnumerator<MessageModel> System.Collections.Generic.IEnumerable<MessageModel>.GetEnumerator() {
			return new MessageRowEnumerator(this);
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return new MessageRowEnumerator(this);
		}

		internal sealed class MessageRowEnumerator : System.Collections.Generic.IEnumerator<MessageModel> {
			private MessageModel current;

			private readonly MessageRowEnumerable owner;

			private readonly SearchFlags flags;

			private readonly TnefWriter table;

			private readonly System.Collections.Generic.IEnumerator<UIntPair> rows;

			public MessageRowEnumerator(MessageRowEnumerable owner) {
				this.owner = owner;
				NodeId tableId = ((owner.folder.Nid.NodeType() == ErrorCode2.SearchFolder) ? new NodeId(ErrorCode2.SearchContentsTable, owner.folder.Nid.Index) : new NodeId(ErrorCode2.ContentsTable, owner.folder.Nid.Index));
				table = owner.store.NodeStore().CreatePropertyBuilder(tableId);
				if (table == null) {
					throw new System.InvalidOperationException("Could not read messagesImpl in outlookFolder");
				}
				// The twin enumerator (MsgWriter.MessageDataEnumerator) gives these added properties its Default kind:
				// readable + writable (6), as PstWriter.ParseProperties/ReadPropertyItem flag the properties read from the file.
				flags = SearchFlags.Flag2 | SearchFlags.Flag4;
				rows = table.EnumerateRecords().GetEnumerator();
			}

			public bool MoveNext() {
				if (!rows.MoveNext() || rows.Current == null) {
					return false;
				}
				ComponentKeyedCollection properties = owner.store.NodeStore().ReadPropertyList(rows.Current.First(), null);
				int version = ((owner.store.Options() == VisibilityLevel.Unicode) ? 265849 : 134777);
				// Unlike ReadMessage, the version entry is added only when the node has none.
				if (!properties.Contains(ConstantTable.zwn)) {
					properties.Add(new PropertyItem2(ConstantTable.zwn, flags, version));
				}
				System.Collections.ObjectModel.Collection<EntryReference> attachments = new System.Collections.ObjectModel.Collection<EntryReference>();
				AddressPair messageKey = owner.store.NodeStore().ResolveKey(new NodeId(rows.Current.First()));
				if (messageKey.qzs() != 0ul) {
					TnefWriter attachmentTable = owner.store.NodeStore().BuildPropertyWriter(messageKey, ErrorCode2.AttachmentTable);
					if (attachmentTable != null) {
						foreach (UIntPair row in attachmentTable.EnumerateRecords()) {
							// Each attachment is represented by its property list alone; embedded
							// messages are not expanded here.
							ComponentKeyedCollection attachmentProperties = owner.store.NodeStore().ReadPropertyListFor(messageKey, new NodeId(row.First()));
							attachments.Add(new EntryReference(attachmentProperties));
						}
					}
				}
				ItemCollection4 recipients = new ItemCollection4();
				messageKey = owner.store.NodeStore().ResolveKey(new NodeId(rows.Current.First()));
				if (messageKey.qzs() != 0ul) {
					TnefWriter recipientTable = owner.store.NodeStore().BuildPropertyWriter(messageKey, ErrorCode2.RecipientTable);
					if (recipientTable != null) {
						foreach (UIntPair row in recipientTable.EnumerateRecords()) {
							ComponentKeyedCollection recipientProperties = owner.store.NodeStore().ParseProperties(recipientTable, row);
							// Same row-id rule as LoadMessageRecipients: the third recipient
							// (Count 2) gets 2399141894, and ztu holds the zero-based position.
							byte[] rowId = RtfCompression.ToLittleEndianBytes(recipients.Count * 3 + 2399141888L);
							recipientProperties.Add(new PropertyItem2(ConstantTable.zfp, flags, rowId));
							recipientProperties.Add(new PropertyItem2(ConstantTable.ztu, flags, recipients.Count));
							recipients.Add(new StorageItem(recipientProperties));
						}
					}
				}
				current = new MessageModel(properties, recipients, attachments);
				return true;
			}

			MessageModel System.Collections.Generic.IEnumerator<MessageModel>.Current {
				get {
					return current;
				}
			}

			object System.Collections.IEnumerator.Current {
				get {
					return current;
				}
			}

			void System.Collections.IEnumerator.Reset() {
				throw new System.NotSupportedException();
			}

			void System.IDisposable.Dispose() {
			}
		}
	}

	/// <summary>
	/// Each step fully reads one message with ReadItem. That call resets the shared named-property
	/// state, and a failed read disposes the store, so the enumeration ends with an exception.
	/// </summary>
	private sealed class ItemEnumerable : System.Collections.Generic.IEnumerable<RenvoNex.Outlook.OutlookItem> {
		private readonly RenvoNex.Outlook.OutlookFolder folder;

		private readonly PstStore store;

		public ItemEnumerable(PstStore store, RenvoNex.Outlook.OutlookFolder folder) {
			this.folder = folder;
			this.store = store;
		}

		System.Collections.Generic.IEnumerator<RenvoNex.Outlook.OutlookItem> System.Collections.Generic.IEnumerable<RenvoNex.Outlook.OutlookItem>.GetEnumerator() {
			return new ItemEnumerator(this);
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return new ItemEnumerator(this);
		}

		internal sealed class ItemEnumerator : System.Collections.Generic.IEnumerator<RenvoNex.Outlook.OutlookItem> {
			private RenvoNex.Outlook.OutlookItem current;

			private readonly ItemEnumerable owner;

			private readonly System.Collections.Generic.IEnumerator<UIntPair> rows;

			public ItemEnumerator(ItemEnumerable owner) {
				this.owner = owner;
				NodeId tableId = ((owner.folder.Nid.NodeType() == ErrorCode2.SearchFolder) ? new NodeId(ErrorCode2.SearchContentsTable, owner.folder.Nid.Index) : new NodeId(ErrorCode2.ContentsTable, owner.folder.Nid.Index));
				TnefWriter table = owner.store.NodeStore().CreatePropertyBuilder(tableId);
				if (table == null) {
					throw new System.InvalidOperationException("Could not read messagesImpl in outlookFolder");
				}
				rows = table.EnumerateRecords().GetEnumerator();
			}

			public bool MoveNext() {
				if (!rows.MoveNext() || rows.Current == null) {
					return false;
				}
				current = owner.store.ReadItem(rows.Current.First());
				return true;
			}

			RenvoNex.Outlook.OutlookItem System.Collections.Generic.IEnumerator<RenvoNex.Outlook.OutlookItem>.Current {
				get {
					return current;
				}
			}

			object System.Collections.IEnumerator.Current {
				get {
					return current;
				}
			}

			void System.Collections.IEnumerator.Reset() {
				throw new System.NotSupportedException();
			}

			void System.IDisposable.Dispose() {
			}
		}
	}

	/// <summary>
	/// Yields a base64 entry id for each contents-table row. BuildStoreEntry must already have
	/// filled entryIdBytes.
	/// </summary>
	private sealed class EntryIdEnumerable : System.Collections.Generic.IEnumerable<string> {
		private readonly RenvoNex.Outlook.OutlookFolder folder;

		private readonly PstStore store;

		public EntryIdEnumerable(PstStore store, RenvoNex.Outlook.OutlookFolder folder) {
			this.folder = folder;
			this.store = store;
		}

		System.Collections.Generic.IEnumerator<string> System.Collections.Generic.IEnumerable<string>.GetEnumerator() {
			return new EntryIdEnumerator(this);
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return new EntryIdEnumerator(this);
		}

		internal sealed class EntryIdEnumerator : System.Collections.Generic.IEnumerator<string> {
			private string current;

			private readonly EntryIdEnumerable owner;

			private readonly System.Collections.Generic.IEnumerator<UIntPair> rows;

			public EntryIdEnumerator(EntryIdEnumerable owner) {
				this.owner = owner;
				NodeId tableId = ((owner.folder.Nid.NodeType() == ErrorCode2.SearchFolder) ? new NodeId(ErrorCode2.SearchContentsTable, owner.folder.Nid.Index) : new NodeId(ErrorCode2.ContentsTable, owner.folder.Nid.Index));
				TnefWriter table = owner.store.NodeStore().CreatePropertyBuilder(tableId);
				if (table == null) {
					throw new System.InvalidOperationException("Could not read messagesImpl in outlookFolder");
				}
				rows = table.EnumerateRecords().GetEnumerator();
			}

			public bool MoveNext() {
				if (!rows.MoveNext() || rows.Current == null) {
					return false;
				}
				byte[] entryId = ByteUtil.CreateEntryId(new NodeId(rows.Current.First()), owner.store.entryIdBytes);
				current = System.Convert.ToBase64String(entryId);
				return true;
			}

			string System.Collections.Generic.IEnumerator<string>.Current {
				get {
					return current;
				}
			}

			object System.Collections.IEnumerator.Current {
				get {
					return current;
				}
			}

			void System.Collections.IEnumerator.Reset() {
				throw new System.NotSupportedException();
			}

			void System.IDisposable.Dispose() {
			}
		}
	}

	/// <summary>
	/// Names for fixed node ids; several of these numbers appear as literals in the methods above.
	/// </summary>
	internal enum SystemNodeId : int {
		MessageStoreNode = 33,
		NameToIdMapNode = 97,
		RootFolderNode = 161,
		OutboxFolderNode = 1682,
		SentItemsFolderNode = 1649,
		TopFolderNode = 1549,
		SearchFolderNode = 1550,
		SpamSearchFolderNode = 1551,
		DeletedItemsFolderNode = 1552,
		ContentsIndexNode = 193,
		FolderIndexNode = 290,
		ReservedNodeA = 481,
		ReservedNodeB = 513,
		ReservedNodeC = 577,
		ReservedNodeD = 609,
		ReservedNodeE = 641,
		ReservedNodeF = 673,
		ReservedNodeG = 737,
		ReservedNodeH = 769,
		ReservedNodeI = 801,
	}
}
