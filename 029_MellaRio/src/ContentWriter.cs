/*
 * Writes the nodes of a SheetContext2 to a BinaryStreamWriter. A first pass calls atzg on every
 * node's view; a second pass writes each node that has no parent view, recursing into containers;
 * then any byte block from sheet.toy().mfs() is appended. Each written node becomes a ChunkBuilder
 * chunk followed by a RecordWriter2 record, and only the first one gets the sheet-level leading
 * part from builder.nfl(sheet, node). Visible nodes go through WriteCell, which can emit one
 * record per column span, and nodes with content add a SheetRow packet chosen by RecordKind.
 */
using System;
using System.Collections;

internal class ContentWriter
{
	private Workbook2 workbook;
	private SheetContext context;
	private SheetContext2 sheet;
	private BinaryStreamWriter writer;
	private SheetRecordWriter sheetWriter;
	/// <summary>
	/// Shared by the recursive Write calls: it is handed to builder.nfl for each node and its last
	/// entry is removed when a container finishes.
	/// </summary>
	private ArrayList containers;
	internal ContentWriter(Workbook2 workbook, SheetContext context, SheetContext2 sheet, BinaryStreamWriter writer)
	{
		this.workbook = workbook;
		this.context = context;
		this.sheet = sheet;
		this.writer = writer;
		this.containers = new ArrayList();
		// sheetWriter stays unset when jtw() is empty, and only the SharedFormula case uses it.
		if (context.jtw().Count != 0)
		{
			sheetWriter = new SheetRecordWriter(workbook, context.jtv(), context.jtw(), writer);
		}
	}
	internal void Write()
	{
		IEnumerator enumerator = sheet.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				CellStyle9 node = (CellStyle9)enumerator.Current;
				node.GetView().atzg();
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		// Cleared after the first written node, so the sheet-level leading part appears once in
		// the whole stream.
		bool first = true;
		IEnumerator enumerator2 = sheet.GetEnumerator();
		try
		{
			while (enumerator2.MoveNext())
			{
				CellStyle9 node = (CellStyle9)enumerator2.Current;
				// Nodes with a parent view are skipped in this loop.
				if (node.HasParentView())
				{
					continue;
				}
				if (node.IsEmpty())
				{
					Write((ContainerNode)node, first);
				}
				else if (node.IsVisible())
				{
					WriteCell(node, first);
				}
				else
				{
					Write(node, first);
				}
				first = false;
			}
		}
		finally
		{
			IDisposable disposable2 = enumerator2 as IDisposable;
			if (disposable2 != null)
			{
				disposable2.Dispose();
			}
		}
		if (sheet.toy().mfs() == null || sheet.toy().mfs().aaro == null)
		{
			return;
		}
		byte[] data = sheet.toy().mfs().aaro;
		// Blocks longer than 8224 bytes are split into chunks of at most 8224 bytes; for example,
		// 20000 bytes give chunks of 8224, 8224 and 3552.
		if (data.Length > 8224)
		{
			int offset = 0;
			ChunkBuilder builder = new ChunkBuilder();
			while (true)
			{
				int remaining = data.Length - offset;
				if (remaining <= 8224)
				{
					builder.nfl(data, offset, remaining);
					builder.nfl(writer);
					return;
				}
				builder.nfl(data, offset, 8224);
				builder.nfl(writer);
				offset += 8224;
			}
		}
		// A block that fits is written directly as record id 236 with a 16-bit length, which
		// cannot overflow because the length is at most 8224.
		writer.Write((ushort)236);
		writer.Write((ushort)data.Length);
		writer.Write(data);
	}
	internal void Write(ContainerNode container, bool first)
	{
		Write((CellStyle9)container, first);
		// Children never carry the sheet-level leading part, even when the container was the first
		// node.
		first = false;
		CellStyle9[] children = container.ToArray();
		foreach (CellStyle9 child in children)
		{
			if (child.IsEmpty())
			{
				Write((ContainerNode)child, first);
			}
			else
			{
				Write(child, first);
			}
		}
		// Removes the last containers entry once every child is written; RemoveAt throws if the
		// list is empty at this point.
		containers.RemoveAt(containers.Count - 1);
	}
	internal void WriteCell(CellStyle9 node, bool first)
	{
		ChunkBuilder builder = new ChunkBuilder();
		int offset = 0;
		if (first)
		{
			offset = builder.nfl(sheet, node);
		}
		Element3 element = (Element3)node;
		if (element.aatu() is CellRangeStyle)
		{
			CellRangeStyle range = (CellRangeStyle)element.aatu();
			ushort row = range.FirstRow();
			int column = range.Bounds().EndRow;
			RecordWriter2 records = new RecordWriter2();
			int code = node.GetStyle();
			// Walks the columns, emitting one chunk and record per span; for example, with columns
			// 2 to 6 and a merged area over 3 to 5, the spans are 2, 3 to 5 and 6, giving codes c,
			// c+1 and c+2.
			while (column <= range.Bounds().EndColumn)
			{
				int next = column + 1;
				CellBoundsList merged = context.jsq().aebg();
				for (int index = 0; index < merged.Count; index++)
				{
					CellRange7 area = merged[index];
					if (row < area.StartRow || row > area.StartColumn || column < area.EndRow || column > area.EndColumn)
					{
						continue;
					}
					// A merged area that reaches past the range's last column is cut off at that
					// column.
					if (area.EndColumn <= range.Bounds().EndColumn)
					{
						next = area.EndColumn + 1;
					}
					else
					{
						next = range.Bounds().EndColumn + 1;
					}
					break;
				}
				ByteBuffer buffer = element.GetView().atzd();
				// Increments the view buffer's counter once per emitted span.
				buffer.alqv(buffer.alqu() + 1);
				builder.nfl(node, offset, row, column, next);
				builder.nfl(writer);
				records.WriteHeaderWithCode(node, code++);
				records.Flush(writer);
				// Only the first span carries the leading part.
				offset = 0;
				// Column 255 ends the loop.
				if (column == 255)
				{
					return;
				}
				column = next;
			}
			return;
		}
		if (element.aatu() is NodeCollection)
		{
			string text = element.GetMetrics().jvt();
			int row = 0;
			int column = 0;
			DateConverter.asia(text, out row, out column);
			builder.nfl(node, offset, row, (byte)column);
			builder.nfl(writer);
			RecordWriter2 records = new RecordWriter2();
			records.WriteHeaderWithCode(node, node.GetStyle());
			records.Flush(writer);
			return;
		}
		if (element.aatu() is Worksheet3)
		{
			Worksheet3 worksheet = (Worksheet3)element.aatu();
			byte column = (byte)(worksheet.enj + 1);
			RecordWriter2 records = new RecordWriter2();
			int code = node.GetStyle();
			RecordTable2 table = worksheet.eqa();
			for (int index = 0; index < table.RecordCount(); index++)
			{
				// Rows count up so the last record lands on enh - 2; for example, with enh 10 and
				// three records, the rows are 6, 7 and 8, all in the same column.
				ushort row = (ushort)(worksheet.enh - 1 - (table.RecordCount() - index));
				ByteBuffer buffer = element.GetView().atzd();
				buffer.alqv(buffer.alqu() + 1);
				builder.nfl(node, offset, row, column, (byte)(column + 1));
				builder.nfl(writer);
				records.WriteHeaderWithCode(node, code++);
				records.Flush(writer);
				offset = 0;
				if (column == 255)
				{
					return;
				}
			}
		}
	}
	internal void Write(CellStyle9 node, bool first)
	{
		ChunkBuilder builder = new ChunkBuilder();
		int offset = 0;
		if (first)
		{
			offset = builder.nfl(sheet, node);
		}
		builder.nfl(node, offset, containers);
		builder.nfl(writer);
		RecordWriter2 records = new RecordWriter2();
		records.WriteEntity(node);
		records.Flush(writer);
		// SharedFormula nodes always get the second part, even without content.
		if (node.HasContent() || node.Source() == RecordKind.SharedFormula)
		{
			Write(node);
		}
	}
	internal void Write(CellStyle9 node)
	{
		// Any other RecordKind writes nothing more.
		switch (node.Source())
		{
		case RecordKind.Range:
			Write(node, ((SheetRange)node).EnsureStore());
			break;
		case RecordKind.Chart:
			Write(node, ((ChartCell)node).EnsureStore());
			break;
		case RecordKind.Entry:
			Write(node, ((EntryNode)node).EnsureStore());
			break;
		case RecordKind.SharedFormula:
			sheetWriter.adwp(((SharedFormulaRecord2)node).FormulaSource());
			break;
		case RecordKind.Page:
			Write(node, ((PageNode)node).EnsureStore());
			break;
		case RecordKind.Table:
			Write(node, ((TableRegion)node).EnsureStore());
			break;
		case RecordKind.Protection:
			Write(node, ((ObjectProtection)node).EnsureStore());
			break;
		case RecordKind.ContentIndex:
			Write(node, ((ContentNode2)node).EnsureStore());
			break;
		case RecordKind.SheetGroup:
			Write(node, ((SheetGroup)node).EnsureStore());
			break;
		case RecordKind.ExportableGroup:
			Write(node, ((ExportableGroup)node).EnsureStore());
			break;
		case RecordKind.Content:
			Write(node, ((ContentNode)node).Content().rkd());
			break;
		case RecordKind.Picture:
			Write(node, ((PictureCell)node).EnsureStore());
			break;
		default:
			break;
		}
	}
	internal void Write(CellStyle9 node, SheetRow row)
	{
		ChunkBuilder builder = new ChunkBuilder();
		builder.nfl();
		builder.nfl(writer);
		PageListPacket packet = new PageListPacket();
		int nameLength = 0;
		// A null or empty name counts as length zero.
		if (row.Name() != null && row.Name() != "")
		{
			nameLength = (ushort)row.Name().Length;
		}
		int extent = row.Extent();
		ArrayList entries = packet.BuildEntries(node, row, extent, (ushort)nameLength);
		packet.WriteTo(writer);
		// The name and the entries list are written only when the name is non-empty.
		if (nameLength != 0)
		{
			PacketChunk chunk = new PacketChunk();
			chunk.amty(row.Name(), writer);
			chunk.WriteTo(writer);
			chunk.amty(entries);
			chunk.WriteTo(writer);
		}
	}
}
