/*
 * Parses a run of drawing-object records from m_stream into shape objects stored in a CellBuffer.
 * ReadRecords reads records 60 and 236 and joins their payloads. When a record 93 follows,
 * DecodeKind maps its kind byte and CreateShape builds the matching node type. ParseShapeRecords
 * fills that node from the drawing data, and helpers read the text, list, table or axis data that
 * trails it. Open groups sit on the m_groups stack: NormalizeGroupChild attaches each finished
 * shape to the innermost one and, when a group's byte counter reaches zero, rescales its children
 * to a 4000-unit range and pops it. LoadNextChunk refreshes m_data and m_dataLength, and most
 * readers seek back two bytes when the next code is not one they handle, leaving that record for
 * the caller.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal partial class RecordParser3
{
	#region Fields
	/// <summary>
	/// Chunk reader; LoadNextChunk has it advance on m_stream and copies its bytes and length into
	/// m_data and m_dataLength.
	/// </summary>
	private ByteReader m_reader;
	/// <summary>
	/// Two-byte scratch buffer passed to every ReadUInt16 call on m_stream.
	/// </summary>
	private byte[] m_buffer;
	private ByteStreamReader m_stream;
	/// <summary>
	/// Code of the most recently read record; every reader overwrites it, so only the latest read
	/// is meaningful.
	/// </summary>
	private ushort m_recordCode;
	/// <summary>
	/// Payload of the chunk last loaded by LoadNextChunk; m_dataLength is a ushort, so chunk
	/// lengths never exceed 65535.
	/// </summary>
	private byte[] m_data;
	private ushort m_dataLength;
	private Workbook2 m_workbook;
	private WorkbookContext m_context;
	/// <summary>
	/// Receives parsed shapes; built from a header in ReadRecords, or taken from m_context.arfy()
	/// when no header came first.
	/// </summary>
	private CellBuffer m_cellBuffer;
	/// <summary>
	/// Either a SheetModel or a WorkbookContext; IsOwnerRecord and SetCellBuffer branch on which
	/// one it is.
	/// </summary>
	private object m_owner;
	/// <summary>
	/// Set only when the area lookup in ReadRecords yields a non-null area; CreateShape case 20
	/// uses the area to drop matching shapes.
	/// </summary>
	private bool m_hasArea;
	private AreaReference m_area;
	/// <summary>
	/// Stack of open ContainerNode groups, innermost last; created lazily and shared by
	/// ReadRecords, ParseShapeRecords, NormalizeGroupChild and the recursive CreateShape calls.
	/// </summary>
	private ArrayList m_groups;
	#endregion

	#region Constructors
	internal RecordParser3(ByteReader reader, ByteStreamReader stream, Workbook2 workbook, WorkbookContext context, object owner)
	{
		m_reader = reader;
		m_stream = stream;
		m_buffer = new byte[2];
		m_context = context;
		m_workbook = workbook;
		m_owner = owner;
	}
	#endregion

	#region Properties
	/// <summary>
	/// True only for a SheetModel owner; in that case objects are not registered with m_context,
	/// and record 61456 is read as four Int32 values instead of eight UInt16 values.
	/// </summary>
	internal bool IsOwnerRecord()
	{
		return m_owner is SheetModel;
	}
	#endregion

	/// <summary>
	/// Expects the caller to have just consumed the current record code; the two-byte seek back
	/// lets the loop read that code again. Returns with the stream positioned on the first record
	/// it does not handle.
	/// </summary>
	internal void ReadRecords()
	{
		byte[] pending = null;
		if (m_groups == null)
		{
			m_groups = new ArrayList();
		}
		m_stream.SeekRelative(-2);
		m_hasArea = false;
		m_area = null;
		if (!IsOwnerRecord())
		{
			// The area lookup runs only for non-sheet owners.
			CellFormulaSource source = m_workbook.fef().zui(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1), m_context.argb());
			if (source != null)
			{
				m_area = source.tbr();
				if (m_area != null)
				{
					m_hasArea = true;
				}
			}
		}
		while (true)
		{
			m_recordCode = m_stream.ReadUInt16(m_buffer);
			ushort code = m_recordCode;
			// Code 127 is skipped as a block: the Int32 at offset 4 gives a total, and the first
			// chunk's bytes past offset 4 count toward it. Example: total 100 with a 40-byte chunk
			// leaves 64, so one following record of size 64 is skipped. Only each record's size is
			// subtracted, not its 4-byte header.
			if (code == 127)
			{
				LoadNextChunk();
				int total = BitConverter.ToInt32(m_data, 4);
				int remaining = total - (m_dataLength - 4);
				while (remaining > 0)
				{
					m_recordCode = m_stream.ReadUInt16(m_buffer);
					int size = m_stream.ReadUInt16(m_buffer);
					m_stream.SeekRelative(size);
					remaining -= size;
				}
				continue;
			}
			// Any code other than 60 or 236 ends the run; seeking back two bytes leaves that code
			// for the caller.
			if (code != 60 && code != 236)
			{
				m_stream.SeekRelative(-2);
				return;
			}
			LoadNextChunk();
			int offset = 0;
			// Bytes 2 and 3 equal to 2 and 240 mark a header chunk. The count is the Int16 at
			// offset 8 shifted right by 4 (0x0130 gives 19), and the workbook's stored maximum
			// from nbg().pow() is raised when the count exceeds it.
			if (m_data[2] == 2 && m_data[3] == 240)
			{
				int shapeCount = BitConverter.ToInt16(m_data, offset + 8) >> 4;
				m_cellBuffer = new CellBuffer(m_workbook, m_context, m_workbook.fhb(), m_owner, shapeCount);
				if (shapeCount > m_workbook.fhb().nbg().pow())
				{
					m_workbook.fhb().nbg().pot((ushort)shapeCount);
				}
				SetCellBuffer(m_cellBuffer);
				// Skips the first 16 bytes to reach two Int32 values at offsets 16 and 20, then
				// skips those 8 bytes as well.
				offset += 16;
				m_cellBuffer.atfb().avme().axvq(BitConverter.ToInt32(m_data, offset));
				m_cellBuffer.atfb().avme().axvs(BitConverter.ToInt32(m_data, offset + 4));
				offset += 8;
				ushort recordType;
				// Walks the records that follow: type at offset+2, Int32 length at offset+4. Type
				// 61443 skips its own 8-byte header plus the whole next record and ends the loop.
				// Type 61728 is copied, header included, into avmn. Any other type is skipped
				// after its length is checked.
				do
				{
					recordType = BitConverter.ToUInt16(m_data, offset + 2);
					if (recordType == 61443)
					{
						offset += 8;
						offset += 8 + BitConverter.ToInt32(m_data, offset + 4);
					}
					else if (recordType == 61728)
					{
						byte[] colors = new byte[8 + CheckLength(m_data, offset + 8, BitConverter.ToInt32(m_data, offset + 4))];
						Array.Copy(m_data, offset, colors, 0, colors.Length);
						m_cellBuffer.atfb().avmf().avmn = colors;
						offset += colors.Length;
					}
					else
					{
						int recordLength = BitConverter.ToInt32(m_data, offset + 4);
						// Rejects negative lengths, and lengths for which offset + 8 + length
						// would overflow int.
						if (recordLength < 0 || recordLength > int.MaxValue - 8 - offset)
						{
							throw new ArgumentOutOfRangeException("recordLength");
						}
						offset += 8 + recordLength;
					}
				}
				while (recordType != 61443 && offset < m_dataLength);
			}
			// The header consumed the whole chunk, so the loop reads the next record.
			if (offset >= m_dataLength)
			{
				continue;
			}
			if (m_cellBuffer == null)
			{
				m_cellBuffer = m_context.arfy();
			}
			// Bytes 5 and 240 at offset start a block of Int32+8 bytes. CopyAcrossRecords copies
			// it even when it spans continuation chunks, stores it in whp, and ends ReadRecords.
			if (m_data[offset + 2] == 5 && m_data[offset + 3] == 240)
			{
				int storeSize = BitConverter.ToInt32(m_data, offset + 4) + 8;
				if (storeSize != 0)
				{
					byte[] store = new byte[storeSize];
					CopyAcrossRecords(0, offset, store, 0, storeSize);
					m_cellBuffer.atfb().avmi().whp = store;
				}
				return;
			}
			// The rest of the chunk becomes pending, and each further 60 or 236 chunk is appended.
			// Example: 30 pending bytes and a 50-byte chunk give an 80-byte buffer.
			pending = new byte[m_dataLength - offset];
			Array.Copy(m_data, offset, pending, 0, m_dataLength - offset);
			m_recordCode = m_stream.ReadUInt16(m_buffer);
			while (m_recordCode == 60 || m_recordCode == 236)
			{
				LoadNextChunk();
				byte[] joined = new byte[pending.Length + m_dataLength];
				Array.Copy(pending, 0, joined, 0, pending.Length);
				Array.Copy(m_data, 0, joined, pending.Length, (int)m_dataLength);
				pending = joined;
				m_recordCode = m_stream.ReadUInt16(m_buffer);
			}
			// The drawing data must be followed by record 93; the byte at offset 4 of that record
			// selects the shape kind.
			if (m_recordCode != 93)
			{
				m_stream.SeekRelative(-2);
				return;
			}
			LoadNextChunk();
			BorderSettings shape = CreateShape(pending, 0, DecodeKind(m_data[4]));
			// CreateShape returns null for a case-20 shape it filters out; such a shape is neither
			// added to the buffer nor attached to a group.
			if (shape != null)
			{
				m_cellBuffer.atez(shape, (Stream)null);
				NormalizeGroupChild(shape);
			}
		}
	}

	/// <summary>
	/// Every listed kind builds its node and fills it through ParseShapeRecords, with m_data, the
	/// record 93 payload, passed as the object data. ParseShapeRecords may return a different
	/// object (a ContainerNode or ColorItem), so shape is reassigned. A non-zero remaining length
	/// means the shape container runs past the joined data, so the trailing records are read from
	/// the stream.
	/// </summary>
	private BorderSettings CreateShape(byte[] data, int offset, NodeKind2 kind)
	{
		BorderSettings shape = null;
		int length;
		switch ((int)kind)
		{
			case 0:
			{
				ContainerNode group = new ContainerNode(m_cellBuffer);
				shape = group;
				shape = ParseShapeRecords(out length, shape, data, 0, m_data);
				return shape;
			}
			case 1:
			{
				ShapeProperties properties = new ShapeProperties(m_cellBuffer);
				shape = properties;
				shape = ParseShapeRecords(out length, shape, data, 0, m_data);
				return shape;
			}
			case 2:
			{
				ExtendedCell cell = new ExtendedCell(m_cellBuffer);
				shape = cell;
				shape = ParseShapeRecords(out length, shape, data, 0, m_data);
				if (length != 0)
				{
					ReadTextObject(shape, cell.fqm(), true);
				}
				return shape;
			}
			case 3:
			{
				LinkedFormatNode node = new LinkedFormatNode(m_cellBuffer);
				shape = node;
				shape = ParseShapeRecords(out length, shape, data, 0, m_data);
				if (length != 0)
				{
					ReadFollowingRecords(shape);
				}
				return shape;
			}
			case 4:
			{
				HeaderRecord header = new HeaderRecord(m_cellBuffer);
				shape = header;
				shape = ParseShapeRecords(out length, shape, data, 0, m_data);
				if (length != 0)
				{
					ReadTextObject(shape, header.fqm(), true);
				}
				return shape;
			}
			case 5:
			{
				// Besides registering the sheet, this kind runs a SheetRecordReader on the same
				// stream, so the sheet's own records are consumed before CreateShape returns.
				SheetModel sheet = new SheetModel(m_workbook.few(m_context.arez()), m_cellBuffer);
				if (!IsOwnerRecord())
				{
					m_context.arfa().off(sheet);
				}
				shape = sheet.apiw();
				shape = ParseShapeRecords(out length, shape, data, 0, m_data);
				MellaRio.Core.Converter.Spreadsheet.Excel2007.SheetRecordReader reader = new MellaRio.Core.Converter.Spreadsheet.Excel2007.SheetRecordReader(m_reader, m_stream, m_workbook, m_context);
				reader.ParseRecords(sheet);
				return shape;
			}
			case 6:
			{
				SheetBinding binding = new SheetBinding(m_cellBuffer);
				if (!IsOwnerRecord())
				{
					m_context.arew().mzs(binding);
				}
				shape = binding;
				shape = ParseShapeRecords(out length, shape, data, 0, m_data);
				if (length > 0)
				{
					ReadTextObject(shape, binding.fqm(), true);
				}
				return shape;
			}
			case 7:
			{
				ColorRecord2 record = new ColorRecord2(m_cellBuffer);
				shape = record;
				shape = ParseShapeRecords(out length, shape, data, 0, m_data);
				// Unlike kinds 2 and 4, the text object is read whatever remaining length
				// ParseShapeRecords returns.
				ReadTextObject(shape, record.fqm(), true);
				return shape;
			}
			case 8:
			{
				ColorItem item = new ColorItem(m_cellBuffer);
				shape = item;
				shape = ParseShapeRecords(out length, shape, data, 0, m_data);
				ReadTextRecords(item);
				// When IsValidEntry rejects the entries, the ColorItem is kept as is. Otherwise a
				// Descriptor copies the shape and its fnd() value, takes its place, and has its
				// string entries read by ReadStringTable.
				if (!IsValidEntry(shape))
				{
					if (!IsOwnerRecord())
					{
						m_context.aret().ahks(item);
					}
					return shape;
				}
				Descriptor descriptor = new Descriptor(m_cellBuffer);
				CopyOptions options = new CopyOptions(true);
				descriptor.flw(shape, options);
				descriptor.flw(shape.fnd());
				shape = descriptor;
				if (!IsOwnerRecord())
				{
					m_context.arex().zkx(descriptor);
				}
				descriptor.ajro(true);
				ReadStringTable(descriptor);
				return shape;
			}
			case 9:
			{
				LetRecord record = new LetRecord(m_cellBuffer);
				shape = record;
				shape = ParseShapeRecords(out length, shape, data, 0, m_data);
				return shape;
			}
			case 11:
			{
				LabelCell label = new LabelCell(m_cellBuffer);
				if (!IsOwnerRecord())
				{
					m_context.arer().lak(label);
				}
				shape = label;
				shape = ParseShapeRecords(out length, shape, data, 0, m_data);
				ReadTextObject(shape, label.fqm(), true);
				ReadPropertySet(label);
				return shape;
			}
			case 12:
			{
				PageCache cache = new PageCache(m_cellBuffer);
				shape = cache;
				shape = ParseShapeRecords(out length, shape, data, 0, m_data);
				ReadTextObject(shape, cache.fqm(), true);
				ReadListRecords(cache);
				return shape;
			}
			case 14:
			{
				ChildTable table = new ChildTable(m_cellBuffer);
				shape = table;
				shape = ParseShapeRecords(out length, shape, data, 0, m_data);
				ReadTextObject(shape, table.fqm(), true);
				return shape;
			}
			case 16:
			{
				ColumnRecord2 column = new ColumnRecord2(m_cellBuffer);
				shape = column;
				shape = ParseShapeRecords(out length, shape, data, 0, m_data);
				return shape;
			}
			case 17:
			{
				AndRecord2 record = new AndRecord2(m_cellBuffer);
				shape = record;
				shape = ParseShapeRecords(out length, shape, data, 0, m_data);
				return shape;
			}
			case 18:
			{
				AxisRecord axis = new AxisRecord(m_cellBuffer);
				shape = axis;
				shape = ParseShapeRecords(out length, shape, data, 0, m_data);
				ReadAxisRecords(axis);
				return shape;
			}
			case 19:
			{
				Cursor cursor = new Cursor(m_cellBuffer);
				shape = cursor;
				shape = ParseShapeRecords(out length, shape, data, 0, m_data);
				ReadTextObject(shape, cursor.fqm(), true);
				return shape;
			}
			case 20:
			{
				ContainerRecord container = new ContainerRecord(m_cellBuffer);
				shape = container;
				shape = ParseShapeRecords(out length, shape, data, 0, m_data);
				// Filtering applies only while no group is open. Example: with afra 3, afrc 2 and
				// afrd 5, bounds with zls 3, zlw 4, zlu 2 and zlx 4 pass every test (4 - 2 >= 1, 4
				// <= 6, 2 >= 2), so null is returned.
				if (m_area != null && m_hasArea && m_groups.Count == 0)
				{
					ShapeLimits bounds = shape.fng().ajtu();
					if (bounds.zls() == m_area.avnw().afra
						&& bounds.zlw() == m_area.avnw().afra + 1
						&& bounds.zlx() - bounds.zlu() >= 1
						&& bounds.zlx() <= m_area.avnw().afrd + 1
						&& bounds.zlu() >= m_area.avnw().afrc)
					{
						return null;
					}
				}
				ReadTableRecords(container);
				return shape;
			}
			case 25:
			{
				// This kind is built on m_context.ardt() rather than m_cellBuffer, and its
				// BorderSettings comes from cell.ackp().
				Cell4 cell = new Cell4(m_context.ardt());
				m_context.ardt().athx(cell);
				shape = cell.ackp();
				shape = ParseShapeRecords(out length, shape, data, 0, m_data);
				ReadTextObject(shape, cell.ackn(), true);
				return shape;
			}
			case 30:
			{
				DropRecord drop = new DropRecord(m_cellBuffer);
				shape = drop;
				shape = ParseShapeRecords(out length, shape, data, 0, m_data);
				if (length != 0)
				{
					ReadFollowingRecords(shape);
				}
				return shape;
			}
			// Unlisted kinds get a plain BorderSettings; no drawing records are parsed for them,
			// so m_groups is not touched.
			default:
				shape = new BorderSettings(m_cellBuffer, kind, (object)m_cellBuffer);
				return shape;
		}
	}

	/// <summary>
	/// A shape whose fny() is non-zero joins the innermost group. A kind-0 shape is itself the
	/// innermost group, so it joins the group below it. The walk then pops groups from the
	/// innermost outward and stops at the first one whose wio() counter is still non-zero. Each
	/// popped group has its children rescaled.
	/// </summary>
	private void NormalizeGroupChild(BorderSettings shape)
	{
		if (m_groups.Count == 0)
		{
			return;
		}
		int count = m_groups.Count;
		if ((int)shape.fny() != 0)
		{
			((ContainerNode)m_groups[count - 1]).wip(shape);
		}
		else
		{
			count--;
			if (count > 0)
			{
				((ContainerNode)m_groups[count - 1]).wip(shape);
			}
		}
		for (int index = count - 1; index >= 0; index--)
		{
			if (((ContainerNode)m_groups[index]).wio() != 0)
			{
				return;
			}
			ContainerNode group = (ContainerNode)m_groups[index];
			ArrayList children = group.wir();
			bool resized = false;
			double scaleX = 1d;
			double scaleY = 1d;
			// Child extents are measured only for groups without fnm() and with non-zero fou() and
			// foz(). The group grows only when a child reaches more than 10 units past its edge.
			// Example: acbv 0, acbw 100, child 30 + 90 = 120 > 110, so scaleX is 1.2 and acbw
			// becomes 120.
			if (!group.fnm() && group.fou() != 0 && group.foz() != 0)
			{
				int right = group.win().acbw + group.win().acbv;
				int bottom = group.win().acby + group.win().acbx;
				for (int child = 0; child < children.Count; child++)
				{
					BorderSettings item = (BorderSettings)children[child];
					int itemRight = item.fng().ajtu().zly() + item.fng().ajtu().zlv();
					if (itemRight > right)
					{
						right = itemRight;
					}
					int itemBottom = item.fng().ajtu().zlm() + item.fng().ajtu().zlt();
					if (itemBottom > bottom)
					{
						bottom = itemBottom;
					}
				}
				resized = right > group.win().acbw + group.win().acbv + 10 || bottom > group.win().acby + group.win().acbx + 10;
				if (resized)
				{
					double width = right - group.win().acbv;
					scaleX = width / group.win().acbw;
					double height = bottom - group.win().acbx;
					scaleY = height / group.win().acby;
					group.win().acbw = right - group.win().acbv;
					group.win().acby = bottom - group.win().acbx;
				}
			}
			// Each child value becomes a fraction of the group extent times 4000, rounded by
			// adding 0.5. Example: zlv 50, acbv 0, acbw 200 gives 1000. A negative result is
			// clamped to 0.
			for (int child = 0; child < children.Count; child++)
			{
				BorderSettings item = (BorderSettings)children[child];
				item.fng().ajtu().zlv((int)((double)(item.fng().ajtu().zlv() - group.win().acbv) / (double)group.win().acbw * 4000d + 0.5));
				if (item.fng().ajtu().zlv() < 0)
				{
					item.fng().ajtu().zlv(0);
				}
				item.fng().ajtu().zlo((int)((double)(item.fng().ajtu().zlt() - group.win().acbx) / (double)group.win().acby * 4000d + 0.5));
				item.fng().ajtu().zlu((int)((double)item.fng().ajtu().zly() / (double)group.win().acbw * 4000d + 0.5));
				item.fng().ajtu().zlx((int)((double)item.fng().ajtu().zlm() / (double)group.win().acby * 4000d + 0.5));
			}
			// The group's own fou() and foz() values grow by the same factors as its extent.
			if (resized && !group.fnm())
			{
				group.fnu((int)(group.fou() * scaleX));
				group.fpa((int)(group.foz() * scaleY));
			}
			m_groups.RemoveAt(index);
		}
	}

	/// <summary>
	/// Throws for values above 30 and for 10, 21 to 24 and 26 to 28. Value 13 is mapped to 6, so it
	/// is built as a SheetBinding. Other values are cast directly; a value with no case in
	/// CreateShape, such as 15, falls to the default branch.
	/// </summary>
	internal NodeKind2 DecodeKind(byte value)
	{
		if (value > 30 || value == 10 || (value >= 21 && value <= 24) || (value >= 26 && value <= 28))
		{
			throw new ArgumentException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11));
		}
		if (value == 13)
		{
			return (NodeKind2)6;
		}
		return (NodeKind2)value;
	}

	/// <summary>
	/// Cuts the payload into entries: type byte at offset, UInt16 length at offset+2, length + 4
	/// bytes per entry. A type-19 entry ends the split and takes the rest of the data. When its
	/// non-zero size ends exactly one byte before the data ends (offset 20, size 15, length 40: 15
	/// + 20 + 4 = 39), the following record-60 chunks are appended to it.
	/// </summary>
	internal ArrayList SplitRecords(byte[] data, int offset)
	{
		ArrayList result = new ArrayList();
		while (offset < data.Length)
		{
			byte type = data[offset];
			if (type == 19)
			{
				int size = BitConverter.ToUInt16(data, offset + 2);
				int available = data.Length - offset;
				if (size != 0 && size + 4 < available && size + offset + 4 == data.Length - 1)
				{
					ArrayList parts = new ArrayList();
					while (true)
					{
						m_recordCode = m_stream.ReadUInt16(m_buffer);
						if (m_recordCode != 60)
						{
							m_stream.SeekRelative(-2);
							break;
						}
						LoadNextChunk();
						// A chunk starting 15, 0, 4 or 2, 240 begins new drawing data, so the
						// stream is rewound over its 4-byte header and body and the join stops.
						if (m_dataLength > 4 && m_data[0] == 15 && m_data[1] == 0 && (m_data[2] == 4 || m_data[2] == 2) && m_data[3] == 240)
						{
							m_stream.SeekRelative(-(m_dataLength + 4));
							break;
						}
						parts.Add(m_data);
						available += m_dataLength;
					}
					byte[] joined = new byte[available];
					Array.Copy(data, offset, joined, 0, data.Length - offset);
					int position = data.Length - offset;
					for (int index = 0; index < parts.Count; index++)
					{
						byte[] part = (byte[])parts[index];
						Array.Copy(part, 0, joined, position, part.Length);
						position += part.Length;
					}
					result.Add(joined);
					return result;
				}
				byte[] rest = new byte[data.Length - offset];
				Array.Copy(data, offset, rest, 0, rest.Length);
				result.Add(rest);
				return result;
			}
			// Returns when the length field would start at or past the end of the data.
			if (offset + 2 >= data.Length)
			{
				return result;
			}
			int length = BitConverter.ToUInt16(data, offset + 2);
			byte[] block = new byte[length + 4];
			Array.Copy(data, offset, block, 0, block.Length);
			result.Add(block);
			offset += block.Length;
		}
		return result;
	}

	/// <summary>
	/// Finds the first type-9 entry: the result is true when its UInt16 at 2 minus (UInt16 at 4 +
	/// 2) equals 4. Example: 12 and 6 give 12 - 8 = 4, so true. Otherwise the result is bit 2 of
	/// byte 4 of the last type-8 entry before it. Without a type-9 entry the result is false.
	/// </summary>
	internal bool IsValidEntry(BorderSettings shape)
	{
		ArrayList entries = shape.fnh().mzw;
		bool flag = false;
		if (entries == null || entries.Count == 0)
		{
			return false;
		}
		for (int index = 0; index < entries.Count; index++)
		{
			byte[] entry = (byte[])entries[index];
			if (entry[0] == 9)
			{
				int size = BitConverter.ToUInt16(entry, 2);
				int length = BitConverter.ToUInt16(entry, 4) + 2;
				if (size - length != 4)
				{
					return flag;
				}
				return true;
			}
			if (entry[0] == 8 && entry.Length > 4)
			{
				flag = (entry[4] & 2) != 0;
			}
		}
		return false;
	}

	/// <summary>
	/// Types 0 and 7 are dropped. Type 8 sets the mode from byte 4, and a mode outside 0, 1, 3, 5,
	/// 8 and 9 returns at once, leaving mzw untouched. Type 9 is parsed, and every other type is
	/// kept and written back after the loop.
	/// </summary>
	internal void ReadStringTable(Descriptor descriptor)
	{
		ArrayList entries = descriptor.fnh().mzw;
		if (entries == null || entries.Count == 0)
		{
			return;
		}
		ArrayList kept = new ArrayList();
		for (int index = 0; index < entries.Count; index++)
		{
			byte[] entry = (byte[])entries[index];
			byte type = entry[0];
			if (type == 0 || type == 7)
			{
				continue;
			}
			if (type == 8)
			{
				descriptor.ajro(entry[4]);
				byte mode = descriptor.ajrp();
				if (mode == 0 || mode == 1 || mode == 3 || mode == 5 || mode == 8 || mode == 9)
				{
					continue;
				}
				return;
			}
			if (type != 9)
			{
				kept.Add(entry);
				continue;
			}
			int offset = 2;
			int size = BitConverter.ToUInt16(entry, offset);
			byte kind = descriptor.ajrp();
			// For mode 3, a marker two less than the size marks an external name. The link index
			// is the Int16 at 13, and the Int32 at 15 is a 1-based index into that link's
			// ExternalNames. An out-of-range link index returns without changes.
			if (kind == 3)
			{
				int marker = BitConverter.ToUInt16(entry, offset + 2);
				if (marker + 2 == size)
				{
					int linkIndex = BitConverter.ToInt16(entry, 13);
					int nameIndex = BitConverter.ToInt32(entry, 15);
					ReferenceCollection links = m_workbook.fem();
					if (links == null || links.Count == 0 || linkIndex >= links.Count || linkIndex < 0)
					{
						return;
					}
					ExternalLink link = links.GetItem(linkIndex);
					if (link.Path() != null)
					{
						string target = null;
						string sheet = null;
						link.SplitTarget(out target, out sheet);
						descriptor.ajrr(target);
						descriptor.ajro(sheet, true, false);
						descriptor.ajro(linkIndex);
					}
					FormulaRecord name = (FormulaRecord)link.ExternalNames()[nameIndex - 1];
					descriptor.ajru(name.CurrentIndex());
					return;
				}
				// A marker six less than the size falls through to the same string parse as modes
				// 0, 1, 5, 8 and 9.
				if (marker + 6 != size)
				{
					return;
				}
			}
			else if (kind != 0 && kind != 1 && kind != 5 && kind != 8 && kind != 9)
			{
				continue;
			}
			// The string starts at 18: a UInt16 character count, then a flag byte. A non-zero flag
			// means two bytes per character, so count 5 reads 10 bytes. The Int32 after the string
			// is read at the UInt16 from offset 4 plus 6.
			int next = BitConverter.ToUInt16(entry, offset + 2);
			offset = 18;
			int length = BitConverter.ToUInt16(entry, offset);
			if (entry[offset + 2] != 0)
			{
				descriptor.ajrr(Encoding.Unicode.GetString(entry, offset + 3, length * 2));
			}
			else
			{
				descriptor.ajrr(ArrayWriter.xwb(entry, offset + 3, length));
			}
			offset = next + 6;
			descriptor.ajru(BitConverter.ToInt32(entry, offset));
		}
		if (kept.Count > 0)
		{
			descriptor.fnh().mzw = kept;
		}
		else
		{
			descriptor.fnh().mzw = null;
		}
	}

	/// <summary>
	/// Type-8 entries count only when byte 2 is 2; their byte 4 sets the mode, and a mode outside
	/// 0, 1, 3, 8 and 9 stops the scan. A type-9 entry with a non-zero UInt16 at 4 is decoded by
	/// feb().lhu, using the UInt16 at 6 as the size.
	/// </summary>
	internal void ReadTextRecords(ColorItem item)
	{
		ArrayList entries = item.fnh().mzw;
		if (entries == null || entries.Count == 0)
		{
			return;
		}
		for (int index = 0; index < entries.Count; index++)
		{
			byte[] entry = (byte[])entries[index];
			byte type = entry[0];
			if (type == 8)
			{
				if (entry[2] != 2)
				{
					continue;
				}
				item.wgg(entry[4]);
				byte kind = item.wgx();
				if (kind != 0 && kind != 1 && kind != 3 && kind != 8 && kind != 9)
				{
					return;
				}
			}
			else if (type == 9)
			{
				int length = BitConverter.ToUInt16(entry, 4);
				if (length == 0)
				{
					continue;
				}
				int size = BitConverter.ToUInt16(entry, 6);
				item.fmw(m_workbook.feb().lhu(12, size, entry, 0, 0, false));
				// When the decoded text starts with the prefix checked here, only its first
				// character is removed.
				if (item.fra() != null && item.fra().StartsWith(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1)))
				{
					item.fmw(item.fra().Substring(1));
				}
			}
		}
	}

	internal void ReadPropertySet(LabelCell label)
	{
		ArrayList entries = label.fnh().mzw;
		if (entries == null || entries.Count == 0)
		{
			return;
		}
		ArrayList kept = new ArrayList();
		// Entries are walked from last to first, so kept ends up in reverse of the original order.
		// Type 0 is dropped.
		for (int index = entries.Count - 1; index >= 0; index--)
		{
			byte[] entry = (byte[])entries[index];
			byte type = entry[0];
			switch (type)
			{
				case 0:
					break;
				case 10:
				case 18:
				{
					// Mode values 0 to 2 become a SortKind; larger values are ignored. For type
					// 18, frh gets true when bit 0 of byte 10 is clear.
					byte mode = entry[4];
					if (mode <= 2)
					{
						label.fri((SortKind)mode);
					}
					if (entry[0] == 18)
					{
						label.frh((entry[10] & 1) == 0);
					}
					break;
				}
				case 20:
				{
					// Byte 4 gives the length, 0 to 255, of the data copied from offset 10.
					int size = entry[4];
					byte[] bytes = new byte[size];
					Array.Copy(entry, 10, bytes, 0, size);
					label.fpd(bytes);
					break;
				}
				default:
					kept.Add(entry);
					break;
			}
		}
		if (kept.Count > 0)
		{
			label.fnh().mzw = kept;
		}
		else
		{
			label.fnh().mzw = null;
		}
	}

	internal void ReadListRecords(PageCache cache)
	{
		ArrayList entries = cache.fnh().mzw;
		if (entries == null || entries.Count == 0)
		{
			return;
		}
		ArrayList kept = new ArrayList();
		// Walked in reverse like ReadPropertySet: types 0, 11 and 17 are dropped. For 10 and 18,
		// dirty is set when byte 4 is 1; for 18, locked is set when bit 0 of byte 10 is clear.
		for (int index = entries.Count - 1; index >= 0; index--)
		{
			byte[] entry = (byte[])entries[index];
			byte type = entry[0];
			switch (type)
			{
				case 0:
				case 11:
				case 17:
					break;
				case 10:
				case 18:
					cache.SetDirty(entry[4] == 1);
					if (entry[0] == 18)
					{
						cache.SetLocked((entry[10] & 1) == 0);
					}
					break;
				case 20:
				{
					int size = entry[4];
					byte[] bytes = new byte[size];
					Array.Copy(entry, 10, bytes, 0, size);
					cache.fpd(bytes);
					break;
				}
				default:
					kept.Add(entry);
					break;
			}
		}
		if (kept.Count > 0)
		{
			cache.fnh().mzw = kept;
		}
		else
		{
			cache.fnh().mzw = null;
		}
	}

	/// <summary>
	/// Nothing is parsed when zln() is true. Entries are walked in reverse; types 0 and 12 are
	/// dropped. Type 14 copies UInt16-at-4 bytes from offset 10. Type 19 sets the table's values.
	/// Other types are kept.
	/// </summary>
	internal void ReadTableRecords(ContainerRecord table)
	{
		if (table.fng().ajtu().zln())
		{
			return;
		}
		ArrayList entries = table.fnh().mzw;
		if (entries == null || entries.Count == 0)
		{
			return;
		}
		ArrayList kept = new ArrayList();
		for (int index = entries.Count - 1; index >= 0; index--)
		{
			byte[] entry = (byte[])entries[index];
			byte type = entry[0];
			if (type == 0 || type == 12)
			{
				continue;
			}
			int offset;
			if (type == 14)
			{
				offset = 4;
				int size = BitConverter.ToUInt16(entry, offset);
				offset += 6;
				byte[] bytes = new byte[size];
				Array.Copy(entry, offset, bytes, 0, size);
				table.fpd(bytes);
				continue;
			}
			if (type != 19)
			{
				kept.Add(entry);
				continue;
			}
			// With a zero formula size, the 1-based selection is at 8 (0 means none) and the flags
			// at 10: bit 3 clear gives swe(true), and bit 1 marks items. The value for swg is at
			// 16, and items start at 24.
			offset = 4;
			int formulaSize = BitConverter.ToUInt16(entry, offset);
			int count = entry[offset + 2];
			offset += 2;
			if (formulaSize != 0)
			{
				// When a formula is present, the number of formula bytes copied from offset 12 is
				// the count byte at 6.
				byte[] formula = new byte[count];
				Array.Copy(entry, offset + 6, formula, 0, count);
				table.swe(formula);
				offset += formulaSize;
			}
			offset += 2;
			int selected = BitConverter.ToUInt16(entry, offset) - 1;
			if (selected >= 0)
			{
				table.swe(selected);
			}
			table.swe((entry[offset + 2] & 8) == 0);
			bool hasItems = (entry[offset + 2] & 2) != 0;
			offset += 6;
			table.swg((int)BitConverter.ToUInt16(entry, offset + 2));
			offset += 6;
			offset += 4;
			// Item strings are read only when the flag marks items, there is no formula, the count
			// is non-zero and bytes remain.
			if (!hasItems || formulaSize != 0 || count == 0 || offset >= entry.Length)
			{
				continue;
			}
			ArrayList items = new ArrayList();
			for (int item = 0; item < count && offset < entry.Length; item++)
			{
				// Each item is a UInt16 length, a flag byte, then text: UTF-16 when the flag is
				// non-zero, ASCII otherwise. Example: length 3 with flag 0 advances 6 bytes.
				int length = BitConverter.ToUInt16(entry, offset);
				if (entry[offset + 2] != 0)
				{
					items.Add(Encoding.Unicode.GetString(entry, offset + 3, length * 2));
					offset += 3 + length * 2;
				}
				else
				{
					items.Add(Encoding.ASCII.GetString(entry, offset + 3, length));
					offset += 3 + length;
				}
			}
			table.svx = new string[items.Count];
			for (int item = 0; item < items.Count; item++)
			{
				table.svx[item] = (string)items[item];
			}
		}
		if (kept.Count > 0)
		{
			table.fnh().mzw = kept;
		}
		else
		{
			table.fnh().mzw = null;
		}
	}

	/// <summary>
	/// Copies UInt16-at-4 bytes, starting at offset 10, into the shape's fpd.
	/// </summary>
	private void ReadClientData(BorderSettings shape, byte[] data)
	{
		int offset = 4;
		int length = BitConverter.ToUInt16(data, offset);
		offset += 6;
		byte[] bytes = new byte[length];
		Array.Copy(data, offset, bytes, 0, length);
		shape.fpd(bytes);
	}

	/// <summary>
	/// Nothing is parsed when zln() is true. Entries are walked in reverse, so a type-12 entry
	/// placed after the type-19 entry sets aojc() before the type-19 checks read it.
	/// </summary>
	internal void ReadAxisRecords(AxisRecord axis)
	{
		if (axis.fng().ajtu().zln())
		{
			return;
		}
		ArrayList entries = axis.fnh().mzw;
		if (entries == null || entries.Count == 0)
		{
			return;
		}
		ArrayList kept = new ArrayList();
		for (int index = entries.Count - 1; index >= 0; index--)
		{
			byte[] entry = (byte[])entries[index];
			byte type = entry[0];
			if (type == 0)
			{
				continue;
			}
			int offset;
			if (type == 12)
			{
				// Five UInt16 values are read from 8 to 16, and bit 7 of byte 22 gives aoiu(true)
				// when clear.
				offset = 8;
				axis.aojc((int)BitConverter.ToUInt16(entry, offset));
				axis.aoiw((int)BitConverter.ToUInt16(entry, offset + 2));
				axis.aoja((int)BitConverter.ToUInt16(entry, offset + 4));
				axis.aojg((int)BitConverter.ToUInt16(entry, offset + 6));
				axis.aoje((int)BitConverter.ToUInt16(entry, offset + 8));
				axis.aoiu((entry[offset + 14] & 128) == 0);
				continue;
			}
			if (type == 14)
			{
				offset = 4;
				int size = BitConverter.ToUInt16(entry, offset);
				offset += 6;
				byte[] bytes = new byte[size];
				Array.Copy(entry, offset, bytes, 0, size);
				axis.fpd(bytes);
				continue;
			}
			if (type != 19)
			{
				kept.Add(entry);
				continue;
			}
			offset = 4;
			int formulaSize = BitConverter.ToUInt16(entry, offset);
			int count = entry[offset + 2];
			offset += 2;
			if (formulaSize != 0)
			{
				byte[] formula = new byte[count];
				Array.Copy(entry, offset + 6, formula, 0, count);
				axis.aoiu(formula);
				offset += formulaSize;
			}
			offset += 2;
			axis.aoiu((entry[offset + 2] & 8) == 0);
			// Flag bits 4 and 5 pick the CellKind3: 0 gives 0, 16 gives 1, 32 gives 2; both bits
			// set leaves it unchanged.
			int selection = entry[offset + 2] & 48;
			if (selection == 0)
			{
				axis.aoiu((CellKind3)0);
			}
			else if (selection == 16)
			{
				axis.aoiu((CellKind3)1);
			}
			else if (selection == 32)
			{
				axis.aoiu((CellKind3)2);
			}
			// The 1-based selection is used only when aojc() is zero; when aojc() is non-zero, the
			// bytes after offset 14 become a list of indices whose byte is non-zero, limited to
			// aoix() items.
			int selected = BitConverter.ToUInt16(entry, offset) - 1;
			if (selected >= 0 && (int)axis.aojc() == 0)
			{
				axis.aoiz(selected);
			}
			offset += 6;
			int itemCount = axis.aoix();
			if ((int)axis.aojc() == 0)
			{
				continue;
			}
			axis.aoiu(new ArrayList());
			for (int item = 0; item < itemCount && offset + item < entry.Length; item++)
			{
				if (entry[offset + item] != 0)
				{
					axis.aojb().Add((object)(ushort)item);
				}
			}
		}
		if (kept.Count > 0)
		{
			axis.fnh().mzw = kept;
		}
		else
		{
			axis.fnh().mzw = null;
		}
	}

	/// <summary>
	/// Reads the UInt16 at 6 into flw and raises fnc()'s stored maximum when that value is larger.
	/// Bits of bytes 8 and 9 set five flags. Payloads longer than 26 bytes are split into entries
	/// from offset 22.
	/// </summary>
	private void ReadObjectRecord(BorderSettings shape, byte[] data)
	{
		shape.flw(BitConverter.ToUInt16(data, 6));
		if (shape.fnd() > shape.fnc().atfe())
		{
			shape.fnc().atfl((int)shape.fnd());
		}
		shape.fnh().nag((data[8] & 1) != 0);
		shape.fnh().naf((data[8] & 16) != 0);
		shape.fnh().naj((data[9] & 1) != 0);
		shape.fnh().nah((data[9] & 32) != 0);
		shape.fnh().nae((data[9] & 64) != 0);
		if (data.Length > 26)
		{
			shape.fnh().mzw = SplitRecords(data, 22);
		}
	}

	/// <summary>
	/// Each drawing record has an 8-byte header: type at +2, Int32 length at +4. containerSize
	/// starts as the payload length of the last 61444 container, and each record's recordSize + 8
	/// is subtracted from it. The method returns when the container or the data is used up.
	/// remaining returns what is left, so non-zero means the container continues in later records.
	/// </summary>
	private BorderSettings ParseShapeRecords(out int remaining, BorderSettings shape, byte[] data, int offset, byte[] objectData)
	{
		ReadObjectRecord(shape, objectData);
		shape.fng().ajtp().whs();
		shape.fng().ajtr();
		ContainerNode group;
		int recordSize = 0;
		int containerSize = 0;
		bool trackContainer = true;
		bool isGroup = false;
		while (true)
		{
			ushort recordType = BitConverter.ToUInt16(data, offset + 2);
			switch (recordType)
			{
				case 61443:
				{
					// Charges the group's 8 + groupSize bytes to the parent group, turns the shape
					// into a ContainerNode when needed, and pushes it with its own counter.
					isGroup = true;
					int groupSize = BitConverter.ToInt32(data, offset + 4);
					if (m_groups.Count != 0)
					{
						group = (ContainerNode)m_groups[m_groups.Count - 1];
						group.wip(group.wio() - (8 + groupSize));
					}
					if (!(shape is ContainerNode))
					{
						shape = new ContainerNode(m_cellBuffer);
						ReadObjectRecord(shape, objectData);
					}
					group = (ContainerNode)shape;
					group.wip(groupSize);
					m_groups.Add(group);
					offset += 8;
					break;
				}
				case 61444:
				{
					containerSize = BitConverter.ToInt32(data, offset + 4) + 8;
					recordSize = 0;
					if (m_groups.Count != 0)
					{
						group = (ContainerNode)m_groups[m_groups.Count - 1];
						group.wip(group.wio() - containerSize);
					}
					offset += 8;
					break;
				}
				case 61449:
				{
					// Expects an open group. The four Int32 values are left, top, right and
					// bottom, stored as origin and extent, so 10 and 110 give an extent of 100.
					isGroup = true;
					offset += 8;
					recordSize = 16;
					group = (ContainerNode)m_groups[m_groups.Count - 1];
					group.win().acbv = BitConverter.ToInt32(data, offset);
					group.win().acbx = BitConverter.ToInt32(data, offset + 4);
					group.win().acbw = BitConverter.ToInt32(data, offset + 8) - group.win().acbv;
					group.win().acby = BitConverter.ToInt32(data, offset + 12) - group.win().acbx;
					offset += 16;
					break;
				}
				case 61450:
				{
					recordSize = 8;
					// The first UInt16 of the header, shifted right by 4, is passed on as a
					// sign-extended value.
					shape.fng().ajtv().whf((int)(short)(BitConverter.ToUInt16(data, offset) >> 4));
					offset += 8;
					shape.fng().ajtv().whh(BitConverter.ToInt32(data, offset));
					shape.fng().ajtv().whi(BitConverter.ToInt32(data, offset + 4));
					offset += 8;
					break;
				}
				case 61451:
				{
					// Property table: 6-byte entries (UInt16 id, Int32 value), with complex data
					// stored after the table in entry order. Id 904 is skipped. Ids with bit 15
					// set treat the value as the byte length of their complex data. recordSize is
					// reset to the bytes actually consumed.
					int propertyCount = BitConverter.ToInt16(data, offset) >> 4;
					recordSize = BitConverter.ToInt32(data, offset + 4);
					offset += 8;
					int complexOffset = offset + propertyCount * 6;
					int start = offset;
					for (int index = 0; index < propertyCount; index++)
					{
						ushort propertyId = BitConverter.ToUInt16(data, offset);
						int propertyValue = BitConverter.ToInt32(data, offset + 2);
						if (propertyId != 904)
						{
							if ((propertyId & 32768) == 0)
							{
								if (propertyId != 4)
								{
									shape.fng().ajtp().whu(propertyId, (CommandType)0, (object)propertyValue);
								}
								else
								{
									// Id 4 becomes an angle, negated when exactly one of fqe() and
									// fqf() is true, then moved into 0 to 360, so -30 becomes 330.
									double angle = CommandList.whu(propertyValue);
									if (shape.fqe() ^ shape.fqf())
									{
										angle = -angle;
									}
									if (angle < 0d)
									{
										angle += 360d;
									}
									shape.fng().ajtp().wht(propertyId, (float)angle);
								}
							}
							else if (propertyValue != 0)
							{
								byte[] complexData;
								if (!CommandList.whu(propertyId, propertyValue))
								{
									complexData = new byte[CheckLength(data, complexOffset, propertyValue)];
									Array.Copy(data, complexOffset, complexData, 0, propertyValue);
									shape.fng().ajtp().whu(propertyId, (CommandType)4, (object)complexData);
								}
								else
								{
									// Array data: element count at 0 times element size at 4,
									// where 65520 counts as 4. When count * size + 6 differs from
									// the stored length, 6 is added. Example: 3 * 4 = 12 with
									// length 12 copies 18 bytes.
									int elementSize = BitConverter.ToUInt16(data, complexOffset + 4);
									if (elementSize == 65520)
									{
										elementSize = 4;
									}
									int arraySize = BitConverter.ToUInt16(data, complexOffset) * elementSize;
									if (arraySize + 6 != propertyValue)
									{
										propertyValue += 6;
									}
									complexData = new byte[CheckLength(data, complexOffset, propertyValue)];
									Array.Copy(data, complexOffset, complexData, 0, propertyValue);
									shape.fng().ajtp().whu(propertyId, (CommandType)5, (object)complexData);
								}
								complexOffset += propertyValue;
							}
						}
						offset += 6;
					}
					recordSize = complexOffset - start;
					offset = complexOffset;
					break;
				}
				case 61455:
				{
					offset += 8;
					recordSize = 16;
					// The Int32 values are left, top, right and bottom, stored as positions and
					// extents: left 100, right 250 gives 150.
					int left = BitConverter.ToInt32(data, offset);
					shape.fng().ajtu().zlv(left);
					int top = BitConverter.ToInt32(data, offset + 4);
					shape.fng().ajtu().zlo(top);
					left = BitConverter.ToInt32(data, offset + 8) - left;
					shape.fng().ajtu().zlu(left);
					top = BitConverter.ToInt32(data, offset + 12) - top;
					shape.fng().ajtu().zlx(top);
					offset += 16;
					break;
				}
				case 61456:
				{
					recordSize = 18;
					// Skips the header plus two bytes. Non-sheet owners read eight UInt16 values
					// and clamp three of them to ShapeLimits.zky or zkz.
					offset += 10;
					if (IsOwnerRecord())
					{
						shape.fng().ajtu().zlv(BitConverter.ToInt32(data, offset));
						shape.fng().ajtu().zlo(BitConverter.ToInt32(data, offset + 4));
						shape.fng().ajtu().zlu(BitConverter.ToInt32(data, offset + 8));
						shape.fng().ajtu().zlx(BitConverter.ToInt32(data, offset + 12));
					}
					else
					{
						shape.fng().ajtu().zlm((int)BitConverter.ToUInt16(data, offset));
						shape.fng().ajtu().zlv((int)BitConverter.ToUInt16(data, offset + 2));
						if (shape.fng().ajtu().zlv() > ShapeLimits.zky)
						{
							shape.fng().ajtu().zlv((int)ShapeLimits.zky);
						}
						shape.fng().ajtu().zlr((int)BitConverter.ToUInt16(data, offset + 4));
						shape.fng().ajtu().zlo((int)BitConverter.ToUInt16(data, offset + 6));
						shape.fng().ajtu().zlt((int)BitConverter.ToUInt16(data, offset + 8));
						shape.fng().ajtu().zlu((int)BitConverter.ToUInt16(data, offset + 10));
						if (shape.fng().ajtu().zly() > ShapeLimits.zky)
						{
							shape.fng().ajtu().zlu((int)ShapeLimits.zky);
						}
						shape.fng().ajtu().zlq((int)BitConverter.ToUInt16(data, offset + 12));
						shape.fng().ajtu().zlx((int)BitConverter.ToUInt16(data, offset + 14));
						if (shape.fng().ajtu().zlm() > ShapeLimits.zkz)
						{
							shape.fng().ajtu().zlx((int)ShapeLimits.zkz);
						}
					}
					shape.fng().ajtu().zlm((AxisKind2)2);
					offset += 16;
					// offset - 18 points to the first byte after the record header, which picks
					// zlc: 1 gives 2 plus zlm(true), 2 gives 1, 3 gives 0, anything else gives 2.
					byte anchorType = data[offset - 18];
					switch (anchorType)
					{
						case 1:
							shape.fng().ajtu().zlc = (AxisKind2)2;
							shape.fng().ajtu().zlm(true);
							break;
						case 2:
							shape.fng().ajtu().zlc = (AxisKind2)1;
							break;
						case 3:
							shape.fng().ajtu().zlc = (AxisKind2)0;
							break;
						default:
							shape.fng().ajtu().zlc = (AxisKind2)2;
							break;
					}
					break;
				}
				case 61457:
				{
					recordSize = 0;
					offset += 8;
					break;
				}
				case 61730:
				{
					// Same table layout as 61451, stored in ajts(), without the 65520 element
					// rule. Before any 61444 container, these properties go to the last shape
					// already buffered, and tracking stops so parsing runs to the end of the data.
					int propertyCount = BitConverter.ToInt16(data, offset) >> 4;
					BorderSettings target = shape;
					if (containerSize == 0 && m_cellBuffer.Count != 0)
					{
						target = m_cellBuffer.atey(m_cellBuffer.Count - 1);
						trackContainer = false;
					}
					recordSize = BitConverter.ToInt32(data, offset + 4);
					offset += 8;
					int complexOffset = offset + propertyCount * 6;
					for (int index = 0; index < propertyCount; index++)
					{
						ushort propertyId = BitConverter.ToUInt16(data, offset);
						int propertyValue = BitConverter.ToInt32(data, offset + 2);
						if (propertyId != 904)
						{
							if ((propertyId & 32768) == 0)
							{
								target.fng().ajts().whu(propertyId, (CommandType)0, (object)propertyValue);
							}
							else if (propertyValue != 0)
							{
								byte[] complexData;
								if (!CommandList.whu(propertyId, propertyValue))
								{
									complexData = new byte[CheckLength(data, complexOffset, propertyValue)];
									Array.Copy(data, complexOffset, complexData, 0, propertyValue);
									target.fng().ajts().whu(propertyId, (CommandType)4, (object)complexData);
								}
								else
								{
									int arraySize = BitConverter.ToUInt16(data, complexOffset) * BitConverter.ToUInt16(data, complexOffset + 4);
									if (arraySize + 6 != propertyValue)
									{
										propertyValue += 6;
									}
									complexData = new byte[CheckLength(data, complexOffset, propertyValue)];
									Array.Copy(data, complexOffset, complexData, 0, propertyValue);
									target.fng().ajts().whu(propertyId, (CommandType)5, (object)complexData);
								}
								complexOffset += propertyValue;
							}
						}
						offset += 6;
					}
					offset = complexOffset;
					break;
				}
				default:
				{
					// Unhandled records are kept whole, header included, in ajtn after their
					// length is checked against the data.
					recordSize = CheckLength(data, offset + 8, BitConverter.ToInt32(data, offset + 4));
					byte[] record = new byte[recordSize + 8];
					Array.Copy(data, offset, record, 0, record.Length);
					shape.fng().ajtn().Add((object)record);
					offset += 8 + recordSize;
					break;
				}
			}
			if (trackContainer)
			{
				containerSize -= recordSize + 8;
				if (containerSize != 0 && offset != data.Length)
				{
					trackContainer = true;
					continue;
				}
				// A non-group shape of kind 0 whose ajtp() reports id 16644 is parsed again from
				// offset 0 as a ColorItem, which replaces it.
				if (!isGroup && (int)shape.fny() == 0 && shape.fng().ajtp().wht((ushort)16644))
				{
					ColorItem item = new ColorItem(m_cellBuffer);
					shape = item;
					int length = 0;
					shape = ParseShapeRecords(out length, shape, data, 0, m_data);
					remaining = length;
					return shape;
				}
				remaining = containerSize;
				return shape;
			}
			// In untracked mode, parsing continues to the end of the data, and tracking resumes
			// for the next record.
			if (offset != data.Length)
			{
				trackContainer = true;
				continue;
			}
			remaining = 0;
			return shape;
		}
	}

	/// <summary>
	/// Reads one following 60 or 236 chunk and walks its drawing records. A new container finishes
	/// the current shape, adds it to the buffer, and builds the next shape from the record 93 that
	/// must follow. The method then returns that new shape.
	/// </summary>
	private BorderSettings ReadFollowingRecords(BorderSettings shape)
	{
		m_recordCode = m_stream.ReadUInt16(m_buffer);
		if (m_recordCode != 236 && m_recordCode != 60)
		{
			m_stream.SeekRelative(-2);
			return shape;
		}
		LoadNextChunk();
		byte[] buffer = m_data;
		int position = 0;
		while (position + 2 < buffer.Length)
		{
			ushort recordType = BitConverter.ToUInt16(buffer, position + 2);
			switch (recordType)
			{
				case 61443:
				case 61444:
					NormalizeGroupChild(shape);
					m_recordCode = m_stream.ReadUInt16(m_buffer);
					if (m_recordCode != 93)
					{
						m_stream.SeekRelative(-2);
						return shape;
					}
					LoadNextChunk();
					m_cellBuffer.atez(shape, (Stream)null);
					NormalizeGroupChild(shape);
					return CreateShape(buffer, position, DecodeKind(m_data[4]));
				case 61445:
				{
					// Same store copy as in ReadRecords; it ends the walk.
					int size = BitConverter.ToInt32(m_data, position + 4) + 8;
					if (size != 0)
					{
						byte[] store = new byte[size];
						CopyAcrossRecords(0, position, store, 0, size);
						m_cellBuffer.atfb().avmi().whp = store;
					}
					return shape;
				}
				case 61453:
				{
					// Only kinds 3 and 30 read a text object here, without skipping a header
					// record.
					NodeKind2 kind = shape.fny();
					if (kind == (NodeKind2)3)
					{
						ReadTextObject(shape, ((LinkedFormatNode)shape).fqm(), false);
						return shape;
					}
					if (kind == (NodeKind2)30)
					{
						ReadTextObject(shape, ((DropRecord)shape).fqm(), false);
						return shape;
					}
					return shape;
				}
				case 61730:
				{
					int propertyCount = BitConverter.ToInt16(buffer, position) >> 4;
					position += 8;
					int complexOffset = position + propertyCount * 6;
					for (int index = 0; index < propertyCount; index++)
					{
						ushort propertyId = BitConverter.ToUInt16(buffer, position);
						int propertyValue = BitConverter.ToInt32(buffer, position + 2);
						if (propertyId != 904)
						{
							if ((propertyId & 32768) == 0)
							{
								shape.fng().ajts().whu(propertyId, (CommandType)0, (object)propertyValue);
							}
							else if (propertyValue != 0)
							{
								byte[] complexData;
								if (!CommandList.whu(propertyId, propertyValue))
								{
									complexData = new byte[CheckLength(buffer, complexOffset, propertyValue)];
									Array.Copy(buffer, complexOffset, complexData, 0, propertyValue);
									shape.fng().ajts().whu(propertyId, (CommandType)4, (object)complexData);
								}
								else
								{
									int arraySize = BitConverter.ToUInt16(buffer, complexOffset) * BitConverter.ToUInt16(buffer, complexOffset + 4);
									if (arraySize + 6 != propertyValue)
									{
										propertyValue += 6;
									}
									complexData = new byte[CheckLength(buffer, complexOffset, propertyValue)];
									Array.Copy(buffer, complexOffset, complexData, 0, propertyValue);
									shape.fng().ajts().whu(propertyId, (CommandType)5, (object)complexData);
								}
								complexOffset += propertyValue;
							}
						}
						position += 6;
					}
					position = complexOffset;
					break;
				}
				default:
					return shape;
			}
		}
		return shape;
	}

	/// <summary>
	/// With readHeader, one 60 or 236 record is skipped first. Then record 438 is required. In byte
	/// 0, bits 1 to 3 set kxa and bits 4 to 7 set kxc. Example: 0x36 gives 3 and 3, so Alignment2 8
	/// and 0. Values without a case leave the setting unchanged.
	/// </summary>
	private void ReadTextObject(BorderSettings shape, AttributeList attributes, bool readHeader)
	{
		if (readHeader)
		{
			m_recordCode = m_stream.ReadUInt16(m_buffer);
			if (m_recordCode != 236 && m_recordCode != 60)
			{
				m_stream.SeekRelative(-2);
				return;
			}
			m_dataLength = m_stream.ReadUInt16(m_buffer);
			m_stream.SeekRelative((int)m_dataLength);
		}
		m_recordCode = m_stream.ReadUInt16(m_buffer);
		if (m_recordCode != 438)
		{
			m_stream.SeekRelative(-2);
			return;
		}
		LoadNextChunk();
		switch ((m_data[0] & 15) >> 1)
		{
			case 1:
				attributes.kxa((Alignment2)7);
				break;
			case 2:
				attributes.kxa((Alignment2)1);
				break;
			case 3:
				attributes.kxa((Alignment2)8);
				break;
			case 4:
				attributes.kxa((Alignment2)6);
				break;
			case 7:
				attributes.kxa((Alignment2)3);
				break;
		}
		switch ((m_data[0] & 240) >> 4)
		{
			case 1:
				attributes.kxc((Alignment2)9);
				break;
			case 2:
				attributes.kxc((Alignment2)1);
				break;
			case 3:
				attributes.kxc((Alignment2)0);
				break;
			case 4:
				attributes.kxc((Alignment2)6);
				break;
			case 7:
				attributes.kxc((Alignment2)3);
				break;
		}
		attributes.kxa((m_data[1] & 2) != 0);
		switch (m_data[2])
		{
			case 0:
				attributes.kxa((LineKind)2);
				break;
			case 1:
				attributes.kxa((LineKind)3);
				break;
			case 2:
				attributes.kxa((LineKind)1);
				break;
			case 3:
				attributes.kxa((LineKind)0);
				break;
		}
		// The text length is at 10 and the runs length at 12. A non-zero UInt16 at 16 means a
		// formula whose real length is at 18, with its bytes from offset 24.
		int textLength = BitConverter.ToUInt16(m_data, 10);
		int runsLength = BitConverter.ToUInt16(m_data, 12);
		int formulaLength = BitConverter.ToUInt16(m_data, 16);
		if (formulaLength != 0)
		{
			formulaLength = BitConverter.ToUInt16(m_data, 18);
			byte[] formula = new byte[formulaLength];
			Array.Copy(m_data, 24, formula, 0, formulaLength);
			shape.fpd(formula);
		}
		// With no text, an optional one-byte record 60 and the record 60 after it are consumed.
		// Anything else is rewound, by four bytes once a code and length have been read.
		if (textLength == 0)
		{
			m_recordCode = m_stream.ReadUInt16(m_buffer);
			if (m_recordCode != 60)
			{
				m_stream.SeekRelative(-2);
				return;
			}
			m_dataLength = m_stream.ReadUInt16(m_buffer);
			if (m_dataLength != 1)
			{
				m_stream.SeekRelative(-4);
				return;
			}
			m_stream.SeekRelative(1);
			m_recordCode = m_stream.ReadUInt16(m_buffer);
			if (m_recordCode != 60)
			{
				m_stream.SeekRelative(-2);
				return;
			}
			m_dataLength = m_stream.ReadUInt16(m_buffer);
			m_stream.SeekRelative((int)m_dataLength);
			return;
		}
		string text = "";
		// Each text chunk is a record 60 whose first byte is a flag: non-zero means UTF-16, so a
		// 21-byte chunk holds 10 characters. Any other record code throws.
		while (textLength != 0)
		{
			m_recordCode = m_stream.ReadUInt16(m_buffer);
			if (m_recordCode != 60)
			{
				throw new IOException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 12));
			}
			LoadNextChunk();
			if (m_data[0] != 0)
			{
				text += Encoding.Unicode.GetString(m_data, 1, m_dataLength - 1);
				textLength -= (m_dataLength - 1) / 2;
			}
			else
			{
				text += ArrayWriter.xwb(m_data, 1, m_dataLength - 1);
				textLength -= m_dataLength - 1;
			}
		}
		attributes.kxa(text);
		m_recordCode = m_stream.ReadUInt16(m_buffer);
		if (m_recordCode != 60)
		{
			throw new IOException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 12));
		}
		LoadNextChunk();
		// More than two 8-byte runs (at least 24 bytes) apply fonts per run, with each run ending
		// where the next one starts. Otherwise the font at offset 2 applies to the whole text.
		// Font indexes above 4 drop by one before the lookup, so 6 selects entry 5, and indexes
		// past the font list are ignored.
		if (runsLength / 8 > 2)
		{
			for (int position = 0; position < m_dataLength - 8; position += 8)
			{
				int start = BitConverter.ToUInt16(m_data, position);
				int end = BitConverter.ToUInt16(m_data, position + 8);
				CellRange2 run = attributes.kxa(start, end - start);
				int fontIndex = BitConverter.ToUInt16(m_data, position + 2);
				if (fontIndex > 4)
				{
					fontIndex--;
				}
				if (fontIndex < m_workbook.fge().Count)
				{
					run.akmz().CopyFrom((ExcelFont)m_workbook.fge()[fontIndex]);
				}
			}
			return;
		}
		int index = BitConverter.ToUInt16(m_data, 2);
		if (index > 4)
		{
			index--;
		}
		if (index < m_workbook.fge().Count)
		{
			attributes.kxk().CopyFrom((ExcelFont)m_workbook.fge()[index]);
		}
	}

	/// <summary>
	/// Copies count bytes starting at offset, reading continuation chunks as needed and resuming
	/// each one at restartOffset. Returns the offset after the last copied byte in the current
	/// chunk.
	/// </summary>
	private int CopyAcrossRecords(int restartOffset, int offset, byte[] target, int targetOffset, int count)
	{
		if (offset + count <= m_dataLength)
		{
			Array.Copy(m_data, offset, target, targetOffset, count);
			offset += count;
			return offset;
		}
		while (count - targetOffset > m_dataLength)
		{
			int length = m_dataLength - offset;
			Array.Copy(m_data, offset, target, targetOffset, length);
			targetOffset += length;
			ReadContinueRecord();
			offset = restartOffset;
		}
		int rest = count - targetOffset;
		Array.Copy(m_data, offset, target, targetOffset, rest);
		offset += rest;
		return offset;
	}

	/// <summary>
	/// Requires code 60, 235 or 236, otherwise throws FormulaException3. Empty chunks are skipped
	/// by reading again.
	/// </summary>
	private void ReadContinueRecord()
	{
		m_recordCode = m_stream.ReadUInt16(m_buffer);
		ushort code = m_recordCode;
		if (code != 60 && code != 235 && code != 236)
		{
			throw new FormulaException3((ErrorCode)18, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 14));
		}
		LoadNextChunk();
		if (m_dataLength == 0)
		{
			ReadContinueRecord();
		}
	}

	/// <summary>
	/// Checks that length bytes from offset lie inside data and returns length, so it can be used
	/// inline as an array size. Example: length 10, offset 8, length 3 throws.
	/// </summary>
	private static int CheckLength(byte[] data, int offset, int length)
	{
		if (length < 0 || offset < 0 || offset > data.Length || length > data.Length - offset)
		{
			throw new ArgumentOutOfRangeException("length");
		}
		return length;
	}

	/// <summary>
	/// Stores the buffer and hands it to the owner. Any owner that is not a SheetModel is cast to
	/// WorkbookContext.
	/// </summary>
	private void SetCellBuffer(CellBuffer buffer)
	{
		m_cellBuffer = buffer;
		if (m_owner is SheetModel)
		{
			SheetModel sheet = (SheetModel)m_owner;
			sheet.apiu(buffer);
			return;
		}
		WorkbookContext context = (WorkbookContext)m_owner;
		context.ardo(buffer);
	}

	/// <summary>
	/// Called after each record code is read; the new chunk replaces m_data, so earlier payloads
	/// must be copied before the next call.
	/// </summary>
	internal void LoadNextChunk()
	{
		m_reader.ulr(m_stream);
		m_data = m_reader.unu();
		m_dataLength = m_reader.unv();
	}
}
