/*
 * Rebuilds table structure from paragraph property blocks. AppendTableBlock is the entry point: it
 * merges column widths with ReadCellBoundaries, reads table properties from the row-end block
 * found by FindTableEnd, then appends rows through AppendCells until the paragraphs leave the
 * table. AppendCells adds one TableRowBuilder per row and calls AppendRowCells for each cell,
 * which calls AppendTableBlock again with level + 1 for deeper content. Every method reads the
 * shared document and passes an integer position forward, returning where the caller should
 * resume.
 */
using System.Collections;

internal class DocTableParser
{
	private StreamCollection streams;
	/// <summary>
	/// Must be set before any parsing method is called, since each one reads blocks and text
	/// through it.
	/// </summary>
	private DocumentContext3 document;

	public DocumentContext3 Document
	{
		get { return document; }
		set { document = value; }
	}

	public StreamCollection Streams
	{
		get { return streams; }
		set { streams = value; }
	}

	/// <summary>
	/// Collects each table-class sprm into the node's list. For sprmPTableProps, the first four
	/// bytes give a stream offset, and the node then reads from that offset. Records shorter than
	/// four bytes and offsets at or past the stream end are skipped. Returns a node even when
	/// nothing matched.
	/// </summary>
	internal TableNode ReadTableNode(SprmBlock block)
	{
		TableNode node = new TableNode();
		foreach (SprmRecord record in block.alwo())
		{
			if (record.Descriptor.zmq() == SprmDescriptor.SgcType.Table)
			{
				node.xrl().Add(record);
				continue;
			}
			if (record.Descriptor.zmo() == (int)LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPTableProps)
			{
				if (record.Bytes == null || record.Bytes.Length < 4)
				{
					continue;
				}
				uint offset = System.BitConverter.ToUInt32(record.Bytes, 0);
				if (offset >= document.agcy().xsx().BaseStream.Length)
				{
					continue;
				}
				// The read starts at the stream's current position, so it is moved first. The
				// shared stream is left wherever that read stops.
				document.agcy().xsx().BaseStream.Position = offset;
				node.__n5feceb66ffc86f38d952786c(document.agcy().xsx());
			}
		}
		return node;
	}

	/// <summary>
	/// Appends a CellBoundaries, a TableEndMarker and then every row to sequence, and returns the
	/// index just past the table's last row.
	/// </summary>
	internal int AppendTableBlock(ParagraphSequence sequence, int position, uint level)
	{
		int index = position;
		SprmBlock block = document.agde().__n5feceb66ffc86f38d952786c(index);
		TableCellFlags flags = new TableCellFlags(block);
		short[] boundaries = ReadCellBoundaries(index, level);
		int tableEnd = GetTableEnd(index, level);
		// Table properties come from the block at the first row's end, not from the starting
		// paragraph.
		TableNode table = ReadTableNode(document.agde().__n5feceb66ffc86f38d952786c(tableEnd));
		sequence.ahrk(new CellBoundaries(boundaries));
		sequence.ahrk(new TableEndMarker());
		sequence.ahrk().ajmh(document, table.xrl());
		// Nested tables end when the nesting depth drops below level. Top-level tables end when
		// the InTable flag clears.
		if (level > 1)
		{
			while (flags.Level >= level)
			{
				index = AppendCells(sequence, index, boundaries, level);
				block = document.agde().__n5feceb66ffc86f38d952786c(index);
				flags = new TableCellFlags(block);
			}
		}
		else
		{
			while (flags.InTable)
			{
				index = AppendCells(sequence, index, boundaries, level);
				block = document.agde().__n5feceb66ffc86f38d952786c(index);
				flags = new TableCellFlags(block);
			}
		}
		return index;
	}

	/// <summary>
	/// Only the first sprmTDefTable record counts: its bytes are parsed and its qef() count is
	/// returned. Returns 0 when there is none.
	/// </summary>
	internal int CountTableColumns(TableNode table)
	{
		foreach (SprmRecord record in table.xrl())
			if (record.Descriptor.zmo() == (int)LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTable)
			{
				TableDefinition definition = new TableDefinition();
				definition.__n5feceb66ffc86f38d952786c(new System.IO.BinaryReader(new System.IO.MemoryStream(record.Bytes)));
				return definition.qef().Count;
			}

		return 0;
	}

	/// <summary>
	/// Builds one row and returns the index after it. Runs are fetched for the single position
	/// range from tableEnd to tableEnd + 1.
	/// </summary>
	protected int AppendCells(ParagraphSequence sequence, int position, short[] boundaries, uint level)
	{
		int index = position;
		SprmBlock block = document.agde().__n5feceb66ffc86f38d952786c(index);
		TableCellFlags flags = new TableCellFlags(block);
		TableRowBuilder row = new TableRowBuilder();
		int tableEnd = GetTableEnd(index, level);
		SprmBlock endBlock = document.agde().__n5feceb66ffc86f38d952786c(tableEnd);
		TableNode table = ReadTableNode(endBlock);
		int columnCount = 0;
		TableRunRecord[] runs = document.agdd().alxc(tableEnd, tableEnd + 1);
		if (table != null)
		{
			row.hua(new TableRowSpec());
			row.hub().ahre(document, table, runs);
			columnCount = CountTableColumns(table);
		}
		int cellOffset = 0;
		int cellIndex = 0;
		if (level > 1)
		{
			while (!(document.agdg().agbr[index] == '\r' && flags.InnerTtp) && flags.InTable)
			{
				// With no sprmTDefTable, columnCount is 0 and equals cellIndex 0, so the nested
				// row breaks before reading any cell. This break skips one extra position beyond
				// the increment below.
				if (columnCount == cellIndex)
				{
					index++;
					break;
				}
				index = AppendRowCells(row, index, table, boundaries, ref cellOffset, cellIndex, level);
				cellIndex++;
				block = document.agde().__n5feceb66ffc86f38d952786c(index);
				flags = new TableCellFlags(block);
			}
		}
		else
		{
			// A top-level row ends at character 7 when its block has EndOfRow set.
			while (!(document.agdg().agbr[index] == 7 && flags.EndOfRow) && flags.InTable)
			{
				index = AppendRowCells(row, index, table, boundaries, ref cellOffset, cellIndex, level);
				cellIndex++;
				block = document.agde().__n5feceb66ffc86f38d952786c(index);
				flags = new TableCellFlags(block);
			}
		}
		sequence.ahrj().Add(row);
		// Steps past the row-end mark so the next call starts on the following row.
		index++;
		return index;
	}

	/// <summary>
	/// Appends one cell to row and returns the index after it. cellOffset is passed by ref and
	/// grows by adur().alux() per cell, so each later cell receives the running total.
	/// </summary>
	protected int AppendRowCells(TableRowBuilder row, int position, TableNode table, short[] boundaries, ref int cellOffset, int cellIndex, uint level)
	{
		int index = position;
		RowDescriptor cell = new RowDescriptor();
		int cellEnd = AdvanceCellIndex(position, level);
		if (table != null)
		{
			cell.apcm(new RowProperties());
			cell.apcn().adus(document, table, cellIndex, cellOffset, boundaries);
			cellOffset += cell.apcn().adur().alux();
		}
		while (index < cellEnd)
		{
			SprmBlock block = document.agde().__n5feceb66ffc86f38d952786c(index);
			TableCellFlags flags = new TableCellFlags(block);
			if (flags.Level <= level)
			{
				ParagraphMarker marker = new ParagraphMarker();
				cell.apcl().Add(marker);
			}
			else
			{
				// Deeper paragraphs become a nested sequence, and the recursive call returns the
				// index after the nested table.
				ParagraphSequence nested = new ParagraphSequence();
				cell.apcl().Add(nested);
				index = AppendTableBlock(nested, index, level + 1);
			}
		}
		row.hua().Add(cell);
		return index;
	}

	/// <summary>
	/// Merges the distinct cell edges from the rows' sprmTDefTable records, sorts them and returns
	/// the gaps between neighbours. For example, rows with edges {0,1000,3000} and {0,2000,3000}
	/// give widths 1000, 1000, 1000.
	/// </summary>
	protected short[] ReadCellBoundaries(int position, uint level)
	{
		int messageId = 11;
		System.Collections.ArrayList edges = new System.Collections.ArrayList();
		System.Collections.ArrayList widths = new System.Collections.ArrayList();
		int index = position;
		SprmBlock block = document.agde().__n5feceb66ffc86f38d952786c(index);
		TableCellFlags flags = new TableCellFlags(block);
		int tableEnd = FindTableEnd(index, out index, level);
		System.Console.Out.WriteLine(LanvoDex.Actions.PdfNamedAction.b("", messageId) + tableEnd);
		while (flags.InTable)
		{
			foreach (SprmRecord record in block.alwo())
			{
				if (record.Descriptor.zmo() == (int)LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTable)
				{
					// Byte 2 holds the count, and edges start at offset 3 as Int16 values. The
					// count is clamped to what fits: a length of 11 gives (11-3)/2-1 = 3, so the
					// code reads offsets 3, 5, 7 and 9.
					int columnCount = record.Bytes.Length > 2 ? record.Bytes[2] : 0;
					int availableColumns = (record.Bytes.Length - 3) / 2 - 1;
					if (columnCount > availableColumns)
					{
						columnCount = availableColumns;
					}
					for (int i = 0; i < columnCount; i++)
					{
						short left = System.BitConverter.ToInt16(record.Bytes, 3 + i * 2);
						if (!edges.Contains(left))
						{
							edges.Add(left);
						}
						short right = System.BitConverter.ToInt16(record.Bytes, 3 + (i + 1) * 2);
						if (!edges.Contains(right))
						{
							edges.Add(right);
						}
					}
				}
			}
			// The next pass reads the block at the row end found by the previous search. The loop
			// stops once that block is not InTable.
			block = document.agde().__n5feceb66ffc86f38d952786c(tableEnd);
			flags = new TableCellFlags(block);
			tableEnd = FindTableEnd(index, out index, level);
			System.Console.Out.WriteLine(LanvoDex.Actions.PdfNamedAction.b("", messageId) + tableEnd + LanvoDex.Actions.PdfNamedAction.b("", messageId) + level);
		}
		edges.Sort();
		for (int j = 0; j < edges.Count - 1; j++)
		{
			// Unboxing to short works because only boxed shorts were added. Fewer than two edges
			// give an empty array.
			widths.Add((short)((short)edges[j + 1] - (short)edges[j]));
		}
		return (short[])widths.ToArray(typeof(short));
	}

	/// <summary>
	/// Returns the index of the row's final mark and outputs the index one past it. If the starting
	/// block already fails the loop test, both equal position.
	/// </summary>
	internal int FindTableEnd(int position, out int nextPosition, uint level)
	{
		int index = position;
		int result = index;
		SprmBlock block = document.agde().__n5feceb66ffc86f38d952786c(index);
		TableCellFlags flags = new TableCellFlags(block);
		if (level > 1)
		{
			// Walks '\r'-terminated paragraphs while they are inside the table without InnerTtp,
			// or sit deeper than level. The search stops at a nested row end on this level.
			while ((flags.InTable && !flags.InnerTtp) || flags.Level > level)
			{
				// Stops at the last character so the index never passes the array end.
				while (document.agdg().agbr[index] != '\r' && document.agdg().agbr.Length - 1 != index)
				{
					index++;
				}
				result = index;
				block = document.agde().__n5feceb66ffc86f38d952786c(index);
				flags = new TableCellFlags(block);
				if (document.agdg().agbr.Length - 1 == index)
				{
					break;
				}
				index++;
			}
		}
		else
		{
			// Jumps from one character 7 to the next until one's block carries EndOfRow.
			while (!flags.EndOfRow && flags.InTable)
			{
				while (document.agdg().agbr[index] != 7)
				{
					index++;
				}
				result = index;
				block = document.agde().__n5feceb66ffc86f38d952786c(index);
				flags = new TableCellFlags(block);
				index++;
			}
		}
		nextPosition = index;
		return result;
	}

	protected int GetTableEnd(int position, uint level)
	{
		int nextPosition;
		return FindTableEnd(position, out nextPosition, level);
	}

	/// <summary>
	/// Returns one past the cell's end. Nested cells end at the first block with InnerCell,
	/// counting position itself. Top-level cells end at character 7: with position 10 and a 7 at
	/// 14, the result is 15.
	/// </summary>
	protected int AdvanceCellIndex(int position, uint level)
	{
		int index = position;
		if (level > 1)
		{
			SprmBlock block = document.agde().__n5feceb66ffc86f38d952786c(position);
			TableCellFlags flags = new TableCellFlags(block);
			while (!flags.InnerCell)
			{
				index++;
				block = document.agde().__n5feceb66ffc86f38d952786c(index);
				flags = new TableCellFlags(block);
			}
		}
		else
		{
			while (document.agdg().agbr[index] != 7)
			{
				index++;
			}
		}
		index++;
		return index;
	}

	/// <summary>
	/// Decodes the flags from a block's sprms. A later record overwrites an earlier one of the same
	/// kind, and absent sprms leave false or 0.
	/// </summary>
	internal class TableCellFlags
	{
		public bool InTable;
		public bool EndOfRow;
		public bool InnerTtp;
		public bool InnerCell;
		public uint Level;

		public TableCellFlags(SprmBlock block)
		{
			foreach (SprmRecord record in block.alwo())
			{
				switch (record.Descriptor.zmo())
				{
					case (int)LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFTtp:
						EndOfRow = record.Bytes[0] == 1;
						break;
					case (int)LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFInTable:
						InTable = record.Bytes[0] == 1;
						break;
					case (int)LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFInnerTtp:
						InnerTtp = record.Bytes[0] == 1;
						break;
					// A nonzero depth sets InTable, but a later sprmPFInTable record can still
					// clear it.
					case (int)LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPItap:
						Level = System.BitConverter.ToUInt32(record.Bytes, 0);
						if (Level > 0)
							InTable = true;
						break;
					case (int)LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFInnerTableCell:
						InnerCell = record.Bytes[0] == 1;
						break;
				}
			}
		}
	}
}
