/*
 * Holds a property table as a sorted map from combined id to property items, filled either by
 * reading stored entries through a page file or from a supplied definition that is laid out for
 * writing. When reading, Initialize walks the index entries and EncodeNode turns each 32-bit value
 * into bytes by its type code: inline, a heap item read from the file part's source, or a sub-node
 * found by ReadSubNode and ReadChain. Multi-value types are then split by getChildren. When
 * writing, the definition constructor appends values to an allocation table, puts large and object
 * values into blocks recorded in the entry table, and finally stores the lookup table through
 * TryUpdateValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal class PackWriter
{
	private readonly BTreeIndex m_FilePart;
	/// <summary>
	/// Set only by the three-argument constructor; when present, its MiniFat reference replaces the
	/// node entry's Next as the root for sub-node lookups.
	/// </summary>
	private readonly StreamSet m_StreamOffsets;
	private readonly BlockTreeReader m_AllocationTable;
	/// <summary>
	/// Keyed by the combined property id and type, so Values comes out in the order given by this
	/// comparer.
	/// </summary>
	private readonly SortedList<Int64, PropertyItem> m_Streams = new SortedList<Int64, PropertyItem>(Comparers.CreateLongComparer());
	/// <summary>
	/// Collects the sub-node entries created while writing, including exported embedded messages.
	/// </summary>
	private readonly EntryTable m_EntryTable = new EntryTable();

	/// <summary>
	/// Without a header, sub-node values are later found through the Next reference of the node
	/// entry.
	/// </summary>
	public PackWriter(BTreeIndex filePart, PageFile loader)
	{
		m_FilePart = filePart;
		Initialize(loader);
	}

	public PackWriter(PropertyTable definition, PstStore writer)
	{
		// Streams
		m_Streams = new SortedList<Int64, PropertyItem>(Comparers.CreateLongComparer());
		m_EntryTable = new EntryTable();

		// Allocation table
		m_AllocationTable = new BlockTreeReader(NodeKind2.PropertyContext, writer.InnerStore);
		// Reserves 8 bytes per definition entry as the first value, so the lookup table built
		// below can be stored later through TryUpdateValue.
		m_AllocationTable.AppendValue(new Byte[8 * definition.Count]);

		foreach (PropertyItem item in definition.Values)
		{
			// Where two items share a RawId, the first one is kept and the rest are dropped.
			if (!m_Streams.ContainsKey(item.RawId))
			{
				m_Streams.Add(item.RawId, item);
			}
		}

		// Create the stream location lookup table.
		using (MemoryStream tableStream = new MemoryStream())
		{
			BinaryWriter tableWriter = new BinaryWriter(tableStream);
			foreach (PropertyItem stream in m_Streams.Values)
			{
				// Items with no bytes get no row in the lookup table.
				if (stream.Bytes == null)
				{
					continue;
				}

				tableWriter.Write((UInt16)stream.PropertyId);
				tableWriter.Write((UInt16)stream.Kind);
				switch (GetStreamColor(stream.Kind, stream.Bytes.Length))
				{
					case ValueKind2.Inline:
						// Inline values store their first four bytes in the row itself, so Bytes
						// must hold at least four bytes or ToUInt32 throws.
						tableWriter.Write(BitConverter.ToUInt32(stream.Bytes, 0));
						break;
					case ValueKind2.Fixed:
					case ValueKind2.Heap:
						// An empty value gets a zero reference instead of an allocation.
						if (stream.Bytes.Length != 0)
						{
							PropertyTag valueTag = m_AllocationTable.AppendValue(stream.Bytes);
							tableWriter.Write(valueTag.RawValue);
						}
						else
						{
							tableWriter.Write(0);
						}
						break;
					case ValueKind2.SubNode:
						EmbeddedStreamProperty dataStream = null;
						ExtendedCodeKind idKind;
						// Only type 13 can be an embedded message or object; other sub-node
						// values, such as heap types over 1000 bytes, get Internal ids.
						if (stream.Kind != 13)
						{
							idKind = ExtendedCodeKind.Internal;
						}
						else
						{
							dataStream = stream as EmbeddedStreamProperty;
							if (dataStream != null && dataStream.IsMessage())
							{
								idKind = ExtendedCodeKind.NormalMessage;
							}
							else
							{
								idKind = ExtendedCodeKind.EmbeddedObject;
							}
						}

						if (idKind == ExtendedCodeKind.NormalMessage)
						{
							OutlookMessage message = OutlookMessage.Open(dataStream);
							StreamSet exported = writer.ExportEntries(message);
							m_EntryTable.AddItem(exported);
							// Packs the byte length into the high 32 bits and the exported start
							// id below it, e.g. length 500 with id 0x21 gives 0x000001F400000021.
							PropertyTag messageTag = m_AllocationTable.AppendValue(BitConverter.GetBytes((UInt64)stream.Bytes.Length << 32 | exported.Start.Packed));
							tableWriter.Write(messageTag.RawValue);
							break;
						}

						BlockEntry block;
						// Up to 8176 bytes fit a single block with its own locator record; above
						// 8347696 BlockChainWriter builds the chain, and sizes in between use
						// BlockChain.
						if (stream.Bytes.Length <= 8176)
						{
							block = writer.InnerStore.AppendBlock((Byte[])stream.Bytes.Clone(), true);
							writer.InnerStore.StoreNode(new LocatorRecord(block, (UInt16)stream.Bytes.Length, (UInt16)2));
						}
						else if (stream.Bytes.Length > 8347696)
						{
							block = BlockChainWriter.Build(stream.Bytes, writer.InnerStore);
						}
						else
						{
							block = BlockChain.CreateChain(stream.Bytes, writer.InnerStore);
						}

						// The current id is taken before the counter is raised, so the next
						// sub-node of this kind gets a fresh id.
						NodeId nodeId = writer.InnerStore.CurrentId(idKind);
						writer.InnerStore.IncrementCounter(idKind);
						m_EntryTable.AddItem(new StreamSet(nodeId.Packed, block.Block.RawValue, 0ul, writer.Encryption));
						if (stream.Kind != 13)
						{
							tableWriter.Write(nodeId.Packed);
						}
						else
						{
							PropertyTag objectTag = m_AllocationTable.AppendValue(BitConverter.GetBytes((UInt64)stream.Bytes.Length << 32 | nodeId.Packed));
							tableWriter.Write(objectTag.RawValue);
						}
						break;
					default:
						break;
				}
			}

			// Flushing first makes ToArray include every row written through the BinaryWriter.
			tableWriter.Flush();
			m_AllocationTable.TryUpdateValue(new PropertyTag(64u), tableStream.ToArray());
		}
	}

	/// <summary>
	/// With a header given, its MiniFat reference is used as the sub-node root instead of the node
	/// entry's Next.
	/// </summary>
	public PackWriter(BTreeIndex filePart, StreamSet offset, PageFile loader)
	{
		m_StreamOffsets = offset;
		m_FilePart = filePart;
		Initialize(loader);
	}

	#region Accessors
	internal StreamSet Header
	{
		get
		{
			return m_StreamOffsets;
		}
	}

	internal IList<PropertyItem> Values
	{
		get
		{
			return m_Streams.Values;
		}
	}

	internal EntryTable IndexTable
	{
		get
		{
			return m_EntryTable;
		}
	}
	#endregion Accessors

	/// <summary>
	/// Sorts the type code into a storage kind, then reads the value that way; the fixed types
	/// return null when the value's node kind is nonzero, and Initialize skips those entries unless
	/// they carry the empty-value id.
	/// </summary>
	public Byte[] EncodeNode(UInt16 type, UInt32 value, PageFile loader)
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
				if ((Int32)new NodeId(value).NodeKind != 0)
				{
					return null;
				}
				kind = ValueKind2.Fixed;
				break;
			default:
				if ((Int32)new NodeId(value).NodeKind == 0)
				{
					kind = ValueKind2.Heap;
				}
				else
				{
					kind = ValueKind2.SubNode;
				}
				break;
		}

		switch (kind)
		{
			case ValueKind2.Inline:
				// Inline values become 8 little-endian bytes, e.g. value 5 gives 05 followed by
				// seven zero bytes.
				return BitConverter.GetBytes((Int64)value);
			case ValueKind2.Fixed:
			case ValueKind2.Heap:
				return m_FilePart.Source.ReadItem(new PropertyTag(value));
			default:
				NodeId streamId = new Decoder2(value).ToNodeId();
				// The sub-node tree belongs to the node that the file part's source was read from.
				EntryRecord2 entry = loader.FindEntry(m_FilePart.Source.GetNodeId());
				BlockReference location;
				if (m_StreamOffsets == null)
				{
					location = entry.Next;
				}
				else
				{
					location = m_StreamOffsets.MiniFat;
				}
				return this.ReadSubNode(location, streamId, loader);
		}
	}

	public BlockEntry Root()
	{
		return m_AllocationTable.FlushBlock();
	}

	public PropertyItem FindEntry(Int64 id)
	{
		if (m_Streams.ContainsKey(id) == false)
		{
			return null;
		}
		return m_Streams[id];
	}

	/// <summary>
	/// The write-side counterpart of EncodeNode's sorting, but driven by size: a type outside the
	/// listed codes goes to the heap at up to 1000 bytes, so 800 bytes lands on the heap and 1200
	/// bytes in a sub-node.
	/// </summary>
	private static ValueKind2 GetStreamColor(Int32 streamType, Int32 size)
	{
		switch (streamType)
		{
			case 2:
			case 3:
			case 4:
			case 10:
			case 11:
				return ValueKind2.Inline;
			case 5:
			case 6:
			case 7:
			case 20:
			case 64:
			case 72:
				return ValueKind2.Fixed;
			case 13:
				// Object values always go into their own sub-node.
				return ValueKind2.SubNode;
			default:
				if (size <= 1000)
				{
					return ValueKind2.Heap;
				}
				else
				{
					return ValueKind2.SubNode;
				}
		}
	}

	/// <summary>
	/// Depth-first search of the sub-node tree: a leaf compares packed ids and returns the block
	/// data or the joined chain, while an intermediate node recurses into each section until one
	/// returns bytes, and null means no match.
	/// </summary>
	private Byte[] ReadSubNode(BlockReference rootStreamLocation, NodeId streamId, PageFile loader)
	{
		LocatorRecord rootRecord = loader.FindRecord(rootStreamLocation);
		Chunk rootStreamLocationPart = loader.ReadNode(rootRecord);

		if (rootStreamLocationPart.Kind == FilterOperator.SubnodeLeaf)
		{
			EntryTable leaf = rootStreamLocationPart as EntryTable;
			foreach (StreamSet dataStreamLocationPart in leaf.Items)
			{
				if (dataStreamLocationPart.Start.Packed != streamId.Packed)
				{
					continue;
				}

				LocatorRecord dataRecord = loader.FindRecord(dataStreamLocationPart.Fat);
				Chunk reader = loader.ReadNode(dataRecord);
				switch (reader.Kind)
				{
					case FilterOperator.Data:
						StorageBlock dataReader = reader as StorageBlock;
						return dataReader.Data;
					case FilterOperator.XBlock:
					case FilterOperator.XXBlock:
						return this.ReadChain(reader, loader);
					default:
						break;
				}
			}
			return null;
		}

		if (rootStreamLocationPart.Kind == FilterOperator.SubnodeIntermediate)
		{
			Collection2 sections = rootStreamLocationPart as Collection2;
			foreach (SectionPair section in sections.Sections)
			{
				Byte[] children = this.ReadSubNode(section.Sequence, streamId, loader);
				if (children != null)
				{
					return children;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// An XBlock joins its data blocks in listed order, and an XXBlock calls this method on each
	/// child and joins those results.
	/// </summary>
	private Byte[] ReadChain(Chunk chunk, PageFile loader)
	{
		Byte[] result = null;
		Byte[] lastResult = null;

		if (chunk.Kind == FilterOperator.XBlock)
		{
			BlockChain chain = chunk as BlockChain;
			foreach (BlockReference offset in chain.Blocks)
			{
				LocatorRecord blocks = loader.FindRecord(offset);
				Chunk reader = loader.ReadNode(blocks);
				if (reader.Kind == FilterOperator.Data)
				{
					StorageBlock dataReader = reader as StorageBlock;
					result = dataReader.Data;
				}

				if (null != lastResult)
				{
					lastResult = ByteUtil.Concat(lastResult, result);
				}
				else
				{
					lastResult = result;
				}
			}
			return lastResult;
		}

		if (chunk.Kind == FilterOperator.XXBlock)
		{
			BlockChainWriter tree = chunk as BlockChainWriter;
			foreach (BlockReference offset in tree.Entries)
			{
				LocatorRecord blocks = loader.FindRecord(offset);
				Chunk reader = loader.ReadNode(blocks);
				result = this.ReadChain(reader, loader);

				if (null != lastResult)
				{
					lastResult = ByteUtil.Concat(lastResult, result);
				}
				else
				{
					lastResult = result;
				}
			}
			return lastResult;
		}

		return null;
	}

	private void Initialize(PageFile loader)
	{
		// Each entry gives the property id as its amount and a payload whose first two bytes are
		// the type and next four the value, so the payload needs at least six bytes.
		foreach (ValueEntry entry in m_FilePart.EnumerateEntries(m_FilePart.Header.UserRoot))
		{
			UInt16 propertyId = Convert.ToUInt16(entry.GetAmount());
			UInt16 streamType = BitConverter.ToUInt16((Byte[])entry.GetPayload(), 0);
			UInt32 streamValue = BitConverter.ToUInt32((Byte[])entry.GetPayload(), 2);
			Int64 streamID = ByteUtil.MakeId(propertyId, streamType);
			Byte[] streamData = this.EncodeNode(streamType, streamValue, loader);
			if (streamData != null)
			{
				// SortedList.Add throws on a duplicate id, so two entries with the same id and
				// type stop the load.
				m_Streams.Add(streamID, (streamType == 4354
					|| streamType == 4127
					|| streamType == 4126)
						? this.AssociatedStream(streamID, streamData)
						: new PropertyItem(streamID, streamData));
			}
			else if (streamID == Constants.EmptyValueId)
			{
				m_Streams.Add(streamID, new PropertyItem(streamID, new Byte[0]));
			}
		}
	}

	/// <summary>
	/// The low 16 bits of the combined id are the type; the item keeps the split parts and gets as
	/// data a list of part sizes.
	/// </summary>
	private PropertyItem AssociatedStream(Int64 streamID, Byte[] streamData)
	{
		Int32 streamType = (Int32)(streamID & 0x0000FFFF);

		IList offsetList = this.getChildren(streamData, streamType);

		PropertyItem stream = new PropertyItem(streamID, offsetList);

		Byte[] sizeList = null;

		if (streamType == 4354)
		{
			// Create a byte[] based on the sizes of each segment...
			foreach (Byte[] offsetData in offsetList)
			{
				Byte[] pos = new Byte[8];
				// Binary parts get 8 bytes each with the length in the first four, e.g. parts of 3
				// and 10 bytes give 03 00 00 00 00 00 00 00 0A 00 00 00 00 00 00 00.
				Buffer.BlockCopy(BitConverter.GetBytes(offsetData.Length), 0, pos, 0, 4);
				sizeList = ByteUtil.Concat(sizeList, pos);
			}
		}
		else if (streamType == 4127 || streamType == 4126)
		{
			foreach (String name in offsetList)
			{
				Byte[] temp;
				if (streamType == 4127)
				{
					// Sizes are re-measured after encoding: "ab" counts 4 bytes as Unicode, or 3
					// as ASCII with its added terminator.
					temp = Encoding.Unicode.GetBytes(name);
				}
				else
				{
					temp = Encoding.ASCII.GetBytes(name + "\0");
				}
				sizeList = ByteUtil.Concat(sizeList, BitConverter.GetBytes(temp.Length));
			}
		}

		// With no parts, sizeList stays null.
		stream.SetData(sizeList);

		return stream;
	}

	/// <summary>
	/// Layout is a UInt32 count, then one UInt32 offset per part measured from the start of the
	/// data, and each part runs to the next offset or to the end. For example, 20 bytes with count
	/// 2 and offsets 12 and 16 give parts [12,16) and [16,20).
	/// </summary>
	private IList getChildren(Byte[] streamData, Int32 streamType)
	{
		IList values = null;
		switch (streamType)
		{
			case 4126:
			case 4127:
				values = new List<String>();
				break;
			case 4354:
				values = new List<Byte[]>();
				break;
		}

		UInt32 entries = BitConverter.ToUInt32(streamData, 0);
		// Ensures the offset table fits after the count; data shorter than four bytes already
		// throws in ToUInt32.
		if (entries > (UInt32)((streamData.Length - 4) / 4))
		{
			throw new InvalidDataException("Multi-value entry count exceeds the property data size.");
		}
		UInt32[] offsets = new UInt32[(Int64)entries];
		for (Int32 i = 0; i < entries; i++)
		{
			offsets[i] = BitConverter.ToUInt32(streamData, 4 + 4 * i);
		}

		for (Int32 i = 0; i < entries; i++)
		{
			Int32 end;
			if (i == entries - 1)
			{
				end = streamData.Length;
			}
			else
			{
				end = (Int32)offsets[i + 1];
			}
			// Rejects parts that start past the end, run backwards, or end past the data.
			if (offsets[i] > streamData.Length || end < offsets[i] || end > streamData.Length)
			{
				throw new InvalidDataException("Multi-value entry offset lies outside the property data.");
			}
			UInt32 length = (UInt32)end - offsets[i];
			Byte[] entryData = new Byte[(Int64)length];
			Buffer.BlockCopy(streamData, (Int32)offsets[i], entryData, 0, (Int32)length);
			switch (streamType)
			{
				case 4126:
					values.Add(Encoding.ASCII.GetString(entryData));
					break;
				case 4127:
					values.Add(Encoding.Unicode.GetString(entryData));
					break;
				case 4354:
					values.Add(entryData);
					break;
			}
		}
		return values;
	}
}
