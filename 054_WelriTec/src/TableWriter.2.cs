/*
 * Writes a document's tables, rows and cells to the DocumentWriter supplied by the context, as
 * paired start and end callbacks that each return a WriteResult. WriteTable pushes a TableFrame,
 * cached per table, onto a stack, and EndTable pops it, so CurrentFrame is the innermost open
 * table while its rows and cells are written. Each write and end method returns at once when the
 * channel is 7, and ShouldSkip suppresses output. Property markup is written when zsh() is true
 * and structure markup when zsi() is true. Id counters live on the context and are advanced by the
 * Next*Id methods.
 */
using System;
using System.Collections;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;

internal class TableWriter
{
	/// <summary>
	/// Counts the cell slots written in the current row. WriteRow resets it to 0, and
	/// WriteCellContent adds one per slot, including merged placeholders.
	/// </summary>
	private int cellDepth;

	private readonly DocumentContext2 context;

	private readonly CommentWriter commentWriter;

	/// <summary>
	/// Holds the outer table's cellDepth while a table whose first non-markup descendant is a cell
	/// is written, and gives it back in EndTable.
	/// </summary>
	private readonly Stack cellDepthStack = new Stack();

	/// <summary>
	/// Holds one TableFrame per open table. The innermost table is on top.
	/// </summary>
	private readonly Stack frames = new Stack();

	/// <summary>
	/// Lets a table that is visited again reuse its existing frame instead of building a new one.
	/// </summary>
	private Hashtable frameCache = new Hashtable();

	internal TableWriter(DocumentContext2 context)
	{
		this.context = context;
		commentWriter = new CommentWriter(this.context);
	}

	internal WriteResult WriteTable(Table table)
	{
		table.ApplyStyle();
		bool flag = context.zsj() == (Channel)7;
		if (flag)
		{
			return WriteResult.CONTINUE;
		}
		DocumentWriter writer = context.zsf();
		// A table with no children is released and its children are skipped, without pushing a
		// frame.
		if (!table.HasChildElements)
		{
			context.zry(table, null);
			return WriteResult.SKIP_CHILDREN;
		}
		TableFrame frame = null;
		if (frameCache.ContainsKey(table))
		{
			frame = frameCache[table] as TableFrame;
		}
		else
		{
			frame = new TableFrame(table, true, false, false);
			frameCache.Add(table, frame);
		}
		// The frame is pushed before the skip test because EndTable pops it whether or not the
		// table was skipped, which keeps the stack balanced.
		frames.Push(frame);
		if (ShouldSkip(table))
		{
			return WriteResult.CONTINUE;
		}
		CurrentFrame.abuo();
		// Holds the grid column widths, used both for gridCol properties and for the per-column
		// tbl entries below.
		int[] array = CurrentFrame.abuu();
		if (context.zsh())
		{
			commentWriter.abrs(NextTableId(), "tblPr");
			commentWriter.abrs(false, true);
			writer.jhn("tblPr");
			writer.pvq("tblPr", CharacterCodes.zvn((TableAlignment)table.TableFormat.dbt(4010)));
			// Width kind 3 writes an absolute width. Kind 2 writes a percentage: vpg() of 50 gives
			// 0.5, which "{0:0%}" formats as "50%". Any other kind only marks the type.
			if (CurrentFrame.abuv().PreferredTableWidth.vph() == (ImageKind)3)
			{
				writer.pvq("w", UnitConverter4.ntf((double)CurrentFrame.abuv().PreferredTableWidth.vpk()));
			}
			else if (CurrentFrame.abuv().PreferredTableWidth.vph() == (ImageKind)2)
			{
				writer.pvq("tblW", string.Format("{0:0%}", CurrentFrame.abuv().PreferredTableWidth.vpg() / 100f));
			}
			else
			{
				writer.pvq("type", "pct");
			}
			writer.pvq("tblW", GetTableIndent());
			// The header flag of the first row is written only when that attribute is actually
			// set. A null value means it is absent.
			object headerValue = table.FirstRow.RowFormat.dbs(4380);
			if (headerValue != null)
			{
				writer.pvq("tblBorders", (bool)headerValue ? "true" : "false");
			}
			writer.jhp("tblPr");
			writer.jhp("tblGrid");
			for (int i = 0; i < array.Length; i++)
			{
				commentWriter.abrs(NextRowId(), "gridCol");
				writer.jhn("gridCol");
				writer.pvq("gridCol", UnitConverter4.ntf((double)(array[i] / 20f)));
				// The layout check sits inside the loop, so the autofit value is repeated for
				// every grid column.
				if ((int)table.TableFormat.LayoutType == 0)
				{
					writer.pvq("tblLayout", "autofit");
				}
				writer.jho();
				writer.jhp("gridCol");
			}
		}
		if (!context.zsi())
		{
			return WriteResult.CONTINUE;
		}
		// A table whose first descendant is a cell saves the current cellDepth so that its rows do
		// not disturb the outer row's count.
		bool flag5 = table.FirstNonMarkupDescendant.DocumentObjectType == DocumentObjectType.TableCell;
		if (flag5)
		{
			cellDepthStack.Push(cellDepth);
		}
		writer.jhn("tbl");
		writer.pvq("tbl", NextTableId());
		for (int j = 0; j < array.Length; j++)
		{
			writer.pvl("tbl", new object[] { "gridCol", NextRowId() });
		}
		return WriteResult.CONTINUE;
	}

	internal WriteResult EndTable(Table table)
	{
		bool flag = context.zsj() == (Channel)7;
		if (flag)
		{
			return WriteResult.CONTINUE;
		}
		// These are the same conditions under which WriteTable pushed cellDepth, so the Pop here
		// matches that Push.
		if (!ShouldSkip(table) && context.zsi())
		{
			context.zsf().jhp("w:sdtContent");
			bool flag2 = table.FirstNonMarkupDescendant.DocumentObjectType == DocumentObjectType.TableCell;
			if (flag2)
			{
				cellDepth = (int)cellDepthStack.Pop();
			}
		}
		frames.Pop();
		context.zry(table, null);
		return WriteResult.CONTINUE;
	}

	internal WriteResult WriteRow(TableRow row)
	{
		bool flag = context.zsj() == (Channel)7;
		if (flag)
		{
			return WriteResult.CONTINUE;
		}
		// Reset before the skip test, so every row starts its count at zero.
		cellDepth = 0;
		DocumentWriter writer = context.zsf();
		if (ShouldSkip(row.OwnerTable))
		{
			return WriteResult.CONTINUE;
		}
		CurrentFrame.abuq();
		if (context.zsh())
		{
			commentWriter.abrs(NextCellId(), "trPr");
			bool isBreakAcrossPages = row.RowFormat.IsBreakAcrossPages;
			// The wrapper is written only when there is something to put in it: a set height that
			// is not Auto, or a row that must not split across pages.
			if ((row.RowFormat.dbs(4120) != null && row.RowFormat.HeightType != TableRowHeightType.Auto) || !row.RowFormat.IsBreakAcrossPages)
			{
				writer.jhn("w:del");
				if (row.RowFormat.dbs(4120) != null)
				{
					if (row.RowFormat.HeightType == TableRowHeightType.Exactly)
					{
						writer.pvq("w:trHeight", UnitConverter4.ntf((double)row.RowFormat.Height));
					}
					else if ((int)row.RowFormat.HeightType == 0)
					{
						writer.pvq("trHeight", UnitConverter4.ntf((double)row.RowFormat.Height));
					}
				}
				if (!row.RowFormat.IsBreakAcrossPages)
				{
					writer.pvq("w:cantSplit", "w:cantSplit");
				}
				writer.jhp("w:del");
			}
			writer.jhp("trPr");
		}
		if (!context.zsi())
		{
			return WriteResult.CONTINUE;
		}
		bool flag2 = row.Owner is Table;
		if (!flag2)
		{
			return WriteResult.CONTINUE;
		}
		// The header wrapper opens before the row so that WriteRowProperties can close it after
		// the row, in reverse order.
		bool flag6 = row.RowFormat.IsHeader;
		if (flag6)
		{
			writer.jhn("w:tcHeader");
		}
		writer.jhn("tr");
		writer.pvq("w:tr", NextCellId());
		return WriteResult.CONTINUE;
	}

	internal WriteResult WriteRowProperties(TableRow row)
	{
		bool flag = context.zsj() == (Channel)7;
		if (flag)
		{
			return WriteResult.CONTINUE;
		}
		DocumentWriter writer = context.zsf();
		if (!ShouldSkip(row.OwnerTable) && context.zsi())
		{
			// A row in which no cell slots were written gets abuw() hidden placeholders instead.
			if (cellDepth == 0)
			{
				for (int i = 0; i < CurrentFrame.abuw(); i++)
				{
					writer.jht("trHidden");
				}
			}
			if (row.OwnerBase is Table)
			{
				writer.jhp("tr");
				bool isHeader = row.IsHeader;
				if (isHeader)
				{
					writer.jhp("w:tcHeader");
				}
			}
		}
		CurrentFrame.abup();
		context.zry(row, null);
		return WriteResult.CONTINUE;
	}

	internal WriteResult WriteCellContent(TableCell cell)
	{
		bool flag = context.zsj() == (Channel)7;
		if (flag)
		{
			return WriteResult.CONTINUE;
		}
		if (ShouldSkip(cell.OwnerRow.OwnerTable))
		{
			return WriteResult.CONTINUE;
		}
		DocumentWriter writer = context.zsf();
		// A continuation of a merge writes one placeholder per spanned grid column and skips the
		// cell's content. GridSpan 3 writes three placeholders and adds 3 to cellDepth.
		if (cell.CellFormat.HorizontalMerge == CellMerge.Continue || cell.CellFormat.VerticalMerge == CellMerge.Continue)
		{
			if ((int)context.zsj() != 0)
			{
				writer.jht("cell");
				cellDepth++;
				for (int i = 1; i < cell.GridSpan; i++)
				{
					writer.jht("cell");
					cellDepth++;
				}
			}
			return WriteResult.SKIP_CHILDREN;
		}
		if (context.zsh())
		{
			commentWriter.abrs(NextParagraphId(), "tcPr");
			TableCellFormatter cellFormatter = new TableCellFormatter(context);
			cellFormatter.ApplyCellFormat(cell);
			writer.jhp("tcPr");
		}
		// Without structure output, or without a current cell in the frame, no sdt element is
		// opened.
		if (!context.zsi() || CurrentFrame.abuz() == null)
		{
			return WriteResult.CONTINUE;
		}
		writer.jhn("sdt");
		cellDepth++;
		string text = NextParagraphId();
		writer.pvq("tcW", text);
		// Merge spans are written only when they cover more than one column or row.
		bool flag7 = CurrentFrame.abuz().zxo() > 1;
		if (flag7)
		{
			writer.pvp("hmerge", CurrentFrame.abuz().zxo());
		}
		bool flag8 = CurrentFrame.abuz().zxp() > 1;
		if (flag8)
		{
			writer.pvp("vmerge", CurrentFrame.abuz().zxp());
		}
		return WriteResult.CONTINUE;
	}

	internal WriteResult WriteCell(TableCell cell)
	{
		bool flag = context.zsj() == (Channel)7;
		if (flag)
		{
			return WriteResult.CONTINUE;
		}
		DocumentWriter writer = context.zsf();
		if (!ShouldSkip(cell.OwnerRow.OwnerTable) && context.zsi())
		{
			if (CurrentFrame.abuz() != null)
			{
				writer.jhp("tcHidden");
			}
			// Writes one hidden cell for each extra grid column. GridSpanEx 3 writes two.
			for (int i = 1; i < cell.GridSpanEx; i++)
			{
				writer.jht("cellHidden");
			}
		}
		CurrentFrame.abur();
		context.zry(cell, null);
		return WriteResult.CONTINUE;
	}

	internal string NextTableId()
	{
		// Each Next*Id method reads a counter on the context, passes the incremented value to a
		// setter, and formats a new read of the counter. Tables get the prefix "_", cells "__",
		// and rows and paragraphs get none.
		DocumentContext2 ctx = context;
		ctx.zsx(ctx.zsw() + 1);
		return string.Format("_{0}", context.zsw());
	}

	internal string NextRowId()
	{
		DocumentContext2 ctx = context;
		ctx.zsz(ctx.zsy() + 1);
		return string.Format("{0}", context.zsy());
	}

	internal string NextCellId()
	{
		DocumentContext2 ctx = context;
		ctx.zsw(ctx.zta() + 1);
		return string.Format("__{0}", context.zta());
	}

	internal string NextParagraphId()
	{
		DocumentContext2 ctx = context;
		ctx.__n6b86b273ff34fce19d6b804e(ctx.ztb() + 1);
		return string.Format("{0}", context.ztb());
	}

	private string GetTableIndent()
	{
		TableAlignment tableAlignment = (TableAlignment)CurrentFrame.abuv().TableFormat.dbt(4010);
		// A centred table is indented by half the free width. An available width of 9000 and a
		// table width of 7000 give 1000.
		if (tableAlignment == TableAlignment.Center)
		{
			return UnitConverter4.nte((UnitConverter3.aboo(GetAvailableWidth()) - CurrentFrame.abux()) / 2);
		}
		if (tableAlignment == TableAlignment.Right)
		{
			return UnitConverter4.nte(UnitConverter3.aboo(GetAvailableWidth()) - CurrentFrame.abux());
		}
		Table table = CurrentFrame.abuv();
		// The large starting value is replaced by the first row's indent, so the result is the
		// smallest left indent among the rows.
		float num = 2.1474836E+09f;
		int num2 = 0;
		TableRow tableRow = table.Rows[num2];
		while (tableRow != null)
		{
			num = Math.Min(tableRow.RowFormat.LeftIndent, num);
			num2++;
			if (num2 >= table.Rows.Count)
			{
				break;
			}
			tableRow = table.Rows[num2];
		}
		return UnitConverter4.ntf((double)num);
	}

	private double GetAvailableWidth()
	{
		Table table = CurrentFrame.abuv();
		// A table whose first descendant is a cell is limited to that cell's width minus its left
		// and right paddings.
		bool flag = table.FirstNonMarkupDescendant.DocumentObjectType == DocumentObjectType.TableCell;
		if (flag)
		{
			TableCell tableCell = (TableCell)CurrentFrame.abuv().FirstNonMarkupDescendant;
			CellFormat cellFormat = tableCell.CellFormat;
			return cellFormat.CellWidth - cellFormat.Paddings.Left - cellFormat.Paddings.Right;
		}
		Section section = (Section)table.apn(DocumentObjectType.Section);
		// Walks back through earlier sections until it reaches one that starts on a new page,
		// whose page setup applies.
		while (section.BreakCode != SectionBreakType.NewPage && section.PreviousSibling != null)
		{
			DocumentObject documentObject = section.PreviousSibling;
			if (documentObject is Section)
			{
				section = (Section)documentObject;
			}
		}
		PageSetup pageSetup = section.PageSetup;
		// Fixed default margins apply unless the section properties set attribute 2280 or 2290, in
		// which case the page setup's margins are used.
		double num = UnitConverter4.ntw(3.0);
		if (section.SectPr.HasValue(2280))
		{
			num = pageSetup.Margins.Left;
		}
		double num2 = UnitConverter4.ntw(1.499);
		if (section.SectPr.HasValue(2290))
		{
			num2 = pageSetup.Margins.Right;
		}
		return pageSetup.PageSize.Width - num - num2;
	}

	private bool ShouldSkip(Table table)
	{
		bool inShape = DocumentContext2.zry(table);
		// ztg() always skips. Otherwise, unless zsg() holds and the table is in a shape, channels
		// other than 4 and 5 skip, and so does being in a shape.
		if (context.ztg())
		{
			return true;
		}
		if (!(context.zsg() && inShape))
		{
			if (context.zsj() != (Channel)4 && context.zsj() != (Channel)5)
			{
				return true;
			}
			if (inShape)
			{
				return true;
			}
		}
		// If nothing above skipped, a table whose parent is a shape is skipped only when
		// ShapeWriter.IsLinkableShape returns true for that shape.
		if (!(table.ParentObject is ShapeObject))
		{
			return false;
		}
		return ShapeWriter.IsLinkableShape(table.ParentObject as ShapeObject);
	}

	private TableFrame CurrentFrame
	{
		get
		{
			// Valid only between WriteTable's push and EndTable's pop. Stack.Peek throws on an
			// empty stack.
			return frames.Peek() as TableFrame;
		}
	}
}
