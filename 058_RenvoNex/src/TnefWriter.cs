/*
 * Reads and rewrites a table of fixed-size rows kept in a node. The table definition gives the
 * columns, the group offsets and where the rows live: in a heap entry of the node when
 * Rows().NodeType() is 0, otherwise in a subnode tree of blocks. A RecordStore index maps each row
 * id to a row position, and the constructor counts rows by walking it. Reads go through
 * GetTableBytes, which finds the row whose first four bytes equal the id, then through
 * GetPropertyBytes, which decodes one column using the presence bitmap at the end of the row.
 * Writes first update the index pages, then store large values as separate heap entries and swap
 * their data for the returned reference, then build rows with BuildRow and place them. rowCount
 * must follow every added or removed row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RenvoNex.Outlook;

internal class TnefWriter
{
	/// <summary>
	/// Reads the table rows one after another, copying each into the one reusable Buffer and moving
	/// across block boundaries as needed. Rows come either from the heap entry inside the node (one
	/// buffer, starting at startOffset) or from the data blocks gathered out of the subnode tree.
	/// Buffer is overwritten by each MoveNextRecord, so callers must use its contents before the
	/// next call.
	/// </summary>
	internal class BlockReader
	{
		/// <summary>
		/// Addresses of the leaf data blocks in reading order, filled by CollectBlocks; stays empty
		/// when the rows live in the heap entry.
		/// </summary>
		private readonly IList<AddressPair> blocks = new List<AddressPair>();

		private readonly DataStore store;

		private readonly ushort rowSize;

		/// <summary>
		/// Byte offset of the first row inside blockData. It is nonzero only in the heap-entry
		/// case, and MoveNextRecord adds it to the offset in every block.
		/// </summary>
		private readonly uint startOffset;

		private readonly int rowCount;

		private readonly byte[] buffer;

		private byte[] blockData;

		/// <summary>
		/// Index into blocks of the next block to load. The heap-entry path sets it to 1 while
		/// blocks is empty, so LoadNextBlock then reports that no further block exists.
		/// </summary>
		private int blockIndex;

		private int rowInBlock;

		private int rowsRead;

		public BlockReader(TnefWriter writer)
		{
			rowCount = writer.rowCount;
			// With no rows the constructor stops here and leaves store, buffer and blockData
			// unset. MoveNextRecord still returns false at once, because rowsRead (0) already
			// equals rowCount (0).
			if (rowCount == 0)
			{
				return;
			}
			store = writer.store;
			// The row width is group offset 3, the same value BuildRow uses as the row length.
			rowSize = writer.Header.GroupOffsets()[3];
			blockIndex = 0;
			rowsRead = 0;
			rowInBlock = 0;
			buffer = new byte[rowSize];
			// A nonzero node type means the rows are in a subnode tree. Its root is the layout's
			// SecondRegion when the writer was built with a layout, and the index entry's subnode
			// block otherwise.
			if (writer.Header.Rows().NodeType() != 0)
			{
				AddressPair root = writer.layout == null ? writer.indexEntry.SubnodeBlock : writer.layout.SecondRegion;
				CollectBlocks(root, blocks);
				// Loads block 0, which leaves blockIndex at 1.
				LoadNextBlock();
				startOffset = 0u;
				return;
			}
			// In the heap case, LocateEntry gives the chunk buffer that holds the rows entry and
			// the offset where the entry starts.
			PropertyTag key = writer.Header.Rows().ToHeapId();
			NodeRecord.ByteRange range = writer.nodeRecord.LocateEntry(key);
			blockData = range.Chunk.GetBuffer();
			blockIndex++;
			startOffset = range.Offset;
		}

		public byte[] Buffer
		{
			get
			{
				return buffer;
			}
		}

		/// <summary>
		/// Places the reader so that the next MoveNextRecord returns row index. rowsPerBlock comes
		/// from the current block alone, and each skipped block loads the next one forward. For
		/// example, with 8000-byte blocks and rowSize 100 there are 80 rows per block, so index 170
		/// loads two more blocks and leaves rowInBlock at 10.
		/// </summary>
		public void SeekRecord(int index)
		{
			int rowsPerBlock = blockData.Length / rowSize;
			rowInBlock = index;
			while (rowInBlock + 1 > rowsPerBlock)
			{
				rowInBlock -= rowsPerBlock;
				LoadNextBlock();
			}
			rowsRead = index;
		}

		/// <summary>
		/// Returns false once rowCount rows have been handed out, or when the blocks run out.
		/// </summary>
		public bool MoveNextRecord()
		{
			if (rowsRead == rowCount)
			{
				return false;
			}
			// The offset is computed in long before the cast. For example, startOffset 0, rowSize
			// 100 and rowInBlock 81 give offset 8100.
			int offset = (int)(startOffset + (long)rowSize * rowInBlock);
			// If fewer than rowSize bytes remain, the tail is skipped and reading restarts at row
			// 0 of the next block. In an 8176-byte block with 100-byte rows, the last 76 bytes are
			// passed over this way.
			if (blockData.Length - offset < rowSize)
			{
				if (!LoadNextBlock())
				{
					return false;
				}
				rowInBlock = 0;
				offset = (int)(startOffset + (long)rowSize * rowInBlock);
			}
			System.Buffer.BlockCopy(blockData, offset, buffer, 0, rowSize);
			rowInBlock++;
			rowsRead++;
			return true;
		}

		/// <summary>
		/// Walks the node at address according to its Header kind. Kind 0 is a data block, and its
		/// address is added directly. Kind 1 adds its child addresses without loading them. Kinds
		/// 2, 3 and 4 recurse into the page's blocks, into each record table entry's FirstRegion,
		/// and into each archive section reference. Here target is the blocks list itself, so every
		/// branch fills the same list in traversal order.
		/// </summary>
		private void CollectBlocks(AddressPair address, IList<AddressPair> target)
		{
			IStorageRecord node = store.LoadPageNode(store.GetItem(address));
			BorderStyle kind = node.Header;
			switch (kind)
			{
			case 0:
				blocks.Add(address);
				return;
			case (BorderStyle)1:
			{
				BlockBuilder builder = (BlockBuilder)node;
				foreach (AddressPair child in builder.qza())
				{
					target.Add(child);
				}
				return;
			}
			case (BorderStyle)2:
			{
				BlockPage page = (BlockPage)node;
				foreach (AddressPair child in page.Blocks())
				{
					CollectBlocks(child, blocks);
				}
				return;
			}
			case (BorderStyle)3:
			{
				RecordTable recordTable = (RecordTable)node;
				foreach (StreamLayout entry in recordTable.GetEntries())
				{
					CollectBlocks(entry.FirstRegion, blocks);
				}
				return;
			}
			case (BorderStyle)4:
			{
				ArchiveIndex index = (ArchiveIndex)node;
				foreach (SectionEntry section in index.Entries)
				{
					CollectBlocks(section.Reference, blocks);
				}
				return;
			}
			}
		}

		/// <summary>
		/// Once every collected block has been used it returns false and leaves blockData
		/// unchanged.
		/// </summary>
		private bool LoadNextBlock()
		{
			if (blockIndex >= blocks.Count)
			{
				return false;
			}
			BlockLocator locator = store.GetItem(blocks[blockIndex]);
			blockData = ((DataBlock)store.LoadPageNode(locator)).Data;
			blockIndex++;
			return true;
		}
	}

	/// <summary>
	/// A column value waiting to be written. Key is the full tag, and its low 16 bits give the
	/// value type. Data starts as the raw value. SetData replaces it with the bytes of a stored
	/// reference and marks it dirty.
	/// </summary>
	internal class TnefAttribute
	{
		private readonly long key;

		private byte[] data;

		private bool dirty;

		public TnefAttribute(long key, byte[] data)
		{
			this.key = key;
			this.data = data;
			dirty = false;
		}

		/// <summary>
		/// Tells callers whether the value goes out of the row as its own heap entry. Callers test
		/// IsWellFormed() &amp;&amp; !IsDirty to choose what to append. A value already replaced by
		/// a reference returns true. Types 258, 31 and 30 return true up to 3580 bytes. Any other
		/// type returns true only when it is longer than 8 bytes. So a 4-byte value of type 3 stays
		/// inline, and a 20-byte value of type 258 is stored separately.
		/// </summary>
		internal bool IsWellFormed()
		{
			// For example, a key whose low word is 0x001F gives type 31.
			SocketOption type = (SocketOption)(int)(Key & 65535L);
			if (IsDirty)
			{
				return true;
			}
			if (type == (SocketOption)258 || type == (SocketOption)31 || type == (SocketOption)30)
			{
				return Data.Length <= 3580;
			}
			return Data.Length > 8;
		}

		internal bool IsDirty
		{
			get
			{
				return dirty;
			}
		}

		internal byte[] Data
		{
			get
			{
				return data;
			}
		}

		internal long Key
		{
			get
			{
				return key;
			}
		}

		/// <summary>
		/// The bytes of the reference's raw value take the place of the payload, and dirty keeps
		/// later passes from storing this value again.
		/// </summary>
		internal void SetData(PropertyTag tag)
		{
			data = BitConverter.GetBytes(tag.RawValue());
			dirty = true;
		}
	}

	/// <summary>
	/// Orders ushort keys ascending. BuildRow uses it to sort the columns by their row offset.
	/// </summary>
	private class UShortComparer : IComparer<ushort>
	{
		public static IComparer<ushort> CreateComparer()
		{
			return new UShortComparer();
		}

		public int Compare(ushort x, ushort y)
		{
			if (x > y)
			{
				return 1;
			}
			if (x < y)
			{
				return -1;
			}
			return 0;
		}
	}

	/// <summary>
	/// Enumerates (row id, row index) pairs from the RecordStore index, starting at the header's
	/// Sequence. The row index is read as 32 bits when level is 0 and as 16 bits otherwise. Each
	/// GetEnumerator call starts a fresh walk, and Reset is not supported.
	/// </summary>
	private sealed class RecordCollection : IEnumerable<UIntPair>, IEnumerable
	{
		internal sealed class RecordEnumerator : IEnumerator<UIntPair>, IEnumerator, IDisposable
		{
			private UIntPair current;

			private readonly RecordCollection owner;

			private readonly IEnumerator<AmountValue> source;

			public RecordEnumerator(RecordCollection collection)
			{
				owner = collection;
				// source is created only when the sequence's raw value is nonzero. MoveNext first
				// checks PropertyId() of the same sequence and returns false before it touches
				// source.
				if (owner.records.GetHeader().Sequence().RawValue() != 0u)
				{
					source = owner.records.ReadRecords(owner.records.GetHeader().Sequence()).GetEnumerator();
				}
			}

			public bool MoveNext()
			{
				if (owner.records.GetHeader().Sequence().PropertyId() == 0)
				{
					return false;
				}
				if (!source.MoveNext())
				{
					return false;
				}
				if (source.Current == null)
				{
					return false;
				}
				uint value;
				if (owner.level == 0)
				{
					value = BitConverter.ToUInt32((byte[])source.Current.GetTag(), 0);
				}
				else
				{
					value = BitConverter.ToUInt16((byte[])source.Current.GetTag(), 0);
				}
				// First is the entry's amount, used as the row id, and Second is the row position.
				// UpdateAttribute and WriteAttributeValues both rely on this order.
				current = new UIntPair((uint)source.Current.GetAmount(), value);
				return true;
			}

			UIntPair IEnumerator<UIntPair>.Current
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

		private readonly RecordStore records;

		private readonly VisibilityLevel level;

		public RecordCollection(RecordStore records, VisibilityLevel level)
		{
			this.records = records;
			this.level = level;
		}

		IEnumerator<UIntPair> IEnumerable<UIntPair>.GetEnumerator()
		{
			return new RecordEnumerator(this);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new RecordEnumerator(this);
		}
	}

	private readonly NodeRecord nodeRecord;

	private readonly RecordStore recordStore;

	private readonly TableDefinition table;

	private readonly IndexEntry indexEntry;

	/// <summary>
	/// Always equal to Header.GroupOffsets()[3]; copied here for the row scans and removals.
	/// </summary>
	private readonly ushort rowSize;

	/// <summary>
	/// Optional. When set, rows kept in the subnode tree are reached from its SecondRegion instead
	/// of the index entry's subnode block.
	/// </summary>
	private readonly StreamLayout layout;

	private readonly DataStore store;

	/// <summary>
	/// Live row count. It is counted from the index at construction, raised by WriteMessage and
	/// lowered by UpdateAttribute. BlockReader and RemoveRowFromEntry size their work from it.
	/// </summary>
	private int rowCount;

	/// <summary>
	/// The order matters: the definition is read from the heap entry keyed by the descriptor's Key,
	/// and RecordStore is built from its RowIndex before EnumerateRecords can count rows.
	/// </summary>
	public TnefWriter(NodeRecord node, PstWriter writer)
	{
		nodeRecord = node;
		store = writer.PstFile;
		PropertyTag key = ((Descriptor)node.Chunk.GetChannel()).Key();
		table = ReadTableDefinition(key);
		recordStore = new RecordStore(node, table.RowIndex());
		foreach (UIntPair pair in EnumerateRecords())
		{
			rowCount++;
		}
		indexEntry = store.GetEntry(node.NodeId);
		rowSize = table.GroupOffsets()[3];
	}

	/// <summary>
	/// layout is assigned after the chained constructor has finished, which is possible because
	/// counting rows does not use it.
	/// </summary>
	public TnefWriter(NodeRecord node, PstWriter writer, StreamLayout layout) : this(node, writer)
	{
		this.layout = layout;
	}

	internal TableDefinition Header
	{
		get
		{
			return table;
		}
	}

	internal byte[] Body
	{
		get
		{
			return ((DataBlock)nodeRecord.Body).Data;
		}
	}

	/// <summary>
	/// Returns null when the column's bitmap bit is clear. Type 3 reads 4 bytes at the column
	/// offset and widens them to an 8-byte long. Type 11 reads one byte and widens it the same way.
	/// Types 30, 31 and 258 hold a 32-bit key that is resolved below. Every other type returns
	/// null.
	/// </summary>
	public byte[] GetPropertyBytes(ChildNodeEntry column, byte[] rowData)
	{
		if (column == null)
		{
			throw new ArgumentNullException("col");
		}
		if (rowData == null)
		{
			throw new ArgumentNullException("rowData");
		}
		if (!IsColumnPresent(column, rowData))
		{
			return null;
		}
		SocketOption type = column.nip();
		if ((int)type > 11)
		{
			if (type != (SocketOption)30 && type != (SocketOption)31 && type != (SocketOption)258)
			{
				return null;
			}
		}
		else if (type == (SocketOption)3)
		{
			return BitConverter.GetBytes((long)BitConverter.ToUInt32(rowData, column.nin()));
		}
		else if (type == (SocketOption)11)
		{
			return BitConverter.GetBytes((long)rowData[column.nin()]);
		}
		else
		{
			return null;
		}
		// A key with node type 0 names a heap entry of the record store's data file. Any other
		// node type is looked up in the data file's subnode block, and the result is null when
		// that block's qzt() is 0.
		KeyResult key = new KeyResult(BitConverter.ToUInt32(rowData, column.nin()));
		if (key.ToNodeId().NodeType() == 0)
		{
			return recordStore.GetDataFile().ReadEntry(key.ToHeapId());
		}
		NodeId nodeId = key.ToNodeId();
		IndexEntry entry = recordStore.GetDataFile().Store.PstFile.GetEntry(recordStore.GetDataFile().NodeId);
		if (entry.SubnodeBlock.qzt() != 0ul)
		{
			return ReadSubnodeData(entry.SubnodeBlock, nodeId);
		}
		return null;
	}

	/// <summary>
	/// Dispatches on where the rows live. Either way, a row matches when its first 4 bytes equal
	/// rowId, and the result is null when no row matches.
	/// </summary>
	public byte[] GetTableBytes(uint rowId)
	{
		if (table.Rows().NodeType() == 0)
		{
			return FindRowInEntry(rowId, table.Rows().ToHeapId());
		}
		return FindRowInTree(rowId, (layout == null) ? indexEntry.SubnodeBlock : layout.SecondRegion);
	}

	/// <summary>
	/// The column is found by comparing its nio() with the full tag. If the table has no such
	/// column the result is null. If no row has rowId, the null row reaches GetPropertyBytes, which
	/// throws ArgumentNullException.
	/// </summary>
	public PropertyValue FindAttribute(long tag, uint rowId)
	{
		byte[] row = GetTableBytes(rowId);
		ChildNodeEntry match = null;
		ChildNodeEntry[] columns = table.Columns();
		for (int i = 0; i < columns.Length; i++)
		{
			if (columns[i].nio() == tag)
			{
				match = columns[i];
				break;
			}
		}
		if (match == null)
		{
			return null;
		}
		return new PropertyValue(tag, GetPropertyBytes(match, row));
	}

	public BlockReader CreateBlockReader()
	{
		return new BlockReader(this);
	}

	/// <summary>
	/// Rewrites the table in the node from the given rows. It first maps each row's id, read from
	/// its ConstantTable.ytn entry, to its position 0, 1, 2 and so on. It appends that index page,
	/// points the header Sequence at it and rewrites the RowIndex entry. Next it builds every row
	/// and joins them with voj. Finally it appends all rows as one heap entry and sets the
	/// definition's Rows to that entry. Two rows with the same id make Dictionary.Add throw.
	/// </summary>
	internal static BlockHandle BuildRecipients(TnefWriter writer, IList<LongKeyDictionary> rows)
	{
		NodeRecord node = writer.nodeRecord;
		uint index = 0u;
		Dictionary<decimal, object> rowIds = new Dictionary<decimal, object>();
		foreach (LongKeyDictionary row in rows)
		{
			decimal rowId = row.GetEntry(ConstantTable.ytn).ReadInt32();
			// The position is stored as the 4 bytes of a uint.
			rowIds.Add(rowId, BitConverter.GetBytes(index));
			index++;
		}
		RecordStore.PageEntry page = new RecordStore.PageEntry(writer.recordStore.GetHeader().TypeCode() + writer.recordStore.GetHeader().SubType(), rowIds);
		byte[] pageData = page.Serialize(writer.recordStore.GetHeader().TypeCode(), 0);
		PropertyTag pageTag = node.AppendEntry(pageData);
		writer.recordStore.GetHeader().SetSequence(pageTag);
		node.UpdateEntryFlush(writer.Header.RowIndex(), writer.recordStore.GetHeader().ToBytes(), false);
		byte[] data = null;
		foreach (LongKeyDictionary row in rows)
		{
			// Each column takes the first value whose tag equals its nio(). Values that match no
			// column are dropped.
			SortedList<long, TnefAttribute> attributes = new SortedList<long, TnefAttribute>(UpperWordComparer.GetInstance());
			ChildNodeEntry[] columns = writer.Header.Columns();
			for (int i = 0; i < columns.Length; i++)
			{
				ChildNodeEntry column = columns[i];
				foreach (PropertyValue value in row.__n4b227777d4dd1fc61c6f884f())
				{
					if (value.Tag() == column.nio())
					{
						attributes.Add(value.Tag(), new TnefAttribute(value.Tag(), value.Data()));
						break;
					}
				}
			}
			foreach (TnefAttribute attribute in attributes.Values)
			{
				// Large values become separate heap entries, and the row keeps only their
				// reference.
				if (attribute.IsWellFormed() && !attribute.IsDirty)
				{
					PropertyTag stored = node.AppendEntry(attribute.Data);
					attribute.SetData(stored);
				}
			}
			data = ByteUtil.voj(data, writer.BuildRow(attributes));
		}
		PropertyTag dataTag = node.AppendEntry(data);
		PropertyTag descriptorKey = ((Descriptor)node.Chunk.GetChannel()).Key();
		TableDefinition definition = writer.table;
		definition.Rows(dataTag.RawValue());
		node.UpdateEntryFlush(descriptorKey, definition.ToBytes(), false);
		return node.CreateNodeHandle(false);
	}

	/// <summary>
	/// Writes a fresh heap over the writer's body and, when there are recipients, a subnode record
	/// table for the rows. New row ids 45, 48, 51 and so on are written into each recipient's ytn
	/// entry and indexed. The returned layout carries 1682, the heap id, and the table id, which is
	/// 0 when there are no recipients. In that case only the heap flush runs.
	/// </summary>
	internal static StreamLayout EncodeRecipients(TnefWriter writer, OutlookRecipientCollection recipients)
	{
		NodeReader reader = new NodeReader(((DataBlock)writer.nodeRecord.Body).Data, writer.store);
		BlockHandle tableHandle = null;
		decimal rowId = 45m;
		if (recipients.Count != 0)
		{
			uint index = 0u;
			Dictionary<decimal, object> rowIds = new Dictionary<decimal, object>();
			foreach (IOutlookRecipient item in recipients)
			{
				OutlookRecipient recipient = (OutlookRecipient)item;
				PropertyValue idValue = PropertyValue.CreateWithTag(ConstantTable.ytn, (long)rowId);
				recipient.GetEntries().__n5feceb66ffc86f38d952786c(idValue.Tag(), idValue);
				rowIds.Add(rowId, BitConverter.GetBytes(index));
				rowId += 3m;
				index++;
			}
			RecordStore.PageEntry page = new RecordStore.PageEntry(writer.recordStore.GetHeader().TypeCode() + writer.recordStore.GetHeader().SubType(), rowIds);
			byte[] pageData = page.Serialize(writer.recordStore.GetHeader().TypeCode(), 0);
			PropertyTag pageTag = reader.AppendValue(pageData);
			writer.recordStore.GetHeader().SetSequence(pageTag);
			reader.TryUpdateValue(writer.Header.RowIndex(), writer.recordStore.GetHeader().ToBytes());
			byte[] rows = null;
			// Rows are packed into 8176-byte segments. For example, rowSize 100 gives 81 rows
			// (8100 bytes) and 76 bytes of padding, so each segment boundary falls at a row start.
			// BlockReader and FindRowInBlock skip that short tail.
			int rowsPerBlock = 8176 / writer.rowSize;
			int padding = 8176 - rowsPerBlock * writer.rowSize;
			int rowsInBlock = 0;
			foreach (IOutlookRecipient item in recipients)
			{
				OutlookRecipient recipient = (OutlookRecipient)item;
				SortedList<long, TnefAttribute> attributes = new SortedList<long, TnefAttribute>(UpperWordComparer.GetInstance());
				ChildNodeEntry[] columns = writer.Header.Columns();
				for (int i = 0; i < columns.Length; i++)
				{
					ChildNodeEntry column = columns[i];
					foreach (PropertyValue value in recipient.GetEntries().__n4b227777d4dd1fc61c6f884f())
					{
						if (value.Tag() == column.nio())
						{
							attributes.Add(value.Tag(), new TnefAttribute(value.Tag(), value.Data()));
							break;
						}
					}
				}
				foreach (TnefAttribute attribute in attributes.Values)
				{
					if (attribute.IsWellFormed() && !attribute.IsDirty)
					{
						PropertyTag stored = reader.AppendValue(attribute.Data);
						attribute.SetData(stored);
					}
				}
				rows = ByteUtil.voj(rows, writer.BuildRow(attributes));
				rowsInBlock++;
				if (rowsInBlock == rowsPerBlock)
				{
					// Padding is also added after the last row when the count is an exact multiple
					// of rowsPerBlock.
					rows = ByteUtil.voj(rows, new byte[padding]);
					rowsInBlock = 0;
				}
			}
			StreamLayout rowsLayout;
			// Up to 8176 bytes fit in one reference. Larger data is split by BlockBuilder.qzb, or
			// by BlockPage.SplitIntoBlocks above 8347696 bytes, and is then referenced through the
			// resulting handle.
			if (rows == null || rows.Length <= 8176)
			{
				rowsLayout = writer.store.CreateReference(rows, null, (ErrorCode2)31);
			}
			else
			{
				BlockHandle blocksHandle;
				if (rows.Length > 8347696)
				{
					blocksHandle = BlockPage.SplitIntoBlocks(rows, writer.store);
				}
				else
				{
					blocksHandle = BlockBuilder.qzb(rows, writer.store);
				}
				rowsLayout = writer.store.CreateReferenceAt(blocksHandle, null, (ErrorCode2)31);
			}
			IList<StreamLayout> layouts = new List<StreamLayout>();
			layouts.Add(rowsLayout);
			RecordTable recordTable = new RecordTable(layouts);
			tableHandle = writer.store.SaveNode(recordTable);
			// The definition's Rows becomes the row data's node id, so later reads take the
			// subnode path.
			KeyResult key = new KeyResult(rowsLayout.Header.Id());
			PropertyTag headerTag = reader.ReadHeader();
			TableDefinition definition = writer.table;
			definition.Rows(key.ToNodeId().Id());
			reader.TryUpdateValue(headerTag, definition.ToBytes());
		}
		BlockHandle heapHandle = reader.Flush();
		ulong heapId = heapHandle.Id().qzt();
		long tableId = (tableHandle == null) ? 0L : (long)tableHandle.Id().qzs();
		return new StreamLayout(1682u, heapId, (ulong)tableId, 0);
	}

	/// <summary>
	/// Works like EncodeRecipients, with three differences. Each attachment keeps its existing ytn
	/// row id, rows are joined without padding, and all rows go into one reference whatever their
	/// size. It returns 1649 with the heap id and table id. It runs even when there are no
	/// attachments.
	/// </summary>
	internal static StreamLayout EncodeAttachments(TnefWriter writer, OutlookAttachmentCollection attachments)
	{
		NodeReader reader = new NodeReader(((DataBlock)writer.nodeRecord.Body).Data, writer.store);
		uint index = 0u;
		Dictionary<decimal, object> rowIds = new Dictionary<decimal, object>();
		foreach (IOutlookAttachment item in attachments)
		{
			OutlookAttachment attachment = (OutlookAttachment)item;
			decimal rowId = attachment.GetEntries().GetEntry(ConstantTable.ytn).ReadInt32();
			rowIds.Add(rowId, BitConverter.GetBytes(index));
			index++;
		}
		RecordStore.PageEntry page = new RecordStore.PageEntry(writer.recordStore.GetHeader().TypeCode() + writer.recordStore.GetHeader().SubType(), rowIds);
		byte[] pageData = page.Serialize(writer.recordStore.GetHeader().TypeCode(), 0);
		PropertyTag pageTag = reader.AppendValue(pageData);
		writer.recordStore.GetHeader().SetSequence(pageTag);
		reader.TryUpdateValue(writer.Header.RowIndex(), writer.recordStore.GetHeader().ToBytes());
		byte[] rows = null;
		foreach (IOutlookAttachment item in attachments)
		{
			OutlookAttachment attachment = (OutlookAttachment)item;
			SortedList<long, TnefAttribute> attributes = new SortedList<long, TnefAttribute>(UpperWordComparer.GetInstance());
			ChildNodeEntry[] columns = writer.Header.Columns();
			for (int i = 0; i < columns.Length; i++)
			{
				ChildNodeEntry column = columns[i];
				foreach (PropertyValue value in attachment.GetEntries().__n4b227777d4dd1fc61c6f884f())
				{
					if (value.Tag() == column.nio())
					{
						attributes.Add(value.Tag(), new TnefAttribute(value.Tag(), value.Data()));
						break;
					}
				}
			}
			foreach (TnefAttribute attribute in attributes.Values)
			{
				if (attribute.IsWellFormed() && !attribute.IsDirty)
				{
					PropertyTag stored = reader.AppendValue(attribute.Data);
					attribute.SetData(stored);
				}
			}
			rows = ByteUtil.voj(rows, writer.BuildRow(attributes));
		}
		StreamLayout rowsLayout = writer.store.CreateReference(rows, null, (ErrorCode2)31);
		IList<StreamLayout> layouts = new List<StreamLayout>();
		layouts.Add(rowsLayout);
		RecordTable recordTable = new RecordTable(layouts);
		BlockHandle tableHandle = writer.store.SaveNode(recordTable);
		KeyResult key = new KeyResult(rowsLayout.Header.Id());
		PropertyTag headerTag = reader.ReadHeader();
		TableDefinition definition = writer.table;
		definition.Rows(key.ToNodeId().Id());
		reader.TryUpdateValue(headerTag, definition.ToBytes());
		BlockHandle heapHandle = reader.Flush();
		return new StreamLayout(1649u, heapHandle.Id().qzt(), tableHandle.Id().qzt(), 0);
	}

	/// <summary>
	/// store.Version is passed as the level, and level 0 makes the enumerator read row positions as
	/// 32-bit values.
	/// </summary>
	internal IEnumerable<UIntPair> EnumerateRecords()
	{
		return new RecordCollection(recordStore, store.Version);
	}

	/// <summary>
	/// Removes the row with rowId. If no index pair matches, rowIndex stays 0 and row 0 is removed.
	/// Every index page returned by RemoveKey is reserialized and rewritten at its own address.
	/// RemoveRow runs before rowCount is lowered, because RemoveRowFromEntry sizes its copy from
	/// the old count.
	/// </summary>
	internal void UpdateAttribute(uint rowId)
	{
		int rowIndex = 0;
		foreach (UIntPair pair in EnumerateRecords())
		{
			if (pair.First() == rowId)
			{
				rowIndex = (int)pair.Second();
				break;
			}
		}
		RemoveRow(rowIndex);
		IList<RecordStore.PageEntry> pages = recordStore.RemoveKey(rowId);
		for (int i = 0; i < pages.Count; i++)
		{
			PropertyTag address = pages[i].GetAddress();
			byte[] data = pages[i].Serialize(4, 0);
			nodeRecord.UpdateEntry(address, data);
		}
		nodeRecord.CommitBlock(false);
		rowCount--;
	}

	/// <summary>
	/// Overwrites column values in an existing row and writes the row back at rowIndex *
	/// row.Length.
	/// </summary>
	internal void WriteAttributeValues(uint rowId, IList<TnefAttribute> attributes)
	{
		uint rowIndex = 0u;
		foreach (UIntPair pair in EnumerateRecords())
		{
			if (pair.First() == rowId)
			{
				rowIndex = pair.Second();
				break;
			}
		}
		byte[] row = GetTableBytes(rowId);
		foreach (TnefAttribute attribute in attributes)
		{
			ChildNodeEntry[] columns = Header.Columns();
			for (int i = 0; i < columns.Length; i++)
			{
				ChildNodeEntry column = columns[i];
				if (column.nio() != attribute.Key)
				{
					continue;
				}
				// An out-of-row value has a 4-byte key at the column offset. A heap entry with
				// node type 0 is rewritten in place. If that fails, the value is appended as a new
				// entry and the new reference is copied into the row at the column offset.
				if (attribute.IsWellFormed())
				{
					KeyResult key = new KeyResult(BitConverter.ToUInt32(row, column.nin()));
					if (key.NodeType() == 0)
					{
						if (!nodeRecord.UpdateEntry(key.ToHeapId(), attribute.Data))
						{
							byte[] reference = BitConverter.GetBytes(nodeRecord.AppendEntry(attribute.Data).RawValue());
							Buffer.BlockCopy(reference, 0, row, column.nin(), reference.Length);
						}
						nodeRecord.CommitBlock(false);
					}
				}
				else
				{
					// Inline values are copied at the column offset, and their full length is
					// copied.
					Buffer.BlockCopy(attribute.Data, 0, row, column.nin(), attribute.Data.Length);
				}
				break;
			}
		}
		if (Header.Rows().NodeType() == 0)
		{
			byte[] data = nodeRecord.ReadEntry(table.Rows().ToHeapId());
			Buffer.BlockCopy(row, 0, data, (int)rowIndex * row.Length, row.Length);
			nodeRecord.UpdateEntry(table.Rows().ToHeapId(), data);
			nodeRecord.CommitBlock(false);
			return;
		}
		// Only heap-held rows and subnode type 31 are written back. For any other type the row
		// changes are dropped.
		if (Header.Rows().NodeType() != (ErrorCode2)31)
		{
			return;
		}
		IndexEntry entry = store.GetEntry(nodeRecord.NodeId);
		AddressPair address = entry.SubnodeBlock;
		BlockLocator locator = store.GetItem(address);
		IStorageRecord node = store.LoadPageNode(locator);
		if (node.Header != (BorderStyle)3)
		{
			return;
		}
		RecordTable recordTable = (RecordTable)node;
		StreamLayout layoutEntry = FindLayout(recordTable, Header.Rows().ToNodeId());
		AddressPair dataAddress = layoutEntry.FirstRegion;
		BlockLocator dataLocator = store.GetItem(dataAddress);
		IStorageRecord dataNode = store.LoadPageNode(dataLocator);
		byte[] blockData = ((DataBlock)dataNode).Data;
		// Only the first data block of the layout (FirstRegion) is rewritten. For example,
		// rowIndex 3 with 100-byte rows replaces bytes 300 to 399.
		Buffer.BlockCopy(row, 0, blockData, (int)rowIndex * row.Length, row.Length);
		// The changed block is written as a new block. The record table entry is redirected to it
		// and rewritten at the same address, and then the block item is moved to the new locator.
		BlockHandle handle = store.WriteBlock(blockData, true);
		StreamLayout updated = new StreamLayout(layoutEntry.Header.Id(), handle.Id().qzt(), layoutEntry.SecondRegion.qzt(), store.Version);
		recordTable.ReplaceEntry(updated);
		store.WriteData(recordTable.Serialize(store.Version), locator.Address, false);
		BlockLocator newLocator = new BlockLocator(handle, (ushort)blockData.Length, 2);
		store.MoveItem(dataLocator, newLocator, true);
	}

	/// <summary>
	/// Adds one row. Values that are null, empty or match no column are skipped, so their bitmap
	/// bits stay clear. The new row's position is the current rowCount, so rows are numbered 0, 1,
	/// 2 and so on.
	/// </summary>
	internal void WriteMessage(LongKeyDictionary message)
	{
		SortedList<long, TnefAttribute> attributes = new SortedList<long, TnefAttribute>(UpperWordComparer.GetInstance());
		ChildNodeEntry[] columns = Header.Columns();
		for (int i = 0; i < columns.Length; i++)
		{
			ChildNodeEntry column = columns[i];
			foreach (PropertyValue value in message.__n4b227777d4dd1fc61c6f884f())
			{
				if (value.Tag() != column.nio() || value.Data() == null || value.Data().Length == 0)
				{
					continue;
				}
				attributes.Add(value.Tag(), new TnefAttribute(value.Tag(), value.Data()));
				break;
			}
		}
		decimal rowId = message.GetEntry(ConstantTable.ytn).ReadInt32();
		byte[] rowIndex = BitConverter.GetBytes((uint)rowCount);
		// UpsertRecord returns either one page, the root leaf, or two pages, where pages[0] is the
		// leaf and pages[1] is its parent.
		Dictionary<byte, RecordStore.PageEntry> pages = recordStore.UpsertRecord(rowId, rowIndex);
		if (pages.Count == 1)
		{
			PropertyTag address = pages[0].GetAddress();
			byte[] pageData = pages[0].Serialize(4, 0);
			if (address.RawValue() != 0u)
			{
				// If the page no longer fits in place, it is stored anew and the header Sequence
				// and RowIndex entry are repointed to it.
				if (!nodeRecord.UpdateEntry(address, pageData))
				{
					nodeRecord.CollectEntries(address, attributes);
					PropertyTag stored = nodeRecord.StoreEntryWithFlush(pageData, true);
					recordStore.GetHeader().SetSequence(stored);
					nodeRecord.UpdateEntryFlush(Header.RowIndex(), recordStore.GetHeader().ToBytes(), true);
				}
			}
			else
			{
				PropertyTag appended = nodeRecord.AppendEntry(pageData);
				recordStore.GetHeader().SetSequence(appended);
				nodeRecord.UpdateEntryFlush(Header.RowIndex(), recordStore.GetHeader().ToBytes(), true);
			}
		}
		else
		{
			byte[] leafData = pages[0].Serialize(4, 0);
			if (pages[0].GetAddress().RawValue() != 0u)
			{
				// If the leaf cannot be rewritten in place, it is appended anew, the parent's key
				// that pointed at the old address is redirected, and the parent is rewritten. If
				// no key matches, leafKey stays 0 and the parent is left unchanged.
				if (!nodeRecord.UpdateEntry(pages[0].GetAddress(), leafData))
				{
					nodeRecord.CollectEntries(pages[0].GetAddress(), attributes);
					PropertyTag newLeaf = nodeRecord.AppendEntry(leafData);
					decimal leafKey = 0m;
					foreach (KeyValuePair<decimal, object> entry in pages[1].GetEntries())
					{
						if (((PropertyTag)entry.Value).RawValue() == pages[0].GetAddress().RawValue())
						{
							leafKey = entry.Key;
						}
					}
					if (leafKey != 0m)
					{
						pages[1].GetEntries()[leafKey] = newLeaf;
						pages[0].SetAddress(newLeaf);
						leafData = pages[1].Serialize(4, 1);
						nodeRecord.UpdateEntry(pages[1].GetAddress(), leafData);
					}
				}
			}
			else
			{
				// For a new leaf, the leaf is appended, the parent gets rowId mapped to the leaf,
				// and the parent is appended as the new root.
				PropertyTag leafTag = nodeRecord.AppendEntry(leafData);
				pages[0].SetAddress(leafTag);
				pages[1].GetEntries()[rowId] = leafTag;
				leafData = pages[1].Serialize(4, 1);
				PropertyTag rootTag = nodeRecord.AppendEntry(leafData);
				pages[1].SetAddress(rootTag);
				recordStore.GetHeader().SetSequence(rootTag);
				nodeRecord.UpdateEntryFlush(Header.RowIndex(), recordStore.GetHeader().ToBytes(), true);
			}
		}
		foreach (TnefAttribute attribute in attributes.Values)
		{
			if (attribute.IsWellFormed() && !attribute.IsDirty)
			{
				PropertyTag stored = nodeRecord.AppendEntry(attribute.Data);
				attribute.SetData(stored);
			}
		}
		// The heap is committed before AppendRow, which may create the subnode tree.
		nodeRecord.CommitBlock(false);
		byte[] row = BuildRow(attributes);
		AppendRow(row);
		rowCount++;
	}

	/// <summary>
	/// Returns null when no entry has the node id. Its callers dereference the result directly.
	/// </summary>
	private static StreamLayout FindLayout(RecordTable recordTable, NodeId nodeId)
	{
		foreach (StreamLayout entry in recordTable.GetEntries())
		{
			if (entry.Header.Id() == nodeId.Id())
			{
				return entry;
			}
		}
		return null;
	}

	/// <summary>
	/// Expands each byte into 8 entries, most significant bit first. For example, 0xA0 becomes
	/// 1,0,1,0,0,0,0,0, so bit n sits in byte n/8 under mask 0x80 &gt;&gt; (n % 8).
	/// </summary>
	private static byte[] ToBitArray(byte[] data)
	{
		byte[] bits = new byte[data.Length * 8];
		for (int i = 0; i < data.Length; i++)
		{
			byte bit = 0;
			for (int mask = 128; mask > 0; mask /= 2)
			{
				if ((data[i] & mask) == 0)
				{
					bits[i * 8 + bit] = 0;
				}
				else
				{
					bits[i * 8 + bit] = 1;
				}
				bit++;
			}
		}
		return bits;
	}

	/// <summary>
	/// The inverse of ToBitArray. The length rounds up, so 10 entries give 2 bytes, and entry i
	/// sets 1 &lt;&lt; (7 - i % 8) in byte i/8.
	/// </summary>
	private static byte[] FromBitArray(byte[] bits)
	{
		int length = bits.Length / 8;
		if (bits.Length % 8 != 0)
		{
			length++;
		}
		byte[] data = new byte[length];
		int index = 0;
		int bit = 0;
		for (int i = 0; i < bits.Length; i++)
		{
			if (bits[i] == 1)
			{
				data[index] |= (byte)(1 << 7 - bit);
			}
			bit++;
			if (bit == 8)
			{
				bit = 0;
				index++;
			}
		}
		return data;
	}

	/// <summary>
	/// Builds a row of GroupOffsets()[3] bytes whose bitmap runs from GroupOffsets()[2] to the end
	/// of the row. For example, offsets 40 and 42 give a 2-byte bitmap. A value for a column whose
	/// nil() is 9 sets mask 0x40 in byte 41.
	/// </summary>
	private byte[] BuildRow(SortedList<long, TnefAttribute> attributes)
	{
		int rowLength = Header.GroupOffsets()[3];
		int bitmapOffset = Header.GroupOffsets()[2];
		int bitmapLength = rowLength - bitmapOffset;
		byte[] bitmap = new byte[bitmapLength];
		byte[] bits = new byte[bitmap.Length * 8];
		byte[] row = new byte[Header.GroupOffsets()[3]];
		SortedList<ushort, ChildNodeEntry> columnsByOffset = new SortedList<ushort, ChildNodeEntry>(UShortComparer.CreateComparer());
		ChildNodeEntry[] columns = Header.Columns();
		for (int i = 0; i < columns.Length; i++)
		{
			ChildNodeEntry column = columns[i];
			// SortedList.Add throws if two columns share the same nin() offset.
			columnsByOffset.Add(column.nin(), column);
		}
		foreach (ChildNodeEntry column in columnsByOffset.Values)
		{
			byte[] value = null;
			foreach (TnefAttribute attribute in attributes.Values)
			{
				if (attribute.Key == column.nio())
				{
					value = attribute.Data;
					break;
				}
			}
			if (value != null)
			{
				bits[column.nil()] = 1;
				// nim() bytes are copied from the value, so a value shorter than nim() makes
				// BlockCopy throw.
				Buffer.BlockCopy(value, 0, row, (int)column.nin(), (int)column.nim());
			}
		}
		Buffer.BlockCopy(FromBitArray(bits), 0, row, bitmapOffset, bitmapLength);
		return row;
	}

	/// <summary>
	/// Removing the last remaining row only sets Rows to 0 and rewrites the definition. Otherwise
	/// it keeps the rows before index and the rows after it. For example, with rowCount 4, index 1
	/// and rowSize 100, it copies 100 bytes from offset 0, then 200 bytes from offset 200 to offset
	/// 100. When index is 0 the first copy has length 0.
	/// </summary>
	private void RemoveRowFromEntry(int index)
	{
		byte[] data = nodeRecord.ReadEntry(table.Rows().ToHeapId());
		if (rowCount == 1 && index == 0)
		{
			Header.Rows(0u);
			PropertyTag key = ((Descriptor)nodeRecord.Chunk.GetChannel()).Key();
			nodeRecord.UpdateEntryFlush(key, Header.ToBytes(), true);
			return;
		}
		byte[] rows = new byte[(rowCount - 1) * rowSize];
		int next = index + 1;
		int sourceOffset = (index == 0) ? rowSize : 0;
		Buffer.BlockCopy(data, sourceOffset, rows, 0, index * rowSize);
		Buffer.BlockCopy(data, next * rowSize, rows, index * rowSize, (rowCount - next) * rowSize);
		nodeRecord.UpdateEntryFlush(table.Rows().ToHeapId(), rows, true);
	}

	/// <summary>
	/// Heap rows are cut by RemoveRowFromEntry. Rows in a type-31 tree are removed from the
	/// layout's data block with RemoveItem.
	/// </summary>
	private void RemoveRow(int index)
	{
		if (Header.Rows().NodeType() == 0)
		{
			RemoveRowFromEntry(index);
			return;
		}
		if (Header.Rows().NodeType() != (ErrorCode2)31)
		{
			return;
		}
		IndexEntry entry = store.GetEntry(nodeRecord.NodeId);
		AddressPair address = entry.SubnodeBlock;
		BlockLocator locator = store.GetItem(address);
		IStorageRecord node = store.LoadPageNode(locator);
		if (node.Header != (BorderStyle)3)
		{
			return;
		}
		RecordTable recordTable = (RecordTable)node;
		StreamLayout layoutEntry = FindLayout(recordTable, Header.Rows().ToNodeId());
		AddressPair dataAddress = layoutEntry.FirstRegion;
		BlockLocator dataLocator = store.GetItem(dataAddress);
		IStorageRecord dataNode = store.LoadPageNode(dataLocator);
		BlockHandle handle = dataNode.RemoveItem(index, rowSize, store);
		// A null handle means no block remains. The table then drops its rows, and the index entry
		// falls back to the body's owner block with an empty subnode block.
		if (handle == null)
		{
			Header.Rows(0u);
			PropertyTag key = ((Descriptor)nodeRecord.Chunk.GetChannel()).Key();
			nodeRecord.UpdateEntryFlush(key, Header.ToBytes(), true);
			indexEntry.DataBlock = nodeRecord.Body.Metadata.Owner();
			indexEntry.SubnodeBlock = new AddressPair();
			store.PersistEntry(indexEntry);
			return;
		}
		StreamLayout updated = new StreamLayout(layoutEntry.Header.Id(), handle.Id().qzt(), layoutEntry.SecondRegion.qzt(), store.Version);
		recordTable.ReplaceEntry(updated);
		store.WriteData(recordTable.Serialize(store.Version), locator.Address, false);
	}

	/// <summary>
	/// In the heap case, the existing rows entry (if its id is nonzero) and the new row are moved
	/// into a new subnode reference under a new record table. Rows is set to that node id, so after
	/// the first append the rows always live in the tree. In the tree case, the row is written into
	/// the layout's data block and the record table entry is redirected.
	/// </summary>
	private void AppendRow(byte[] row)
	{
		if (Header.Rows().NodeType() == 0)
		{
			if (table.Rows().ToHeapId().RawValue() != 0u)
			{
				byte[] existing = nodeRecord.ReadEntry(table.Rows().ToHeapId());
				row = ByteUtil.voj(existing, row);
			}
			StreamLayout rowsLayout = store.CreateReference(row, null, (ErrorCode2)31);
			Header.Rows(rowsLayout.Header.Id());
			IList<StreamLayout> layouts = new List<StreamLayout>();
			layouts.Add(rowsLayout);
			RecordTable newTable = new RecordTable(layouts);
			BlockHandle handle = store.SaveNode(newTable);
			IndexEntry newEntry = store.GetEntry(nodeRecord.NodeId);
			newEntry.SubnodeBlock = handle.Id();
			store.PersistEntry(newEntry);
			PropertyTag key = ((Descriptor)nodeRecord.Chunk.GetChannel()).Key();
			nodeRecord.UpdateEntryFlush(key, Header.ToBytes(), true);
			nodeRecord.CommitBlock(false);
			return;
		}
		if (Header.Rows().NodeType() != (ErrorCode2)31)
		{
			return;
		}
		IndexEntry entry = store.GetEntry(nodeRecord.NodeId);
		AddressPair address = entry.SubnodeBlock;
		BlockLocator locator = store.GetItem(address);
		IStorageRecord node = store.LoadPageNode(locator);
		if (node.Header != (BorderStyle)3)
		{
			return;
		}
		RecordTable recordTable = (RecordTable)node;
		StreamLayout layoutEntry = FindLayout(recordTable, Header.Rows().ToNodeId());
		AddressPair dataAddress = layoutEntry.FirstRegion;
		BlockLocator dataLocator = store.GetItem(dataAddress);
		IStorageRecord dataNode = store.LoadPageNode(dataLocator);
		BlockHandle appended = dataNode.WriteData(null, row, store);
		StreamLayout updated = new StreamLayout(layoutEntry.Header.Id(), appended.Id().qzt(), layoutEntry.SecondRegion.qzt(), store.Version);
		recordTable.ReplaceEntry(updated);
		store.WriteData(recordTable.Serialize(store.Version), locator.Address, false);
	}

	/// <summary>
	/// Reads the row's bitmap from GroupOffsets()[2] to rowSize and tests the bit at the column's
	/// nil() position.
	/// </summary>
	private bool IsColumnPresent(ChildNodeEntry column, byte[] row)
	{
		int bitmapOffset = Header.GroupOffsets()[2];
		int bitmapLength = rowSize - bitmapOffset;
		byte[] bitmap = new byte[bitmapLength];
		Buffer.BlockCopy(row, bitmapOffset, bitmap, 0, bitmapLength);
		byte[] bits = ToBitArray(bitmap);
		if (bits[column.nil()] != 1)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// In a record table, it takes the entry with the node id. Kind 0 returns the block's data, and
	/// kinds 1 and 2 are joined by CollectBlockData. Other kinds let the search go on to later
	/// entries. An archive index is searched section by section, and the first non-null result is
	/// returned.
	/// </summary>
	private byte[] ReadSubnodeData(AddressPair address, NodeId nodeId)
	{
		BlockLocator locator = store.GetItem(address);
		IStorageRecord node = store.LoadPageNode(locator);
		if (node.Header == (BorderStyle)3)
		{
			RecordTable recordTable = (RecordTable)node;
			foreach (StreamLayout entry in recordTable.GetEntries())
			{
				if (entry.Header.Id() != nodeId.Id())
				{
					continue;
				}
				BlockLocator entryLocator = store.GetItem(entry.FirstRegion);
				IStorageRecord entryNode = store.LoadPageNode(entryLocator);
				BorderStyle kind = entryNode.Header;
				switch (kind)
				{
				case 0:
					return ((DataBlock)entryNode).Data;
				case (BorderStyle)1:
				case (BorderStyle)2:
					return CollectBlockData(entryNode);
				}
			}
			return null;
		}
		if (node.Header != (BorderStyle)4)
		{
			return null;
		}
		ArchiveIndex index = (ArchiveIndex)node;
		foreach (SectionEntry section in index.Entries)
		{
			byte[] data = ReadSubnodeData(section.Reference, nodeId);
			if (data != null)
			{
				return data;
			}
		}
		return null;
	}

	/// <summary>
	/// Kind 1 joins its leaf data blocks in child order, and kind 2 recurses into each child and
	/// joins the results. Any other kind returns null.
	/// </summary>
	private byte[] CollectBlockData(IStorageRecord node)
	{
		byte[] block = null;
		byte[] result = null;
		BorderStyle kind = node.Header;
		switch (kind)
		{
		case (BorderStyle)1:
		{
			BlockBuilder builder = (BlockBuilder)node;
			foreach (AddressPair child in builder.qza())
			{
				BlockLocator locator = store.GetItem(child);
				IStorageRecord childNode = store.LoadPageNode(locator);
				if (childNode.Header == 0)
				{
					block = ((DataBlock)childNode).Data;
				}
				if (result != null)
				{
					result = ByteUtil.voj(result, block);
				}
				else
				{
					result = block;
				}
			}
			return result;
		}
		case (BorderStyle)2:
		{
			BlockPage page = (BlockPage)node;
			foreach (AddressPair child in page.Blocks())
			{
				BlockLocator locator = store.GetItem(child);
				IStorageRecord childNode = store.LoadPageNode(locator);
				block = CollectBlockData(childNode);
				if (result != null)
				{
					result = ByteUtil.voj(result, block);
				}
				else
				{
					result = block;
				}
			}
			return result;
		}
		default:
			return null;
		}
	}

	/// <summary>
	/// Parses the definition entry. Byte 1 and the uints at offsets 10 and 14 go to the
	/// constructor. Four ushorts at offsets 2, 4, 6 and 8 become group offsets 0 to 3. Column i is
	/// the 8-byte value at 22 + i * 8, so column 2 starts at offset 38.
	/// </summary>
	private TableDefinition ReadTableDefinition(PropertyTag key)
	{
		byte[] data = nodeRecord.ReadEntry(key);
		TableDefinition definition = new TableDefinition(data[1], BitConverter.ToUInt32(data, 10), BitConverter.ToUInt32(data, 14));
		definition.GroupOffsets()[0] = BitConverter.ToUInt16(data, 2);
		definition.GroupOffsets()[1] = BitConverter.ToUInt16(data, 4);
		definition.GroupOffsets()[2] = BitConverter.ToUInt16(data, 6);
		definition.GroupOffsets()[3] = BitConverter.ToUInt16(data, 8);
		for (int i = 0; i < definition.ColumnCount(); i++)
		{
			definition.Columns()[i] = new ChildNodeEntry(BitConverter.ToUInt64(data, 22 + i * 8));
		}
		return definition;
	}

	/// <summary>
	/// Steps through the block in rowSize strides, comparing each row's first 4 bytes with rowId.
	/// It stops with null when fewer than rowSize bytes remain. In an 8176-byte block of 100-byte
	/// rows, it checks offsets 0 to 8000 and stops at 8100.
	/// </summary>
	private byte[] FindRowInBlock(DataBlock block, uint rowId)
	{
		if (block == null)
		{
			return null;
		}
		byte[] row = new byte[rowSize];
		byte[] data = block.Data;
		uint offset = 0u;
		if (rowSize > data.Length)
		{
			return null;
		}
		while (offset < data.Length)
		{
			if (data.Length - offset < rowSize)
			{
				return null;
			}
			if (ReadUInt32(data, (int)offset) == rowId)
			{
				Buffer.BlockCopy(data, (int)offset, row, 0, rowSize);
				return row;
			}
			offset += rowSize;
		}
		return null;
	}

	/// <summary>
	/// Only children whose Header is 0 (data blocks) are searched. Other children are skipped.
	/// </summary>
	private byte[] FindRowInBuilder(BlockBuilder builder, uint rowId)
	{
		if (builder == null)
		{
			return null;
		}
		foreach (AddressPair child in builder.qza())
		{
			IStorageRecord node = store.LoadPageNode(store.GetItem(child));
			if (node.Header != 0)
			{
				continue;
			}
			byte[] row = FindRowInBlock(node as DataBlock, rowId);
			if (row != null)
			{
				return row;
			}
		}
		return null;
	}

	/// <summary>
	/// Only children whose Header is 1 are searched, each through FindRowInBuilder.
	/// </summary>
	private byte[] FindRowInPage(BlockPage page, uint rowId)
	{
		if (page == null)
		{
			return null;
		}
		foreach (AddressPair child in page.Blocks())
		{
			IStorageRecord node = store.LoadPageNode(store.GetItem(child));
			if (node.Header != (BorderStyle)1)
			{
				continue;
			}
			byte[] row = FindRowInBuilder(node as BlockBuilder, rowId);
			if (row != null)
			{
				return row;
			}
		}
		return null;
	}

	/// <summary>
	/// An archive index recurses into each section. A record table searches each entry's
	/// FirstRegion by node kind. The first match wins.
	/// </summary>
	private byte[] FindRowInTree(uint rowId, AddressPair address)
	{
		IStorageRecord node = store.LoadPageNode(store.GetItem(address));
		BorderStyle kind = node.Header;
		if (kind == (BorderStyle)4)
		{
			ArchiveIndex index = (ArchiveIndex)node;
			foreach (SectionEntry section in index.Entries)
			{
				byte[] found = FindRowInTree(rowId, section.Reference);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
		if (kind != (BorderStyle)3)
		{
			return null;
		}
		RecordTable recordTable = (RecordTable)node;
		byte[] row = null;
		foreach (StreamLayout entry in recordTable.GetEntries())
		{
			IStorageRecord entryNode = store.LoadPageNode(store.GetItem(entry.FirstRegion));
			switch (entryNode.Header)
			{
			case 0:
				row = FindRowInBlock(entryNode as DataBlock, rowId);
				if (row != null)
				{
					return row;
				}
				break;
			case (BorderStyle)1:
				row = FindRowInBuilder(entryNode as BlockBuilder, rowId);
				if (row != null)
				{
					return row;
				}
				break;
			case (BorderStyle)2:
				row = FindRowInPage(entryNode as BlockPage, rowId);
				if (row != null)
				{
					return row;
				}
				break;
			}
		}
		return null;
	}

	/// <summary>
	/// Offsets are absolute positions in the chunk buffer, starting at the entry's offset and
	/// advancing one row at a time until the entry's length is used up.
	/// </summary>
	private byte[] FindRowInEntry(uint rowId, PropertyTag tag)
	{
		NodeRecord.ByteRange range = nodeRecord.LocateEntry(tag);
		ushort size = table.GroupOffsets()[3];
		uint offset = range.Offset;
		byte[] row = new byte[size];
		while (offset < range.Offset + range.Length)
		{
			if (ReadUInt32(range.Chunk.GetBuffer(), (int)offset) == rowId)
			{
				Buffer.BlockCopy(range.Chunk.GetBuffer(), (int)offset, row, 0, size);
				return row;
			}
			offset += size;
		}
		return null;
	}

	private uint ReadUInt32(byte[] data, int offset)
	{
		return BitConverter.ToUInt32(data, offset);
	}
}
