/*
 * Builds a tree of table, row and cell objects from Word binary text and its property runs, where
 * every position is an index into document.SharedContext().agvk. BuildRowCells is the entry point
 * for one table: it reads the column widths once, then calls BuildRow for each row. BuildRow calls
 * BuildCell for each cell, and BuildCell calls BuildRowCells again one depth deeper when it meets
 * a nested table. Properties at a position come from MetricsParserAccess as a PageRef and are
 * decoded by RowInfo. Document must be set before any call, and each builder returns the position
 * just past what it consumed.
 */
using System;
using System.IO;
using System.Collections;
using LanvoDex.Actions;
using SprmEnum = LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum;

internal class WordTableBuilder
{
	private Registry2 header;
	private FontLoader document;

	public Registry2 Header
	{
		get
		{
			return this.header;
		}
		set
		{
			this.header = value;
		}
	}

	public FontLoader Document
	{
		get
		{
			return this.document;
		}
		set
		{
			this.document = value;
		}
	}

	/// <summary>
	/// Gathers the sprms at a position that drive row and cell formatting, and always returns a
	/// group, which is empty when nothing matches.
	/// </summary>
	internal CellGroup CollectTableRows(PageRef page)
	{
		CellGroup group = new CellGroup();
		foreach (Sprm current in page.amqd())
		{
			if (current.Descriptor().aagh() == SprmDescriptor.SgcType.Table)
			{
				group.ykv().Add(current);
			}
			else if (current.Descriptor().aagf() == 25707)
			{
				// For sprm 25707 the first four operand bytes are read as an offset, so the
				// current item's stream is moved there before the group reads from it.
				this.document.CurrentItem().ymh().BaseStream.Position = (long)BitConverter.ToUInt32(current.OperandBytes(), 0);
				group.__n5feceb66ffc86f38d952786c(this.document.CurrentItem().ymh());
			}
		}
		return group;
	}

	/// <summary>
	/// Builds one table at the given nesting depth into parent and returns the first position after
	/// the table.
	/// </summary>
	internal int BuildRowCells(ByteBuffer parent, int startValue, uint tableDepth)
	{
		int position = startValue;
		PageRef page = this.document.MetricsParserAccess().__n5feceb66ffc86f38d952786c((long)position);
		RowInfo info = new RowInfo(page);
		// Column widths are computed once from the table's start and are passed unchanged to every
		// row.
		short[] cellWidths = this.ReadCellBoundaries(position, tableDepth);
		int cellEnd = this.GetCellEnd(position, tableDepth);
		CellGroup group = this.CollectTableRows(this.document.MetricsParserAccess().__n5feceb66ffc86f38d952786c((long)cellEnd));
		parent.aile(new CellBoundaries(cellWidths));
		parent.aile(new EndOfRowMark());
		parent.ailf().akfx(this.document, group.ykv());
		// Nested tables continue while the nesting level at a position is at least tableDepth,
		// while top-level tables continue while the paragraph is marked in-table; both stop at the
		// end of the buffer.
		if (tableDepth > 1u)
		{
			while (info.CellLimit >= tableDepth && position < this.document.SharedContext().agvk.Length)
			{
				position = this.BuildRow(parent, position, cellWidths, tableDepth);
				page = this.document.MetricsParserAccess().__n5feceb66ffc86f38d952786c((long)position);
				info = new RowInfo(page);
			}
		}
		else
		{
			while (info.InTable && position < this.document.SharedContext().agvk.Length)
			{
				position = this.BuildRow(parent, position, cellWidths, tableDepth);
				page = this.document.MetricsParserAccess().__n5feceb66ffc86f38d952786c((long)position);
				info = new RowInfo(page);
			}
		}
		return position;
	}

	/// <summary>
	/// Returns the cell count from the first sprmTDefTable operand in the group, or 0 when the
	/// group has none.
	/// </summary>
	internal int CountCellDefinitions(CellGroup group)
	{
		foreach (Sprm sprm in group.ykv())
		{
			SprmEnum opcode = (SprmEnum)sprm.Descriptor().aagf();
			if (opcode == SprmEnum.sprmTDefTable)
			{
				TableDefinition definition = new TableDefinition();
				BinaryReader binaryReader = new BinaryReader(new MemoryStream(sprm.OperandBytes()));
				definition.__n5feceb66ffc86f38d952786c(binaryReader);
				return definition.qxr().Count;
			}
		}
		return 0;
	}

	/// <summary>
	/// Builds one row, adds it to parent and returns the position after the row's end mark.
	/// </summary>
	protected int BuildRow(ByteBuffer parent, int startValue, short[] cellWidths, uint tableDepth)
	{
		int position = startValue;
		PageRef page = this.document.MetricsParserAccess().__n5feceb66ffc86f38d952786c((long)position);
		RowInfo info = new RowInfo(page);
		TableRow row = new TableRow();
		int cellEnd = this.GetCellEnd(position, tableDepth);
		PageRef endPage = this.document.MetricsParserAccess().__n5feceb66ffc86f38d952786c((long)cellEnd);
		CellGroup group = this.CollectTableRows(endPage);
		int cellCount = 0;
		// Descriptors cover only the one-character range [cellEnd, cellEnd + 1), which is the
		// row's end mark.
		CellDescriptor[] descriptors = this.document.OutlineParserAccess().amqr((long)cellEnd, (long)(cellEnd + 1));
		if (group != null)
		{
			row.RowElement(new RowFormatting());
			row.RowElement().aiky(this.document, group, descriptors);
			cellCount = this.CountCellDefinitions(group);
		}
		int cellOffset = 0;
		int cellIndex = 0;
		if (tableDepth > 1u)
		{
			while (true)
			{
				if (position >= this.document.SharedContext().agvk.Length)
				{
					break;
				}
				if (this.document.SharedContext().agvk[position] == 13 && info.IsInnerTable)
				{
					break;
				}
				if (!info.InTable)
				{
					break;
				}
				// For nested rows the cell count from sprmTDefTable ends the row: with 3
				// definitions the loop stops after cells 0, 1 and 2 and steps over one more
				// position. When no definition exists, cellCount is 0 and no cells are built.
				if (cellCount == cellIndex)
				{
					position++;
					break;
				}
				position = this.BuildCell(row, position, group, cellWidths, ref cellOffset, cellIndex, tableDepth);
				cellIndex++;
				page = this.document.MetricsParserAccess().__n5feceb66ffc86f38d952786c((long)position);
				info = new RowInfo(page);
			}
		}
		else
		{
			while (true)
			{
				if (position >= this.document.SharedContext().agvk.Length)
				{
					break;
				}
				// At depth 1, character code 7 at a position flagged IsCellEnd ends the row.
				if (this.document.SharedContext().agvk[position] == 7 && info.IsCellEnd)
				{
					break;
				}
				if (!info.InTable)
				{
					break;
				}
				position = this.BuildCell(row, position, group, cellWidths, ref cellOffset, cellIndex, tableDepth);
				cellIndex++;
				page = this.document.MetricsParserAccess().__n5feceb66ffc86f38d952786c((long)position);
				info = new RowInfo(page);
			}
		}
		parent.aild().Add(row);
		// Skips the row's end mark so that the caller continues at the next row.
		position++;
		return position;
	}

	/// <summary>
	/// Builds one cell into row. Its content ends just past the next cell mark, and a nested table
	/// inside it is handled by recursion.
	/// </summary>
	protected int BuildCell(TableRow row, int startValue, CellGroup group, short[] cellWidths, ref int cellOffset, int rowId, uint tableDepth)
	{
		int position = startValue;
		CellRecord cell = new CellRecord();
		int cellEnd = this.SkipMergedCells(startValue, tableDepth);
		if (group != null)
		{
			cell.apwf(new TableCellProperties());
			cell.apwg().ApplySprms(this.document, group, rowId, cellOffset, cellWidths);
			// cellOffset adds up grid spans across the row; for example, spans 1 and 2 give 3 as
			// the offset for the third cell.
			cellOffset += cell.apwg().GridSpan.amom();
		}
		while (position < cellEnd)
		{
			PageRef page = this.document.MetricsParserAccess().__n5feceb66ffc86f38d952786c((long)position);
			RowInfo info = new RowInfo(page);
			// A position at or below the current nesting level is ordinary content that uses one
			// position. A deeper level starts a nested table, and BuildRowCells jumps past all of
			// it.
			if (info.CellLimit <= tableDepth)
			{
				ContentSection item = new ContentSection();
				cell.apwe().Add(item);
				position++;
			}
			else
			{
				ByteBuffer nested = new ByteBuffer();
				cell.apwe().Add(nested);
				position = this.BuildRowCells(nested, position, tableDepth + 1u);
			}
		}
		row.Children().Add(cell);
		return position;
	}

	/// <summary>
	/// Collects column edges from every row of the table, then turns the sorted distinct edges into
	/// widths.
	/// </summary>
	protected short[] ReadCellBoundaries(int startValue, uint tableDepth)
	{
		ArrayList boundaries = new ArrayList();
		ArrayList widths = new ArrayList();
		int position = startValue;
		PageRef page = this.document.MetricsParserAccess().__n5feceb66ffc86f38d952786c((long)position);
		RowInfo info = new RowInfo(page);
		int cellStart = this.FindNextCell(position, out position, tableDepth);
		Console.Out.WriteLine(PdfNamedAction.b("", 0) + cellStart);
		int stalls = 0;
		while (info.InTable)
		{
			foreach (Sprm sprm in page.amqd())
			{
				if (sprm.Descriptor().aagf() != 54792)
				{
					continue;
				}
				byte[] operand = sprm.OperandBytes();
				if (operand == null || operand.Length < 3)
				{
					continue;
				}
				// Byte 2 is read as a count, capped by how many 16-bit values fit after offset 3.
				// With an 11-byte operand and byte 2 = 4, min(4, 3) gives 3, so the last value
				// read is at offset 9.
				int count = Math.Min((int)operand[2], (operand.Length - 5) / 2);
				for (int i = 0; i < count; i++)
				{
					short left = BitConverter.ToInt16(operand, 3 + i * 2);
					if (!boundaries.Contains(left))
					{
						boundaries.Add(left);
					}
					short right = BitConverter.ToInt16(operand, 3 + (i + 1) * 2);
					if (!boundaries.Contains(right))
					{
						boundaries.Add(right);
					}
				}
			}
			// Stops after two scans in a row that did not move position, which happens at the end
			// of the buffer, so the loop cannot spin forever.
			if (stalls > 1)
			{
				break;
			}
			page = this.document.MetricsParserAccess().__n5feceb66ffc86f38d952786c((long)cellStart);
			info = new RowInfo(page);
			int previous = position;
			cellStart = this.FindNextCell(position, out position, tableDepth);
			stalls = position == previous ? stalls + 1 : 0;
			Console.Out.WriteLine(PdfNamedAction.b("", 0) + cellStart + PdfNamedAction.b("", 0) + tableDepth);
		}
		// Distinct edges {0, 1440, 2880} give widths {1440, 1440}. With fewer than two edges the
		// result is empty.
		boundaries.Sort();
		for (int i = 0; i < boundaries.Count - 1; i++)
		{
			widths.Add((short)((short)boundaries[i + 1] - (short)boundaries[i]));
		}
		return (short[])widths.ToArray(typeof(short));
	}

	/// <summary>
	/// Returns the position of the mark that ends the current cell or row and sets tablePosition to
	/// one past it. When the start already meets the stop rule, both equal the start.
	/// </summary>
	internal int FindNextCell(int position, out int tablePosition, uint tableDepth)
	{
		int cellStart = position;
		PageRef page = this.document.MetricsParserAccess().__n5feceb66ffc86f38d952786c((long)position);
		RowInfo info = new RowInfo(page);
		if (tableDepth > 1u)
		{
			while (true)
			{
				// At nested depth, stop at a mark that ends an inner row or leaves the table, as
				// long as the nesting level is not deeper than tableDepth; otherwise scan to the
				// next character code 13.
				if ((info.IsInnerTable || !info.InTable) && info.CellLimit <= tableDepth)
				{
					break;
				}
				while (this.document.SharedContext().agvk[position] != 13 && this.document.SharedContext().agvk.Length - 1 != position)
				{
					position++;
				}
				cellStart = position;
				page = this.document.MetricsParserAccess().__n5feceb66ffc86f38d952786c((long)position);
				info = new RowInfo(page);
				// The last index also ends the scan, so position never runs past the buffer.
				if (this.document.SharedContext().agvk.Length - 1 == position)
				{
					break;
				}
				position++;
			}
		}
		else
		{
			// At depth 1, scan from one character code 7 to the next until a position is flagged
			// IsCellEnd or is no longer in a table.
			while (!info.IsCellEnd && info.InTable)
			{
				while (this.document.SharedContext().agvk[position] != 7 && this.document.SharedContext().agvk.Length - 1 != position)
				{
					position++;
				}
				cellStart = position;
				page = this.document.MetricsParserAccess().__n5feceb66ffc86f38d952786c((long)position);
				info = new RowInfo(page);
				if (this.document.SharedContext().agvk.Length - 1 == position)
				{
					break;
				}
				position++;
			}
		}
		tablePosition = position;
		return cellStart;
	}

	/// <summary>
	/// Keeps only the mark position and drops the position after it.
	/// </summary>
	protected int GetCellEnd(int value, uint tableDepth)
	{
		int result;
		return this.FindNextCell(value, out result, tableDepth);
	}

	/// <summary>
	/// Returns the position just past the end of the current cell: at nested depth after the first
	/// position flagged IsInnerTableCell, and at depth 1 after the next character code 7, or just
	/// past the last index if neither is found.
	/// </summary>
	protected int SkipMergedCells(int startValue, uint tableDepth)
	{
		int position = startValue;
		if (tableDepth > 1u)
		{
			PageRef page = this.document.MetricsParserAccess().__n5feceb66ffc86f38d952786c((long)startValue);
			RowInfo info = new RowInfo(page);
			while (!info.IsInnerTableCell && position < this.document.SharedContext().agvk.Length - 1)
			{
				position++;
				page = this.document.MetricsParserAccess().__n5feceb66ffc86f38d952786c((long)position);
				info = new RowInfo(page);
			}
			position++;
		}
		else
		{
			while (this.document.SharedContext().agvk[position] != 7 && position < this.document.SharedContext().agvk.Length - 1)
			{
				position++;
			}
			position++;
		}
		return position;
	}

	/// <summary>
	/// Decodes the table flags from the sprms at one position; flags not present stay false and
	/// CellLimit stays 0.
	/// </summary>
	internal class RowInfo
	{
		public bool InTable;
		public bool IsCellEnd;
		public bool IsInnerTable;
		public bool IsInnerTableCell;
		public uint CellLimit;

		public RowInfo(PageRef page)
		{
			foreach (Sprm sprm in page.amqd())
			{
				SprmEnum opcode = (SprmEnum)sprm.Descriptor().aagf();
				switch (opcode)
				{
					case SprmEnum.sprmPFTtp:
						// Each flag is true only when the first operand byte equals 1.
						this.IsCellEnd = sprm.OperandBytes()[0] == 1;
						break;
					case SprmEnum.sprmPFInTable:
						this.InTable = sprm.OperandBytes()[0] == 1;
						break;
					case SprmEnum.sprmPFInnerTtp:
						this.IsInnerTable = sprm.OperandBytes()[0] == 1;
						break;
					case SprmEnum.sprmPFInnerTableCell:
						this.IsInnerTableCell = sprm.OperandBytes()[0] == 1;
						break;
					// A nonzero nesting level also sets InTable, even if sprmPFInTable is absent
					// or comes later with 0; sprm order decides the final value.
					case SprmEnum.sprmPItap:
						this.CellLimit = BitConverter.ToUInt32(sprm.OperandBytes(), 0);
						if (this.CellLimit > 0u)
						{
							this.InTable = true;
						}
						break;
				}
			}
		}
	}
}
