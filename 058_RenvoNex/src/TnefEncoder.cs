/// <summary>
/// Reads and rewrites a table of fixed-size rows held in an IMessageStore. The layout supplies
/// column descriptors, the row size (`eyo()[3]`) and the offset where a presence bitmap starts
/// (`eyo()[2]`). A BTreeIndex maps row keys to row positions. Rows live either in a heap item
/// (HeapId) or in data blocks reached through a subnode tree in the PageFile (Ltp), and lookups,
/// BlockReader, WriteEntries, RemoveRow and AppendRow branch on that kind. The static builders
/// write a fresh index node, store oversized values as separate items, join rows from BuildRow and
/// record the new row location in the layout. WriteAttribute and CommitBlock add or remove one row,
/// keep the index in step and adjust rowCount, which the constructor seeds by counting index keys.
/// </summary>
internal class TnefEncoder 
{
	private readonly IMessageStore store;

	private readonly BTreeIndex index;

	private readonly TableLayout layout;

	private readonly EntryRecord2 entryRecord;

	/// <summary>
	/// Bytes per row, copied from the fourth layout size entry. Row scans and the heap and block
	/// row offsets all step by this amount.
	/// </summary>
	private readonly ushort rowSize;

	/// <summary>
	/// Set only by the second constructor. When present, its MiniFat reference replaces
	/// entryRecord.Next() as the root that ReadBlockBytes and BlockReader search.
	/// </summary>
	private readonly StreamSet streamSet;

	private readonly PageFile pageFile;

	/// <summary>
	/// Number of rows. The constructor counts it from the index, WriteAttribute adds one and
	/// CommitBlock subtracts one. WriteAttribute also uses its current value as the position stored
	/// for a new row, so the first row gets position 0.
	/// </summary>
	private int rowCount;

	public TnefEncoder(IMessageStore messageStore, PstStore pstStore)
	{
		store = messageStore;
		pageFile = pstStore.InnerStore();
		// The layout item is located through the stream provider's key. RemoveRow, AppendRow and
		// the builders use this same key when they write the layout back.
		PropertyTag layoutKey = ((IStreamProvider)messageStore.ujq().tgr()).vpm();
		layout = this.ReadLayout(layoutKey);
		// The index must exist before the loop below, because EnumerateKeys walks it.
		index = new BTreeIndex(messageStore, layout.eyn());
		// Counts rows by walking every index entry. An index with an empty root yields nothing,
		// which leaves rowCount at zero.
		foreach (UIntPair key in this.EnumerateKeys())
		{
			rowCount++;
		}
		entryRecord = pageFile.FindEntry(messageStore.ujr());
		// The row size is cached here once, so a layout change made later does not alter it for
		// this instance.
		rowSize = layout.eyo()[3];
	}

	public TnefEncoder(IMessageStore messageStore, PstStore pstStore, StreamSet streams) : this(messageStore, pstStore)
	{
		// Runs after the main constructor, so all other fields are already set when the stream set
		// is attached.
		streamSet = streams;
	}

	internal TableLayout Layout()
	{
		return layout;
	}

	internal byte[] Content()
	{
		// Returns the data of the store's block as a StorageBlock cast. A block of any other type
		// throws InvalidCastException.
		return ((StorageBlock)store.ujt()).Data();
	}

	/// <summary>
	/// Decodes one column of a row returned by ReadBlockBytes. When the column's presence bit is
	/// clear, it returns null. Integer32 and Boolean values are widened to eight little-endian
	/// bytes. String8, Unicode and Binary columns hold a 4-byte reference: a HeapId reference is
	/// read through index.Source().ujs, and any other reference names a subnode found under the
	/// source's entry record. Every other type yields null.
	/// </summary>
	public byte[] ReadValue(AttachmentEntry col, byte[] rowData)
	{
		if (col == null)
		{
			throw new System.ArgumentNullException("col");
		}
		if (rowData == null)
		{
			throw new System.ArgumentNullException("rowData");
		}
		if (!this.IsColumnPresent(col, rowData))
		{
			return null;
		}
		PropertyTag2 type = col.njj();
		if (type == PropertyTag2.Integer32)
		{
			// Reads four bytes at the column offset and returns them as a long. For example, row
			// bytes 05 00 00 00 become 05 00 00 00 00 00 00 00.
			return System.BitConverter.GetBytes((long)System.BitConverter.ToUInt32(rowData, (int)col.njh()));
		}
		if (type == PropertyTag2.Boolean)
		{
			return System.BitConverter.GetBytes((long)rowData[(int)col.njh()]);
		}
		if (!(type == PropertyTag2.String8 || type == PropertyTag2.Unicode || type == PropertyTag2.Binary))
		{
			return null;
		}
		// A variable-size value is not stored inline. The four bytes at the column offset are
		// decoded as a reference instead.
		Decoder2 reference = new Decoder2(System.BitConverter.ToUInt32(rowData, (int)col.njh()));
		if (reference.eyu().NodeKind() != ExtendedCodeKind.HeapId)
		{
			NodeId nodeId = reference.eyu();
			EntryRecord2 record = index.Source().uju().InnerStore().FindEntry(index.Source().ujr());
			// A zero Next reference means the record has no subnode tree, so a value held outside
			// the heap cannot be found.
			if (record.Next().RawValue() != 0UL)
			{
				return this.ReadSubnodeData(record.Next(), nodeId);
			}
			return null;
		}
		return index.Source().ujs(reference.eyv());
	}

	/// <summary>
	/// Picks the search by row storage kind: a heap scan for HeapId, otherwise a subnode-tree walk
	/// rooted at streamSet.MiniFat() or entryRecord.Next(). It returns a copy of the row whose
	/// first four bytes equal the key, or null.
	/// </summary>
	public byte[] ReadBlockBytes(uint key)
	{
		if (layout.eym().eyt() == ExtendedCodeKind.HeapId)
		{
			return this.FindRowInHeap(key, layout.eym().eyv());
		}
		return this.FindRow(key, (this.streamSet == null) ? this.entryRecord.Next() : this.streamSet.MiniFat());
	}

	public PropertyItem BuildEntry(long tag, uint key)
	{
		byte[] data = this.ReadBlockBytes(key);
		AttachmentEntry column = null;
		AttachmentEntry[] columns = this.layout.eyl();
		// Only the first column whose `nji()` equals the tag is used. Without a match, the method
		// returns null before decoding.
		for (int i = 0; i < columns.Length; i++)
		{
			AttachmentEntry candidate = columns[i];
			if ((long)((ulong)candidate.nji()) == tag)
			{
				column = candidate;
				break;
			}
		}
		if (column == null)
		{
			return null;
		}
		// If no row carries the key, data is null and ReadValue throws ArgumentNullException for
		// rowData.
		return new PropertyItem(tag, this.ReadValue(column, data));
	}

	public TnefEncoder.BlockReader CreateReader()
	{
		// The reader copies rowCount when it is created, so rows added afterwards are not visible
		// to it.
		return new TnefEncoder.BlockReader(this);
	}

	/// <summary>
	/// Writes a new index and row data for the given tables through the store. Each table's
	/// Constants.yuh value becomes an index key mapped to its list position (0, 1, 2, …). Values
	/// that need splitting are stored as separate items first, then the joined rows are stored and
	/// their key is put into the layout. Dictionary.Add throws if two tables share a key.
	/// </summary>
	internal static BlockEntry BuildIndex(TnefEncoder encoder, System.Collections.Generic.IList<PropertyTable> tables)
	{
		IMessageStore messageStore = encoder.store;
		uint position = 0U;
		System.Collections.Generic.Dictionary<decimal, object> dictionary = new System.Collections.Generic.Dictionary<decimal, object>();
		foreach (PropertyTable table in tables)
		{
			decimal value = (decimal)table.EntryByKey(Constants.yuh).ReadInt32();
			// The position is stored as four little-endian bytes, so the third table gets 02 00 00
			// 00.
			dictionary.Add(value, System.BitConverter.GetBytes(position));
			position += 1U;
		}
		// The new node replaces the index root. Its page goes into the header, and the header is
		// written back under the layout's `eyn()` key.
		BTreeIndex.BTreeNode node = new BTreeIndex.BTreeNode(encoder.index.Header().knt() + encoder.index.Header().kns(), dictionary);
		byte[] data = node.Serialize(encoder.index.Header().knt(), 0);
		PropertyTag nodeKey = messageStore.ujw(data);
		encoder.index.Header().knu(nodeKey);
		messageStore.ujs(encoder.Layout().eyn(), encoder.index.Header().knv(), false);
		byte[] rows = null;
		foreach (PropertyTable table in tables)
		{
			System.Collections.Generic.SortedList<long, TnefEncoder.SortedEntry> entries = new System.Collections.Generic.SortedList<long, TnefEncoder.SortedEntry>(Comparers.nja());
			AttachmentEntry[] columns = encoder.Layout().eyl();
			for (int i = 0; i < columns.Length; i++)
			{
				AttachmentEntry column = columns[i];
				// For each layout column, the first property with a matching id is taken.
				// Properties without a column are dropped. The SortedList orders the entries by
				// Comparers.nja().
				foreach (PropertyItem item in table.__n4b227777d4dd1fc61c6f884f())
				{
					if (item.RawId() == (long)((ulong)column.nji()))
					{
						entries.Add(item.RawId(), new TnefEncoder.SortedEntry(item.RawId(), item.Bytes()));
						break;
					}
				}
			}
			foreach (TnefEncoder.SortedEntry entry in entries.Values)
			{
				// A value that needs splitting is stored as its own item. Its data is then
				// replaced by that item's key bytes, which BuildRow later copies into the row.
				if (entry.NeedsSplit() && !entry.HasValue())
				{
					PropertyTag valueKey = messageStore.ujw(entry.Data());
					entry.SetValue(valueKey);
				}
			}
			// Rows are accumulated in table order through ByteUtil.vpd, starting from null.
			rows = ByteUtil.vpd(rows, encoder.BuildRow(entries));
		}
		PropertyTag rowsKey = messageStore.ujw(rows);
		PropertyTag layoutKey = ((IStreamProvider)messageStore.ujq().tgr()).vpm();
		TableLayout tableLayout = encoder.layout;
		// The layout is given the key of the stored rows and is rewritten under the stream
		// provider's key before the final `ujw(false)` call.
		tableLayout.eyp(rowsKey.RawValue());
		messageStore.ujs(layoutKey, tableLayout.eyq(), false);
		return messageStore.ujw(false);
	}

	/// <summary>
	/// Rebuilds the recipient table through a BlockTreeReader over the store's data. Recipients get
	/// fresh row ids and index positions. Rows are padded so that whole rows fill each 8176-byte
	/// group, and the rows are stored as one record block or a chain, depending on total size. The
	/// result is a StreamSet with id 1682, the flushed root block and the table block address. With
	/// no recipients, only the flush happens and the address is 0.
	/// </summary>
	internal static StreamSet AddRecipients(TnefEncoder encoder, RenvoNex.Outlook.OutlookRecipientCollection recipients)
	{
		BlockTreeReader reader = new BlockTreeReader(((StorageBlock)encoder.store.ujt()).Data(), encoder.pageFile);
		BlockEntry tableBlock = null;
		// Row ids start at 45 and rise by 3, so three recipients get 45, 48 and 51. The ids are
		// also written into each recipient's records under Constants.yuh.
		decimal rowId = 45m;
		if (recipients.Count != 0)
		{
			uint position = 0U;
			System.Collections.Generic.Dictionary<decimal, object> dictionary = new System.Collections.Generic.Dictionary<decimal, object>();
			foreach (MapiRecipient recipient in recipients)
			{
				PropertyItem idItem = PropertyItem.CreateFromLong(Constants.yuh, (long)rowId);
				recipient.GetRecords().__n5feceb66ffc86f38d952786c(idItem.RawId(), idItem);
				dictionary.Add(rowId, System.BitConverter.GetBytes(position));
				rowId += 3m;
				position += 1U;
			}
			BTreeIndex.BTreeNode node = new BTreeIndex.BTreeNode(encoder.index.Header().knt() + encoder.index.Header().kns(), dictionary);
			byte[] data = node.Serialize(encoder.index.Header().knt(), 0);
			PropertyTag nodeKey = reader.AppendValue(data);
			encoder.index.Header().knu(nodeKey);
			reader.TryUpdateValue(encoder.Layout().eyn(), encoder.index.Header().knv());
			byte[] rows = null;
			// With a row size of 100, 81 rows fit and 76 padding bytes follow every 81st row. A
			// zero rowSize would throw DivideByZeroException here.
			int rowsPerBlock = 8176 / encoder.rowSize;
			int padding = 8176 - rowsPerBlock * encoder.rowSize;
			int rowsInBlock = 0;
			foreach (MapiRecipient recipient in recipients)
			{
				System.Collections.Generic.SortedList<long, TnefEncoder.SortedEntry> entries = new System.Collections.Generic.SortedList<long, TnefEncoder.SortedEntry>(Comparers.nja());
				AttachmentEntry[] columns = encoder.Layout().eyl();
				for (int i = 0; i < columns.Length; i++)
				{
					AttachmentEntry column = columns[i];
					foreach (PropertyItem item in recipient.GetRecords().__n4b227777d4dd1fc61c6f884f())
					{
						if (item.RawId() == (long)((ulong)column.nji()))
						{
							entries.Add(item.RawId(), new TnefEncoder.SortedEntry(item.RawId(), item.Bytes()));
							break;
						}
					}
				}
				foreach (TnefEncoder.SortedEntry entry in entries.Values)
				{
					if (entry.NeedsSplit() && !entry.HasValue())
					{
						PropertyTag valueKey = reader.AppendValue(entry.Data());
						entry.SetValue(valueKey);
					}
				}
				rows = ByteUtil.vpd(rows, encoder.BuildRow(entries));
				rowsInBlock++;
				// Padding is added only after a full group of rows. A final partial group is left
				// unpadded.
				if (rowsInBlock == rowsPerBlock)
				{
					rows = ByteUtil.vpd(rows, new byte[padding]);
					rowsInBlock = 0;
				}
			}
			StreamSet rowStreams;
			// Up to 8176 bytes go into one record block. Above 8347696 bytes BlockChainWriter
			// builds the chain, and in between BlockChain does.
			if (rows == null || rows.Length <= 8176)
			{
				rowStreams = encoder.pageFile.CreateRecordBlock(rows, null, ExtendedCodeKind.Ltp);
			}
			else
			{
				BlockEntry chain;
				if (rows.Length > 8347696)
				{
					chain = BlockChainWriter.Build(rows, encoder.pageFile);
				}
				else
				{
					chain = BlockChain.CreateChain(rows, encoder.pageFile);
				}
				rowStreams = encoder.pageFile.CreateRecord(chain, null, ExtendedCodeKind.Ltp);
			}
			System.Collections.Generic.IList<StreamSet> list = new System.Collections.Generic.List<StreamSet>();
			list.Add(rowStreams);
			EntryTable table = new EntryTable(list);
			tableBlock = encoder.pageFile.WriteNode(table);
			// The row StreamSet's start is decoded, and its packed node id is stored in the
			// layout. The layout is then rewritten under the reader's leaf key.
			Decoder2 reference = new Decoder2(rowStreams.Start().Packed());
			PropertyTag leafKey = reader.GetLeafKey();
			TableLayout tableLayout = encoder.layout;
			tableLayout.eyp(reference.eyu().Packed());
			reader.TryUpdateValue(leafKey, tableLayout.eyq());
		}
		// The flush runs even when there are no recipients, so a root block is always returned.
		BlockEntry root = reader.FlushBlock();
		ulong tableAddress = (tableBlock != null) ? (ulong)tableBlock.Block().RawValue() : 0UL;
		return new StreamSet(1682U, root.Block().RawValue(), tableAddress, EncryptionMode.None);
	}

	/// <summary>
	/// Does the same as AddRecipients for attachments, with three differences. Row keys are read
	/// from each attachment's existing Constants.yuh value rather than assigned. No padding is
	/// inserted. All rows go to a single record block whatever their size. The returned StreamSet
	/// uses id 1649.
	/// </summary>
	internal static StreamSet AddAttachments(TnefEncoder encoder, RenvoNex.Outlook.OutlookAttachmentCollection attachments)
	{
		BlockTreeReader reader = new BlockTreeReader(((StorageBlock)encoder.store.ujt()).Data(), encoder.pageFile);
		uint position = 0U;
		System.Collections.Generic.Dictionary<decimal, object> dictionary = new System.Collections.Generic.Dictionary<decimal, object>();
		foreach (MsgAttachment attachment in attachments)
		{
			decimal value = (decimal)attachment.GetRecords().EntryByKey(Constants.yuh).ReadInt32();
			dictionary.Add(value, System.BitConverter.GetBytes(position));
			position += 1U;
		}
		BTreeIndex.BTreeNode node = new BTreeIndex.BTreeNode(encoder.index.Header().knt() + encoder.index.Header().kns(), dictionary);
		byte[] data = node.Serialize(encoder.index.Header().knt(), 0);
		PropertyTag nodeKey = reader.AppendValue(data);
		encoder.index.Header().knu(nodeKey);
		reader.TryUpdateValue(encoder.Layout().eyn(), encoder.index.Header().knv());
		byte[] rows = null;
		foreach (MsgAttachment attachment in attachments)
		{
			System.Collections.Generic.SortedList<long, TnefEncoder.SortedEntry> entries = new System.Collections.Generic.SortedList<long, TnefEncoder.SortedEntry>(Comparers.nja());
			AttachmentEntry[] columns = encoder.Layout().eyl();
			for (int i = 0; i < columns.Length; i++)
			{
				AttachmentEntry column = columns[i];
				foreach (PropertyItem item in attachment.GetRecords().__n4b227777d4dd1fc61c6f884f())
				{
					if (item.RawId() == (long)((ulong)column.nji()))
					{
						entries.Add(item.RawId(), new TnefEncoder.SortedEntry(item.RawId(), item.Bytes()));
						break;
					}
				}
			}
			foreach (TnefEncoder.SortedEntry entry in entries.Values)
			{
				if (entry.NeedsSplit() && !entry.HasValue())
				{
					PropertyTag valueKey = reader.AppendValue(entry.Data());
					entry.SetValue(valueKey);
				}
			}
			rows = ByteUtil.vpd(rows, encoder.BuildRow(entries));
		}
		StreamSet rowStreams = encoder.pageFile.CreateRecordBlock(rows, null, ExtendedCodeKind.Ltp);
		System.Collections.Generic.IList<StreamSet> list = new System.Collections.Generic.List<StreamSet>();
		list.Add(rowStreams);
		EntryTable table = new EntryTable(list);
		BlockEntry tableBlock = encoder.pageFile.WriteNode(table);
		Decoder2 reference = new Decoder2(rowStreams.Start().Packed());
		PropertyTag leafKey = reader.GetLeafKey();
		TableLayout tableLayout = encoder.layout;
		tableLayout.eyp(reference.eyu().Packed());
		reader.TryUpdateValue(leafKey, tableLayout.eyq());
		BlockEntry root = reader.FlushBlock();
		return new StreamSet(1649U, root.Block().RawValue(), tableBlock.Block().RawValue(), EncryptionMode.None);
	}

	internal System.Collections.Generic.IEnumerable<UIntPair> EnumerateKeys()
	{
		// A new enumerable is created on each call, reading the index from its root. Each pair
		// holds the row key (First) and the stored row position (Second).
		return new TnefEncoder.BlockEnumerable(index, pageFile.FileFormat());
	}

	/// <summary>
	/// Removes the row with the given key. It looks up the row's position, removes the row bytes,
	/// deletes the key from the index, rewrites every index node that changed and lowers rowCount.
	/// If the key is absent, rowIndex stays 0, so row 0 is removed.
	/// </summary>
	internal void CommitBlock(uint key)
	{
		int rowIndex = 0;
		foreach (UIntPair pair in this.EnumerateKeys())
		{
			if (pair.First() == key)
			{
				rowIndex = (int)pair.Second();
				break;
			}
		}
		this.RemoveRow(rowIndex);
		System.Collections.Generic.IList<BTreeIndex.BTreeNode> nodes = index.RemoveKeyFromNodes((decimal)key);
		int num = 0;
		while (num < nodes.Count)
		{
			PropertyTag nodePage = nodes[num].NodePage();
			// Each node returned by the removal is serialized with arguments (4, 0) and written
			// back to its own page.
			byte[] data = nodes[num].Serialize(4, 0);
			store.ujs(nodePage, data);
			num++;
		}
		store.ujs(false);
		rowCount--;
	}

	/// <summary>
	/// Overwrites chosen columns of an existing row. Entries that need splitting replace the value
	/// their heap reference points to, and other entries are copied raw at the column offset. The
	/// patched row is then written back at its position, either into the heap item or into a new
	/// copy of the Ltp data block.
	/// </summary>
	internal void WriteEntries(uint key, System.Collections.Generic.IList<TnefEncoder.SortedEntry> entries)
	{
		uint rowIndex = 0U;
		foreach (UIntPair pair in this.EnumerateKeys())
		{
			if (pair.First() == key)
			{
				rowIndex = pair.Second();
				break;
			}
		}
		// The row is read and patched in memory. Nothing is stored until the whole row has been
		// rebuilt.
		byte[] row = this.ReadBlockBytes(key);
		foreach (TnefEncoder.SortedEntry entry in entries)
		{
			AttachmentEntry[] columns = this.Layout().eyl();
			for (int i = 0; i < columns.Length; i++)
			{
				AttachmentEntry column = columns[i];
				if ((long)((ulong)column.nji()) != entry.Key())
				{
					continue;
				}
				if (entry.NeedsSplit())
				{
					Decoder2 reference = new Decoder2(System.BitConverter.ToUInt32(row, (int)column.njh()));
					if (reference.eyt() == ExtendedCodeKind.HeapId)
					{
						// The code tries to overwrite the referenced value in place. When that
						// returns false, the data is stored as a new item, and that item's key
						// bytes are written into the column instead.
						if (!store.ujs(reference.eyv(), entry.Data()))
						{
							byte[] src = System.BitConverter.GetBytes(store.ujw(entry.Data()).RawValue());
							System.Buffer.BlockCopy(src, 0, row, (int)column.njh(), src.Length);
						}
						store.ujs(false);
					}
				}
				else
				{
					// The copy length comes from the entry's data rather than the column width.
					System.Buffer.BlockCopy(entry.Data(), 0, row, (int)column.njh(), entry.Data().Length);
				}
				break;
			}
		}
		if (this.Layout().eym().eyt() == ExtendedCodeKind.HeapId)
		{
			byte[] heap = store.ujs(layout.eym().eyv());
			// Row n starts at n times the row length. For example, row 3 of 40-byte rows begins at
			// byte 120.
			System.Buffer.BlockCopy(row, 0, heap, (int)rowIndex * row.Length, row.Length);
			store.ujs(layout.eym().eyv(), heap);
			store.ujs(false);
			return;
		}
		if (this.Layout().eym().eyt() != ExtendedCodeKind.Ltp)
		{
			return;
		}
		EntryRecord2 record = this.pageFile.FindEntry(this.store.ujr());
		BlockReference subnode = record.Next();
		LocatorRecord locator = this.pageFile.FindRecord(subnode);
		Chunk node = this.pageFile.ReadNode(locator);
		// Only a subnode leaf is handled. Any other node kind returns without writing the row.
		if (node.__n6b86b273ff34fce19d6b804e() != FilterOperator.SubnodeLeaf)
		{
			return;
		}
		EntryTable table = (EntryTable)node;
		StreamSet streams = FindStreamSet(table, this.Layout().eym().eyu());
		BlockReference dataReference = streams.Fat();
		LocatorRecord dataLocator = this.pageFile.FindRecord(dataReference);
		Chunk dataNode = this.pageFile.ReadNode(dataLocator);
		byte[] data = ((StorageBlock)dataNode).Data();
		System.Buffer.BlockCopy(row, 0, data, (int)rowIndex * row.Length, row.Length);
		// The data block is appended as a new block rather than changed in place. The StreamSet,
		// the subnode table and the node locators are then updated to point at it.
		BlockEntry written = this.pageFile.AppendBlock(data, true);
		StreamSet updated = new StreamSet(streams.Start().Packed(), written.Block().RawValue(), streams.MiniFat().RawValue(), this.pageFile.FileFormat());
		table.ReplaceItem(updated);
		this.pageFile.WriteBlock(table.Serialize(this.pageFile.FileFormat()), locator.Locator(), false);
		LocatorRecord newLocator = new LocatorRecord(written, (ushort)data.Length, (ushort)2);
		// The old data locator is replaced by one for the new block, with the block length and a
		// count of 2.
		this.pageFile.RebalanceNodes(dataLocator, newLocator, true);
	}

	/// <summary>
	/// Appends one row built from the given properties. Only non-empty values with a matching
	/// column are kept. The row key maps to the current rowCount in the index. Changed index nodes
	/// are stored, oversized values are stored, and the row is built and appended before rowCount
	/// is raised.
	/// </summary>
	internal void WriteAttribute(PropertyTable properties)
	{
		System.Collections.Generic.SortedList<long, TnefEncoder.SortedEntry> entries = new System.Collections.Generic.SortedList<long, TnefEncoder.SortedEntry>(Comparers.nja());
		AttachmentEntry[] columns = this.Layout().eyl();
		for (int i = 0; i < columns.Length; i++)
		{
			AttachmentEntry column = columns[i];
			foreach (PropertyItem item in properties.__n4b227777d4dd1fc61c6f884f())
			{
				if (item.RawId() == (long)((ulong)column.nji()) && item.Bytes() != null && item.Bytes().Length != 0)
				{
					entries.Add(item.RawId(), new TnefEncoder.SortedEntry(item.RawId(), item.Bytes()));
					break;
				}
			}
		}
		decimal rowKey = (decimal)properties.EntryByKey(Constants.yuh).ReadInt32();
		byte[] position = System.BitConverter.GetBytes((uint)this.rowCount);
		// The returned dictionary holds one node when the insert fitted. It holds two when a split
		// produced a leaf (index 0) and a new parent (index 1).
		System.Collections.Generic.Dictionary<byte, BTreeIndex.BTreeNode> nodes = this.index.InsertEntry(rowKey, position);
		if (nodes.Count == 1)
		{
			PropertyTag nodePage = nodes[0].NodePage();
			byte[] nodeData = nodes[0].Serialize(4, 0);
			// Page 0 marks a node that has never been stored. It is stored fresh, and the header's
			// root is pointed at it.
			if (nodePage.RawValue() == 0U)
			{
				PropertyTag newPage = this.store.ujw(nodeData);
				this.index.Header().knu(newPage);
				this.store.ujs(this.Layout().eyn(), this.index.Header().knv(), true);
			}
			else if (!this.store.ujs(nodePage, nodeData))
			{
				this.store.ujs(nodePage, entries);
				PropertyTag movedPage = this.store.ujs(nodeData, true);
				this.index.Header().knu(movedPage);
				this.store.ujs(this.Layout().eyn(), this.index.Header().knv(), true);
			}
		}
		else
		{
			byte[] nodeData = nodes[0].Serialize(4, 0);
			if (nodes[0].NodePage().RawValue() == 0U)
			{
				PropertyTag leafPage = this.store.ujw(nodeData);
				nodes[0].NodePage(leafPage);
				// After a split, the parent's entry for the new key is pointed at the leaf page
				// just stored. The parent is serialized at level 1 and becomes the new root.
				nodes[1].Entries()[rowKey] = leafPage;
				nodeData = nodes[1].Serialize(4, 1);
				PropertyTag rootPage = this.store.ujw(nodeData);
				nodes[1].NodePage(rootPage);
				this.index.Header().knu(rootPage);
				this.store.ujs(this.Layout().eyn(), this.index.Header().knv(), true);
			}
			else if (!this.store.ujs(nodes[0].NodePage(), nodeData))
			{
				this.store.ujs(nodes[0].NodePage(), entries);
				PropertyTag movedPage = this.store.ujw(nodeData);
				// Finds the parent entry that still points to the leaf's old page, so it can be
				// moved to the leaf's new page. A result of 0 means no entry matched, and the
				// parent is then left unchanged.
				decimal entryKey = 0m;
				foreach (System.Collections.Generic.KeyValuePair<decimal, object> pair in nodes[1].Entries())
				{
					if (((PropertyTag)pair.Value).RawValue() == nodes[0].NodePage().RawValue())
					{
						entryKey = pair.Key;
						break;
					}
				}
				if (entryKey != 0m)
				{
					nodes[1].Entries()[entryKey] = movedPage;
					nodes[0].NodePage(movedPage);
					nodeData = nodes[1].Serialize(4, 1);
					this.store.ujs(nodes[1].NodePage(), nodeData);
				}
			}
		}
		// Oversized values are stored before BuildRow, so the row holds their keys rather than
		// their bytes.
		foreach (TnefEncoder.SortedEntry entry in entries.Values)
		{
			if (entry.NeedsSplit() && !entry.HasValue())
			{
				PropertyTag valueKey = this.store.ujw(entry.Data());
				entry.SetValue(valueKey);
			}
		}
		this.store.ujs(false);
		byte[] row = this.BuildRow(entries);
		this.AppendRow(row);
		this.rowCount++;
	}

	/// <summary>
	/// Returns the StreamSet whose start has the same packed value as the node id, or null when
	/// none matches.
	/// </summary>
	private static StreamSet FindStreamSet(EntryTable table, NodeId nodeId)
	{
		foreach (StreamSet item in table.Items())
		{
			if (item.Start().Packed() == nodeId.Packed())
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Spreads each byte into eight 0/1 bytes, most significant bit first. For example, 0xA0
	/// becomes 1,0,1,0,0,0,0,0. The output is eight times as long as the input.
	/// </summary>
	private static byte[] ExpandBits(byte[] data)
	{
		byte b = 0;
		int num = 128;
		byte[] array = new byte[data.Length * 8];
		int i = 0;
		while (i < data.Length)
		{
			b = 0;
			num = 128;
			while (num > 0)
			{
				if ((data[i] & num) == 0)
				{
					array[i * 8 + (int)b] = 0;
				}
				else
				{
					array[i * 8 + (int)b] = 1;
				}
				num /= 2;
				b += 1;
			}
			i++;
		}
		return array;
	}

	/// <summary>
	/// The inverse of ExpandBits. Only a value of exactly 1 sets a bit, and a partial last byte is
	/// padded with zero bits. For example, [1,0,1] packs to 0xA0, and 10 flags need 2 bytes.
	/// </summary>
	private static byte[] PackBits(byte[] bits)
	{
		int num = bits.Length / 8;
		if (bits.Length % 8 != 0)
		{
			num++;
		}
		byte[] array = new byte[num];
		int num2 = 0;
		int b = 0;
		for (int i = 0; i < bits.Length; i++)
		{
			if (bits[i] == 1)
			{
				array[num2] |= (byte)(1 << (7 - b));
			}
			b++;
			if (b == 8)
			{
				b = 0;
				num2++;
			}
		}
		return array;
	}

	/// <summary>
	/// Lays out one row. Column values sit at their `njh()` offsets, and the bytes from `eyo()[2]`
	/// to the end of the row hold the presence bitmap. With a 24-byte row and a bitmap start of 22,
	/// there are 2 bitmap bytes (16 flags), and a present column with `njf()` 3 sets 0x10 in byte
	/// 22. Missing values stay zero.
	/// </summary>
	private byte[] BuildRow(System.Collections.Generic.SortedList<long, TnefEncoder.SortedEntry> entries)
	{
		int num = (int)this.Layout().eyo()[3];
		int num2 = (int)this.Layout().eyo()[2];
		int num3 = num - num2;
		byte[] array = new byte[num3];
		byte[] array2 = new byte[array.Length * 8];
		byte[] array3 = new byte[(int)this.Layout().eyo()[3]];
		// Columns are processed in ascending offset order. SortedList.Add throws if two columns
		// share an offset.
		System.Collections.Generic.SortedList<ushort, AttachmentEntry> sortedList = new System.Collections.Generic.SortedList<ushort, AttachmentEntry>(TnefEncoder.UShortComparer.Instance());
		AttachmentEntry[] array4 = this.Layout().eyl();
		for (int i = 0; i < array4.Length; i++)
		{
			AttachmentEntry column = array4[i];
			sortedList.Add(column.njh(), column);
		}
		foreach (AttachmentEntry column in sortedList.Values)
		{
			byte[] value = null;
			foreach (TnefEncoder.SortedEntry entry in entries.Values)
			{
				if (entry.Key() == (long)((ulong)column.nji()))
				{
					value = entry.Data();
					break;
				}
			}
			if (value != null)
			{
				array2[(int)column.njf()] = 1;
				// Exactly `njg()` bytes are copied, so a value shorter than the column width makes
				// BlockCopy throw ArgumentException.
				System.Buffer.BlockCopy(value, 0, array3, (int)column.njh(), (int)column.njg());
			}
		}
		System.Buffer.BlockCopy(PackBits(array2), 0, array3, num2, num3);
		return array3;
	}

	/// <summary>
	/// Removes one row from the heap item by rebuilding the bytes without it. When the only row is
	/// removed, the layout's row node is reset to zero and the layout is saved instead. For
	/// example, with 4 rows of 10 bytes and row 2 removed, bytes 0–19 are kept and bytes 30–39 move
	/// to offset 20, giving 30 bytes.
	/// </summary>
	private void RemoveRowFromHeap(int row)
	{
		byte[] heap = this.store.ujs(this.layout.eym().eyv());
		if (this.rowCount == 1 && row == 0)
		{
			this.Layout().eym().eyu(new NodeId(0U));
			PropertyTag key = ((IStreamProvider)this.store.ujq().tgr()).vpm();
			this.store.ujs(key, this.Layout().eyq(), true);
			return;
		}
		int num = (this.rowCount - 1) * (int)this.rowSize;
		byte[] array = new byte[num];
		int num2 = row + 1;
		int offset;
		if (row == 0)
		{
			offset = (int)this.rowSize;
		}
		else
		{
			offset = 0;
		}
		System.Buffer.BlockCopy(heap, offset, array, 0, row * (int)this.rowSize);
		System.Buffer.BlockCopy(heap, num2 * (int)this.rowSize, array, row * (int)this.rowSize, (this.rowCount - num2) * (int)this.rowSize);
		this.store.ujs(this.layout.eym().eyv(), array, true);
	}

	/// <summary>
	/// Removes a row from whichever storage the layout names. An Ltp data node returns a shrunk
	/// block, or null when nothing remains. On null, the layout's row node and the entry record's
	/// Next are cleared and both are saved. Otherwise, the StreamSet is pointed at the new block.
	/// </summary>
	private void RemoveRow(int row)
	{
		if (this.Layout().eym().eyt() == ExtendedCodeKind.HeapId)
		{
			this.RemoveRowFromHeap(row);
			return;
		}
		if (this.Layout().eym().eyt() != ExtendedCodeKind.Ltp)
		{
			return;
		}
		EntryRecord2 record = this.pageFile.FindEntry(this.store.ujr());
		BlockReference subnode = record.Next();
		LocatorRecord locator = this.pageFile.FindRecord(subnode);
		Chunk node = this.pageFile.ReadNode(locator);
		if (node.__n6b86b273ff34fce19d6b804e() != FilterOperator.SubnodeLeaf)
		{
			return;
		}
		EntryTable table = (EntryTable)node;
		StreamSet streams = FindStreamSet(table, this.Layout().eym().eyu());
		BlockReference dataReference = streams.Fat();
		LocatorRecord dataLocator = this.pageFile.FindRecord(dataReference);
		Chunk dataNode = this.pageFile.ReadNode(dataLocator);
		// The data node builds the shrunk block itself from the row index and row size.
		BlockEntry shrunk = dataNode.__n5feceb66ffc86f38d952786c(row, this.rowSize, this.pageFile);
		if (shrunk == null)
		{
			this.Layout().eym().eyu(new NodeId(0U));
			PropertyTag key = ((IStreamProvider)this.store.ujq().tgr()).vpm();
			this.store.ujs(key, this.Layout().eyq(), true);
			this.entryRecord.Prev(this.store.ujt().__nd4735e3a265e16eee03f5971().mcq());
			this.entryRecord.Next(new BlockReference());
			this.pageFile.SaveEntry(this.entryRecord);
			return;
		}
		StreamSet updated = new StreamSet(streams.Start().Packed(), shrunk.Block().RawValue(), streams.MiniFat().RawValue(), this.pageFile.FileFormat());
		table.ReplaceItem(updated);
		this.pageFile.WriteBlock(table.Serialize(this.pageFile.FileFormat()), locator.Locator(), false);
	}

	/// <summary>
	/// Adds a row at the end of the table. For HeapId storage, any existing heap bytes come first.
	/// All rows are then written as a new record block in a new one-item subnode table, which the
	/// entry record's Next and the layout's row node point to. For Ltp storage, the data node
	/// appends the row and the StreamSet is updated.
	/// </summary>
	private void AppendRow(byte[] row)
	{
		if (this.Layout().eym().eyt() == ExtendedCodeKind.HeapId)
		{
			// A zero heap key means there is no heap yet, so the new row alone becomes the data.
			if (layout.eym().eyv().RawValue() != 0U)
			{
				byte[] heap = this.store.ujs(this.layout.eym().eyv());
				row = ByteUtil.vpd(heap, row);
			}
			StreamSet streams = this.pageFile.CreateRecordBlock(row, null, ExtendedCodeKind.Ltp);
			this.Layout().eym().eyu(streams.Start());
			System.Collections.Generic.IList<StreamSet> list = new System.Collections.Generic.List<StreamSet>();
			list.Add(streams);
			EntryTable newTable = new EntryTable(list);
			BlockEntry tableBlock = this.pageFile.WriteNode(newTable);
			EntryRecord2 newRecord = this.pageFile.FindEntry(this.store.ujr());
			newRecord.Next(tableBlock.Block());
			this.pageFile.SaveEntry(newRecord);
			PropertyTag key = ((IStreamProvider)this.store.ujq().tgr()).vpm();
			this.store.ujs(key, this.Layout().eyq(), true);
			this.store.ujs(false);
			return;
		}
		if (this.Layout().eym().eyt() != ExtendedCodeKind.Ltp)
		{
			return;
		}
		EntryRecord2 record = this.pageFile.FindEntry(this.store.ujr());
		BlockReference subnode = record.Next();
		LocatorRecord locator = this.pageFile.FindRecord(subnode);
		Chunk node = this.pageFile.ReadNode(locator);
		if (node.__n6b86b273ff34fce19d6b804e() != FilterOperator.SubnodeLeaf)
		{
			return;
		}
		EntryTable table = (EntryTable)node;
		StreamSet current = FindStreamSet(table, this.Layout().eym().eyu());
		BlockReference dataReference = current.Fat();
		LocatorRecord dataLocator = this.pageFile.FindRecord(dataReference);
		Chunk dataNode = this.pageFile.ReadNode(dataLocator);
		// The data node returns the block that results from adding the row. The subnode table is
		// then rewritten at its existing locator.
		BlockEntry appended = dataNode.__n6b86b273ff34fce19d6b804e((NodeId)null, row, this.pageFile);
		StreamSet updated = new StreamSet(current.Start().Packed(), appended.Block().RawValue(), current.MiniFat().RawValue(), this.pageFile.FileFormat());
		table.ReplaceItem(updated);
		this.pageFile.WriteBlock(table.Serialize(this.pageFile.FileFormat()), locator.Locator(), false);
	}

	/// <summary>
	/// Reads the presence bit that BuildRow set. It copies the bitmap bytes from `eyo()[2]` to the
	/// end of the row, expands them and checks the flag at index `njf()`.
	/// </summary>
	private bool IsColumnPresent(AttachmentEntry column, byte[] rowData)
	{
		int bitmapStart = this.Layout().eyo()[2];
		int bitmapSize = this.rowSize - bitmapStart;
		byte[] bitmap = new byte[bitmapSize];
		System.Buffer.BlockCopy(rowData, bitmapStart, bitmap, 0, bitmapSize);
		byte[] bits = ExpandBits(bitmap);
		return bits[(int)column.njf()] == 1;
	}

	/// <summary>
	/// Depth-first search for the subnode whose start matches the node id. At a leaf, the matching
	/// StreamSet's data block is returned, or its chain is joined by ReadChunkData. At an
	/// intermediate node, the children are searched in order and the first non-null result wins.
	/// Other node kinds yield null.
	/// </summary>
	private byte[] ReadSubnodeData(BlockReference reference, NodeId nodeId)
	{
		LocatorRecord locator = this.pageFile.FindRecord(reference);
		Chunk node = this.pageFile.ReadNode(locator);
		if (node.__n6b86b273ff34fce19d6b804e() == FilterOperator.SubnodeLeaf)
		{
			EntryTable table = (EntryTable)node;
			foreach (StreamSet streams in table.Items())
			{
				if (streams.Start().Packed() != nodeId.Packed())
				{
					continue;
				}
				LocatorRecord dataLocator = this.pageFile.FindRecord(streams.Fat());
				Chunk dataNode = this.pageFile.ReadNode(dataLocator);
				FilterOperator kind = dataNode.__n6b86b273ff34fce19d6b804e();
				if (kind == FilterOperator.DataBlock)
				{
					return ((StorageBlock)dataNode).Data();
				}
				if (kind == FilterOperator.ExtendedBlock || kind == FilterOperator.DoubleExtendedBlock)
				{
					return this.ReadChunkData(dataNode);
				}
			}
			return null;
		}
		if (node.__n6b86b273ff34fce19d6b804e() != FilterOperator.SubnodeIntermediate)
		{
			return null;
		}
		foreach (SectionPair pair in ((Collection2)node).xup())
		{
			byte[] data = this.ReadSubnodeData(pair.Sequence(), nodeId);
			if (data != null)
			{
				return data;
			}
		}
		return null;
	}

	/// <summary>
	/// Joins the data of a block chain in order. For ExtendedBlock, it joins the data blocks listed
	/// in the chain. For DoubleExtendedBlock, it reads each entry through a recursive call and
	/// joins the results. Any other kind, or an empty list, returns null.
	/// </summary>
	private byte[] ReadChunkData(Chunk chunk)
	{
		byte[] part = null;
		byte[] result = null;
		FilterOperator kind = chunk.__n6b86b273ff34fce19d6b804e();
		if (kind == FilterOperator.ExtendedBlock)
		{
			BlockChain chain = (BlockChain)chunk;
			foreach (BlockReference reference in chain.Blocks())
			{
				LocatorRecord locator = this.pageFile.FindRecord(reference);
				Chunk block = this.pageFile.ReadNode(locator);
				if (block.__n6b86b273ff34fce19d6b804e() == FilterOperator.DataBlock)
				{
					part = ((StorageBlock)block).Data();
				}
				if (result != null)
				{
					result = ByteUtil.vpd(result, part);
				}
				else
				{
					result = part;
				}
			}
			return result;
		}
		if (kind == FilterOperator.DoubleExtendedBlock)
		{
			BlockChainWriter writer = (BlockChainWriter)chunk;
			foreach (BlockReference reference in writer.Entries())
			{
				LocatorRecord locator = this.pageFile.FindRecord(reference);
				Chunk block = this.pageFile.ReadNode(locator);
				part = this.ReadChunkData(block);
				if (result != null)
				{
					result = ByteUtil.vpd(result, part);
				}
				else
				{
					result = part;
				}
			}
			return result;
		}
		return null;
	}

	private TableLayout ReadLayout(PropertyTag key)
	{
		// The layout bytes are: byte 1, a uint at 10 and a uint at 14 for the constructor, four
		// ushorts at 2, 4, 6 and 8 for the `eyo()` sizes, and 8-byte column descriptors from
		// offset 22. Column 2, for example, is read at 38.
		byte[] data = this.store.ujs(key);
		TableLayout result = new TableLayout(data[1], System.BitConverter.ToUInt32(data, 10), System.BitConverter.ToUInt32(data, 14));
		result.eyo()[0] = System.BitConverter.ToUInt16(data, 2);
		result.eyo()[1] = System.BitConverter.ToUInt16(data, 4);
		result.eyo()[2] = System.BitConverter.ToUInt16(data, 6);
		result.eyo()[3] = System.BitConverter.ToUInt16(data, 8);
		for (int i = 0; i < result.eyp(); i++)
		{
			result.eyl()[i] = new AttachmentEntry(System.BitConverter.ToUInt64(data, 22 + i * 8));
		}
		return result;
	}

	/// <summary>
	/// Scans a data block row by row, comparing each row's first four bytes with the key. It
	/// returns a copy of the matching row. A tail shorter than one row ends the scan with null: for
	/// example, with 250 bytes and 100-byte rows, offsets 0 and 100 are checked, then 50 bytes
	/// remain.
	/// </summary>
	private byte[] FindRowInBlock(StorageBlock block, uint key)
	{
		if (block == null)
		{
			return null;
		}
		byte[] row = new byte[(int)this.rowSize];
		byte[] data = block.Data();
		uint offset = 0U;
		if (this.rowSize > data.Length)
		{
			return null;
		}
		while ((long)offset < data.Length)
		{
			if (data.Length - (long)offset < (long)this.rowSize)
			{
				return null;
			}
			if (this.ReadUInt32(data, (int)offset) == key)
			{
				System.Buffer.BlockCopy(data, (int)offset, row, 0, (int)this.rowSize);
				return row;
			}
			offset += this.rowSize;
		}
		return null;
	}

	/// <summary>
	/// Searches only the DataBlock children of a chain, in order. Other child kinds are skipped.
	/// </summary>
	private byte[] FindRowInChain(BlockChain chain, uint key)
	{
		if (chain == null)
		{
			return null;
		}
		foreach (BlockReference reference in chain.Blocks())
		{
			Chunk block = this.pageFile.ReadNode(this.pageFile.FindRecord(reference));
			if (block.__n6b86b273ff34fce19d6b804e() == FilterOperator.DataBlock)
			{
				byte[] row = this.FindRowInBlock(block as StorageBlock, key);
				if (row != null)
				{
					return row;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Searches only the ExtendedBlock children, each through FindRowInChain.
	/// </summary>
	private byte[] FindRowInWriter(BlockChainWriter writer, uint key)
	{
		if (writer == null)
		{
			return null;
		}
		foreach (BlockReference reference in writer.Entries())
		{
			Chunk block = this.pageFile.ReadNode(this.pageFile.FindRecord(reference));
			if (block.__n6b86b273ff34fce19d6b804e() == FilterOperator.ExtendedBlock)
			{
				byte[] row = this.FindRowInChain(block as BlockChain, key);
				if (row != null)
				{
					return row;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Walks a subnode tree looking for the row key. At a leaf, it searches the data behind every
	/// StreamSet, whichever block kind it is. At an intermediate node, it recurses into each child.
	/// Other node kinds give null.
	/// </summary>
	private byte[] FindRow(uint key, BlockReference reference)
	{
		Chunk node = this.pageFile.ReadNode(this.pageFile.FindRecord(reference));
		FilterOperator kind = node.__n6b86b273ff34fce19d6b804e();
		if (kind == FilterOperator.SubnodeLeaf)
		{
			EntryTable table = (EntryTable)node;
			foreach (StreamSet streams in table.Items())
			{
				Chunk dataNode = this.pageFile.ReadNode(this.pageFile.FindRecord(streams.Fat()));
				FilterOperator dataKind = dataNode.__n6b86b273ff34fce19d6b804e();
				byte[] row = null;
				if (dataKind == FilterOperator.DataBlock)
				{
					row = this.FindRowInBlock(dataNode as StorageBlock, key);
				}
				else if (dataKind == FilterOperator.ExtendedBlock)
				{
					row = this.FindRowInChain(dataNode as BlockChain, key);
				}
				else if (dataKind == FilterOperator.DoubleExtendedBlock)
				{
					row = this.FindRowInWriter(dataNode as BlockChainWriter, key);
				}
				if (row != null)
				{
					return row;
				}
			}
			return null;
		}
		if (kind == FilterOperator.SubnodeIntermediate)
		{
			foreach (SectionPair pair in ((Collection2)node).xup())
			{
				byte[] row = this.FindRow(key, pair.Sequence());
				if (row != null)
				{
					return row;
				}
			}
			return null;
		}
		return null;
	}

	/// <summary>
	/// Scans the heap slice from its `uka()` position up to `uka()` plus `ukb()`, stepping by the
	/// row size. For example, a start of 16, a length of 60 and 20-byte rows check offsets 16, 36
	/// and 56.
	/// </summary>
	private byte[] FindRowInHeap(uint key, PropertyTag heapKey)
	{
		IMessageStore.StreamSlice slice = this.store.ujw(heapKey);
		ushort num = this.layout.eyo()[3];
		uint num2 = slice.uka();
		byte[] array = new byte[(int)num];
		while (num2 < slice.uka() + slice.ukb())
		{
			if (this.ReadUInt32(slice.ukc().tgp(), (int)num2) == key)
			{
				byte[] src = slice.ukc().tgp();
				System.Buffer.BlockCopy(src, (int)num2, array, 0, (int)num);
				return array;
			}
			num2 += (uint)num;
		}
		return null;
	}

	private uint ReadUInt32(byte[] data, int offset)
	{
		return System.BitConverter.ToUInt32(data, offset);
	}

	/// <summary>
	/// Reads rows one at a time into a shared buffer. Heap rows come from one slice starting at its
	/// offset. Ltp rows come from the data blocks of the subnode tree, flattened in order and
	/// loaded one at a time. When the table is empty, the constructor returns early and
	/// ReadNextRecord reports false straight away.
	/// </summary>
	internal class BlockReader
	{
		public BlockReader(TnefEncoder encoder)
		{
			this.rowCount = encoder.rowCount;
			if (this.rowCount == 0)
			{
				return;
			}
			this.pageFile = encoder.pageFile;
			this.rowSize = encoder.Layout().eyo()[3];
			this.blockIndex = 0;
			this.rowsRead = 0;
			this.rowIndex = 0;
			this.buffer = new byte[(int)this.rowSize];
			if (encoder.Layout().eym().eyt() == ExtendedCodeKind.HeapId)
			{
				PropertyTag heapKey = encoder.Layout().eym().eyv();
				IMessageStore.StreamSlice slice = encoder.store.ujw(heapKey);
				this.blockData = slice.ukc().tgp();
				// A heap table has only this one buffer. The block list stays empty, so
				// LoadNextBlock never replaces it.
				this.blockIndex++;
				this.startOffset = slice.uka();
				return;
			}
			BlockReference root = (encoder.streamSet != null) ? encoder.streamSet.MiniFat() : encoder.entryRecord.Next();
			this.CollectBlocks(root, this.blocks);
			this.LoadNextBlock();
			this.startOffset = 0U;
		}

		public byte[] Buffer()
		{
			return this.buffer;
		}

		/// <summary>
		/// Turns an absolute row number into a row within a block, loading blocks forward from the
		/// one currently loaded. All blocks are assumed to match the current block's length. For
		/// example, 8176-byte blocks with 100-byte rows hold 81 rows each, so Seek(100) loads one
		/// more block and lands on row 19.
		/// </summary>
		public void Seek(int position)
		{
			int rowsPerBlock = this.blockData.Length / (int)this.rowSize;
			this.rowIndex = position;
			while (this.rowIndex + 1 > rowsPerBlock)
			{
				this.rowIndex -= rowsPerBlock;
				this.LoadNextBlock();
			}
			this.rowsRead = position;
		}

		/// <summary>
		/// Copies the next row into Buffer(), which the following call overwrites. It returns false
		/// after rowCount rows or when no block is left. A block tail shorter than a row is
		/// skipped, so the 76 bytes left after 81 rows of 100 bytes in an 8176-byte block move
		/// reading to the next block.
		/// </summary>
		public bool ReadNextRecord()
		{
			if (this.rowsRead == this.rowCount)
			{
				return false;
			}
			int offset = (int)((long)this.startOffset + this.rowSize * this.rowIndex);
			if (this.blockData.Length - offset < this.rowSize)
			{
				if (!this.LoadNextBlock())
				{
					return false;
				}
				this.rowIndex = 0;
				offset = (int)((long)this.startOffset + this.rowSize * this.rowIndex);
			}
			System.Buffer.BlockCopy(this.blockData, offset, this.buffer, 0, (int)this.rowSize);
			this.rowIndex++;
			this.rowsRead++;
			return true;
		}

		/// <summary>
		/// Flattens the tree under the reference into a list of data-block references, kept in tree
		/// order. Leaf StreamSets are followed through their Fat references, intermediate and
		/// double-extended children are followed recursively, and extended chains add their blocks
		/// directly.
		/// </summary>
		private void CollectBlocks(BlockReference reference, System.Collections.Generic.IList<BlockReference> target)
		{
			Chunk node = this.pageFile.ReadNode(this.pageFile.FindRecord(reference));
			FilterOperator kind = node.__n6b86b273ff34fce19d6b804e();
			switch (kind)
			{
			case FilterOperator.DataBlock:
				this.blocks.Add(reference);
				return;
			case FilterOperator.ExtendedBlock:
			{
				BlockChain chain = (BlockChain)node;
				foreach (BlockReference block in chain.Blocks())
				{
					target.Add(block);
				}
				return;
			}
			case FilterOperator.DoubleExtendedBlock:
			{
				BlockChainWriter writer = (BlockChainWriter)node;
				foreach (BlockReference entry in writer.Entries())
				{
					this.CollectBlocks(entry, this.blocks);
				}
				return;
			}
			case FilterOperator.SubnodeLeaf:
			{
				EntryTable table = (EntryTable)node;
				foreach (StreamSet streams in table.Items())
				{
					this.CollectBlocks(streams.Fat(), this.blocks);
				}
				return;
			}
			case FilterOperator.SubnodeIntermediate:
			{
				Collection2 collection = (Collection2)node;
				foreach (SectionPair pair in collection.xup())
				{
					this.CollectBlocks(pair.Sequence(), this.blocks);
				}
				return;
			}
			default:
				return;
			}
		}

		private bool LoadNextBlock()
		{
			// Returns false once every collected block has been loaded. Otherwise it loads the
			// next block's data and advances blockIndex.
			if (this.blockIndex >= this.blocks.Count)
			{
				return false;
			}
			LocatorRecord locator = this.pageFile.FindRecord(this.blocks[this.blockIndex]);
			this.blockData = ((StorageBlock)this.pageFile.ReadNode(locator)).Data();
			this.blockIndex++;
			return true;
		}

		private readonly System.Collections.Generic.IList<BlockReference> blocks = new System.Collections.Generic.List<BlockReference>();

		private readonly PageFile pageFile;

		private readonly ushort rowSize;

		private readonly uint startOffset;

		private readonly int rowCount;

		private readonly byte[] buffer;

		private byte[] blockData;

		private int blockIndex;

		private int rowIndex;

		private int rowsRead;
	}

	/// <summary>
	/// Holds one column value on its way into a row. NeedsSplit decides whether the value must be
	/// stored as a separate item. Once SetValue has replaced the data with that item's key,
	/// NeedsSplit stays true and HasValue stops it from being stored again.
	/// </summary>
	internal class SortedEntry
	{
		public SortedEntry(long key, byte[] data)
		{
			this.key = key;
			this.data = data;
			this.hasValue = false;
		}

		internal bool NeedsSplit()
		{
			// The low 16 bits of the key select the value type.
			PropertyTag2 type = (PropertyTag2)(this.Key() & 65535L);
			if (this.HasValue())
			{
				return true;
			}
			if (type == PropertyTag2.Binary || type == PropertyTag2.Unicode || type == PropertyTag2.String8)
			{
				// String8, Unicode and Binary values of up to 3580 bytes are split, and longer
				// ones are not. For fixed types, values over 8 bytes are split: a 4-byte value is
				// not, a 12-byte value is.
				return this.Data().Length <= 3580;
			}
			return this.Data().Length > 8;
		}

		internal bool HasValue()
		{
			return this.hasValue;
		}

		internal byte[] Data()
		{
			return this.data;
		}

		internal long Key()
		{
			return this.key;
		}

		internal void SetValue(PropertyTag value)
		{
			// The data becomes the little-endian bytes of the item's raw key, and this is what
			// BuildRow copies into the row.
			this.data = System.BitConverter.GetBytes(value.RawValue());
			this.hasValue = true;
		}

		private readonly long key;

		private byte[] data;

		private bool hasValue;
	}

	private class UShortComparer : System.Collections.Generic.IComparer<ushort>
	{
		public static System.Collections.Generic.IComparer<ushort> Instance()
		{
			return new TnefEncoder.UShortComparer();
		}

		/// <summary>
		/// Orders row offsets in plain ascending numeric order, so BuildRow visits columns from low
		/// offsets to high.
		/// </summary>
		public int Compare(ushort first, ushort second)
		{
			if (first > second)
			{
				return 1;
			}
			if (first < second)
			{
				return -1;
			}
			return 0;
		}
	}

	/// <summary>
	/// Enumerates (key, position) pairs from the index. Each GetEnumerator call starts a new walk
	/// from the root given by `knq()`, and the pageFile's format decides how wide each stored
	/// position is.
	/// </summary>
	private sealed class BlockEnumerable : System.Collections.Generic.IEnumerable<UIntPair>
	{
		private readonly BTreeIndex index;

		private readonly EncryptionMode mode;

		public BlockEnumerable(BTreeIndex index, EncryptionMode mode)
		{
			this.index = index;
			this.mode = mode;
		}

		System.Collections.Generic.IEnumerator<UIntPair> System.Collections.Generic.IEnumerable<UIntPair>.GetEnumerator()
		{
			return new TnefEncoder.BlockEnumerable.BlockEnumerator(this);
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return new TnefEncoder.BlockEnumerable.BlockEnumerator(this);
		}

		internal sealed class BlockEnumerator : System.Collections.Generic.IEnumerator<UIntPair>
		{
			private UIntPair current;

			private readonly TnefEncoder.BlockEnumerable owner;

			private readonly System.Collections.Generic.IEnumerator<ValueEntry> entries;

			public BlockEnumerator(TnefEncoder.BlockEnumerable owner)
			{
				this.owner = owner;
				if (this.owner.index.Header().knq().RawValue() != 0U)
				{
					// The entry enumerator is created only for a non-zero root. MoveNext checks
					// the root's PropertyId before using it.
					this.entries = this.owner.index.EnumerateEntries(this.owner.index.Header().knq()).GetEnumerator();
				}
			}

			public bool MoveNext()
			{
				if (this.owner.index.Header().knq().PropertyId() == 0)
				{
					return false;
				}
				if (!this.entries.MoveNext())
				{
					return false;
				}
				if (this.entries.Current == null)
				{
					return false;
				}
				uint value;
				if (this.owner.mode == EncryptionMode.None)
				{
					// Positions are read as four bytes when the mode is EncryptionMode.None, and
					// as two bytes otherwise.
					value = System.BitConverter.ToUInt32((byte[])this.entries.Current.GetPayload(), 0);
				}
				else
				{
					value = System.BitConverter.ToUInt16((byte[])this.entries.Current.GetPayload(), 0);
				}
				// The entry's GetAmount value becomes the row key (First), and the decoded payload
				// becomes the position (Second).
				this.current = new UIntPair((uint)this.entries.Current.GetAmount(), value);
				return true;
			}

			UIntPair System.Collections.Generic.IEnumerator<UIntPair>.Current
			{
				get
				{
					return this.current;
				}
			}

			object System.Collections.IEnumerator.Current
			{
				get
				{
					return this.current;
				}
			}

			void System.Collections.IEnumerator.Reset()
			{
				// Reset is not supported. To enumerate again, call EnumerateKeys for a new
				// enumerator.
				throw new System.NotSupportedException();
			}

			void System.IDisposable.Dispose()
			{
			}
		}
	}
}
