/*
 * Emits table markup while a visitor walks a table tree through paired calls: WriteTable and
 * WriteTableEnd around each table, WriteRow and WriteRowContent around each row, and WriteCell and
 * WriteCellFooter around each cell. Each call first checks the context's zri() kind and
 * ShouldSkip, then writes through the context's writer in up to two passes, chosen by zrg() and
 * zrh(). Each table's TableCellBorders is cached in bordersByTable and pushed on bordersStack,
 * whose top is CurrentBorders, so a table's opening call must run before its rows and cells.
 * cellCount counts the cells emitted in the current row and is saved on cellCountStack around
 * tables whose first non-markup descendant is a TableCell.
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
	/// Counts the cells emitted for the current row in the zrh() pass. WriteRow resets it, and
	/// WriteRowContent tests it for zero.
	/// </summary>
	private int cellCount;
	private readonly DocumentContext2 context;
	private readonly RtfExporter exporter;
	/// <summary>
	/// Holds the outer cellCount while an inner table is written. WriteTable pushes and
	/// WriteTableEnd pops under the same test, so the two must stay matched.
	/// </summary>
	private readonly Stack cellCountStack = new Stack();
	private readonly Stack bordersStack = new Stack();
	/// <summary>
	/// Keeps one TableCellBorders per table, so a revisited table reuses its existing object.
	/// </summary>
	private Hashtable bordersByTable = new Hashtable();

	internal TableWriter(DocumentContext2 context)
	{
		this.context = context;
		this.exporter = new RtfExporter(this.context);
	}

	internal VisitResult WriteTable(Table table)
	{
		table.byz();
		// ContentKind3 value 7 turns each of the six Write methods into a no-op that returns 0.
		if (this.context.zri() == (ContentKind3)7)
		{
			return (VisitResult)0;
		}
		MarkupWriter2 writer = this.context.zre();
		// An empty table is passed to zqx and returns 1 before anything is pushed on bordersStack.
		if (!table.HasChildElements)
		{
			this.context.zqx(table, null);
			return (VisitResult)1;
		}
		TableCellBorders borders;
		if (this.bordersByTable.ContainsKey(table))
		{
			borders = this.bordersByTable[table] as TableCellBorders;
		}
		else
		{
			borders = new TableCellBorders(table, true, false, false);
			this.bordersByTable.Add(table, borders);
		}
		// The push comes before ShouldSkip, so a skipped table still leaves an entry for
		// WriteTableEnd to pop.
		this.bordersStack.Push(borders);
		if (this.ShouldSkip(table))
		{
			return (VisitResult)0;
		}
		// Rewinds the row index, so a cached borders object starts again from its first row.
		this.CurrentBorders.ResetRowIndex();
		int[] columnWidths = this.CurrentBorders.GetColumnWidths();
		if (this.context.zrg())
		{
			this.exporter.WriteValue(this.NextShapeId(), BookmarkStart.b("", 10));
			this.exporter.WriteStyleFlags(false, true);
			writer.jha(BookmarkStart.b("", 10));
			writer.WriteStringValue(BookmarkStart.b("", 10), DocEnumConverter.TableAlignmentToString((TableAlignment)table.TableFormat.dbg(4010)));
			// voh() unit 3 writes vok() converted, and unit 2 writes vog() divided by 100 (5000
			// gives 50). Any other unit writes a fixed string.
			if (this.CurrentBorders.Table().PreferredTableWidth.voh() == (WidthUnit2)3)
			{
				writer.WriteStringValue(BookmarkStart.b("", 10), UnitConverter3.nsf(this.CurrentBorders.Table().PreferredTableWidth.vok()));
			}
			else if (this.CurrentBorders.Table().PreferredTableWidth.voh() == (WidthUnit2)2)
			{
				writer.WriteStringValue(BookmarkStart.b("", 10), string.Format(BookmarkStart.b("", 10), this.CurrentBorders.Table().PreferredTableWidth.vog() / 100f));
			}
			else
			{
				writer.WriteStringValue(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
			}
			writer.WriteStringValue(BookmarkStart.b("", 10), this.GetTableIndent());
			object headerValue = table.FirstRow.RowFormat.dbf(4380);
			// When dbf(4380) yields null, nothing is written; otherwise the boxed bool picks one
			// of two strings.
			if (headerValue != null)
			{
				writer.WriteStringValue(BookmarkStart.b("", 10), (bool)headerValue ? BookmarkStart.b("", 10) : BookmarkStart.b("", 10));
			}
			writer.jhc(BookmarkStart.b("", 10));
			writer.jhc(BookmarkStart.b("", 10));
			// Writes one entry per grid column. Each width is divided by 20 before conversion, so
			// 1440 becomes 72.
			for (int i = 0; i < columnWidths.Length; i++)
			{
				this.exporter.WriteValue(this.NextBookmarkId(), BookmarkStart.b("", 10));
				writer.jha(BookmarkStart.b("", 10));
				writer.WriteStringValue(BookmarkStart.b("", 10), UnitConverter3.nsf(columnWidths[i] / 20f));
				if (table.TableFormat.LayoutType == LayoutType.Fixed)
				{
					writer.WriteStringValue(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
				}
				writer.jhb();
				writer.jhc(BookmarkStart.b("", 10));
			}
		}
		if (this.context.zrh())
		{
			// Saves the enclosing row's cellCount; WriteTableEnd restores it under the same test.
			if (table.FirstNonMarkupDescendant.DocumentObjectType == DocumentObjectType.TableCell)
			{
				this.cellCountStack.Push(this.cellCount);
			}
			writer.jha(BookmarkStart.b("", 10));
			writer.WriteStringValue(BookmarkStart.b("", 10), this.NextShapeId());
			// Each column draws its own bookmark id, so the counter advances by the column count.
			for (int i = 0; i < columnWidths.Length; i++)
			{
				writer.WriteProperties(BookmarkStart.b("", 10), new object[]
				{
					BookmarkStart.b("", 10),
					this.NextBookmarkId()
				});
			}
		}
		return (VisitResult)0;
	}

	internal VisitResult WriteTableEnd(Table table)
	{
		if (this.context.zri() == (ContentKind3)7)
		{
			return (VisitResult)0;
		}
		// Closing markup is written only in the zrh() pass and only for tables that were not
		// skipped, which mirrors the opening in WriteTable.
		if (!this.ShouldSkip(table) && this.context.zrh())
		{
			this.context.zre().jhc(BookmarkStart.b("", 2));
			if (table.FirstNonMarkupDescendant.DocumentObjectType == DocumentObjectType.TableCell)
			{
				this.cellCount = (int)this.cellCountStack.Pop();
			}
		}
		// Runs whenever the kind is not 7, to balance the push in WriteTable.
		this.bordersStack.Pop();
		this.context.zqx(table, null);
		return (VisitResult)0;
	}

	internal VisitResult WriteRow(TableRow row)
	{
		if (this.context.zri() == (ContentKind3)7)
		{
			return (VisitResult)0;
		}
		// Reset before the skip test, so every row starts counting from zero.
		this.cellCount = 0;
		MarkupWriter2 writer = this.context.zre();
		if (this.ShouldSkip(row.OwnerTable))
		{
			return (VisitResult)0;
		}
		this.CurrentBorders.ResetCellIndex();
		if (this.context.zrg())
		{
			this.exporter.WriteValue(this.NextCellId(), BookmarkStart.b("", 7));
			// A row property block opens only when a height is set with a non-Auto rule, or when
			// the row may not break across pages.
			if ((row.RowFormat.dbf(4120) != null && row.RowFormat.HeightType != TableRowHeightType.Auto) || !row.RowFormat.IsBreakAcrossPages)
			{
				writer.jha(BookmarkStart.b("", 7));
				if (row.RowFormat.dbf(4120) != null)
				{
					// The Exactly and AtLeast rules each write the height; any other rule writes
					// none.
					if (row.RowFormat.HeightType == TableRowHeightType.Exactly)
					{
						writer.WriteStringValue(BookmarkStart.b("", 7), UnitConverter3.nsf(row.RowFormat.Height));
					}
					else if (row.RowFormat.HeightType == TableRowHeightType.AtLeast)
					{
						writer.WriteStringValue(BookmarkStart.b("", 7), UnitConverter3.nsf(row.RowFormat.Height));
					}
				}
				if (!row.RowFormat.IsBreakAcrossPages)
				{
					writer.WriteStringValue(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
				}
				writer.jhc(BookmarkStart.b("", 7));
			}
			writer.jhc(BookmarkStart.b("", 7));
		}
		if (this.context.zrh() && row.Owner is Table)
		{
			// Header rows open one extra element, which WriteRowContent closes when row.IsHeader
			// holds.
			if (row.RowFormat.IsHeader)
			{
				writer.jha(BookmarkStart.b("", 7));
			}
			writer.jha(BookmarkStart.b("", 7));
			writer.WriteStringValue(BookmarkStart.b("", 7), this.NextCellId());
		}
		return (VisitResult)0;
	}

	internal VisitResult WriteRowContent(TableRow row)
	{
		if (this.context.zri() == (ContentKind3)7)
		{
			return (VisitResult)0;
		}
		MarkupWriter2 writer = this.context.zre();
		if (!this.ShouldSkip(row.OwnerTable) && this.context.zrh())
		{
			// When the row emitted no cell, this writes one jhg per column.
			if (this.cellCount == 0)
			{
				for (int i = 0; i < this.CurrentBorders.ColumnCount(); i++)
				{
					writer.jhg(BookmarkStart.b("", 18));
				}
			}
			if (row.OwnerBase is Table)
			{
				writer.jhc(BookmarkStart.b("", 18));
				if (row.IsHeader)
				{
					writer.jhc(BookmarkStart.b("", 18));
				}
			}
		}
		// Advances the row even for skipped tables, so later rows line up with their border data.
		this.CurrentBorders.AdvanceRow();
		this.context.zqx(row, null);
		return (VisitResult)0;
	}

	internal VisitResult WriteCell(TableCell cell)
	{
		if (this.context.zri() == (ContentKind3)7)
		{
			return (VisitResult)0;
		}
		if (this.ShouldSkip(cell.OwnerRow.OwnerTable))
		{
			return (VisitResult)0;
		}
		MarkupWriter2 writer = this.context.zre();
		// Cells that continue a merge write no content. Kind 0 returns 1 at once; otherwise one
		// placeholder is written per spanned column. For example, GridSpan 3 makes three jhg calls
		// and adds 3 to cellCount.
		if (cell.CellFormat.HorizontalMerge == CellMerge.Continue || cell.CellFormat.VerticalMerge == CellMerge.Continue)
		{
			if (this.context.zri() == (ContentKind3)0)
			{
				return (VisitResult)1;
			}
			writer.jhg(BookmarkStart.b("", 14));
			this.cellCount++;
			for (int i = 1; i < cell.GridSpan; i++)
			{
				writer.jhg(BookmarkStart.b("", 14));
				this.cellCount++;
			}
			return (VisitResult)1;
		}
		if (this.context.zrg())
		{
			this.exporter.WriteValue(this.NextSpanId(), BookmarkStart.b("", 14));
			TableCellFormatWriter formatWriter = new TableCellFormatWriter(this.context);
			formatWriter.WriteCellFormat(cell);
			writer.jhc(BookmarkStart.b("", 14));
		}
		if (this.context.zrh() && this.CurrentBorders.CurrentCell() != null)
		{
			writer.jha(BookmarkStart.b("", 14));
			this.cellCount++;
			string id = this.NextSpanId();
			writer.WriteStringValue(BookmarkStart.b("", 14), id);
			// zwn() and zwo() are written only when above 1, so a one-by-one cell carries only its
			// id.
			if (this.CurrentBorders.CurrentCell().zwn() > 1)
			{
				writer.WriteIntValue(BookmarkStart.b("", 14), this.CurrentBorders.CurrentCell().zwn());
			}
			if (this.CurrentBorders.CurrentCell().zwo() > 1)
			{
				writer.WriteIntValue(BookmarkStart.b("", 14), this.CurrentBorders.CurrentCell().zwo());
			}
		}
		return (VisitResult)0;
	}

	internal VisitResult WriteCellFooter(TableCell cell)
	{
		if (this.context.zri() == (ContentKind3)7)
		{
			return (VisitResult)0;
		}
		MarkupWriter2 writer = this.context.zre();
		if (!this.ShouldSkip(cell.OwnerRow.OwnerTable) && this.context.zrh())
		{
			if (this.CurrentBorders.CurrentCell() != null)
			{
				writer.jhc(BookmarkStart.b("", 16));
			}
			// Adds one jhg per extra grid column from GridSpanEx; a span of 1 adds none.
			for (int i = 1; i < cell.GridSpanEx; i++)
			{
				writer.jhg(BookmarkStart.b("", 16));
			}
		}
		// Advances even when the table is skipped, so the cell index follows the visit order.
		this.CurrentBorders.AdvanceToNextCell();
		this.context.zqx(cell, null);
		return (VisitResult)0;
	}

	internal string NextShapeId()
	{
		// Passes the counter plus one to the context, then formats the value read back.
		this.context.zrw(this.context.zrv() + 1);
		return string.Format(BookmarkStart.b("", 2), this.context.zrv());
	}

	internal string NextBookmarkId()
	{
		// Passes the counter plus one to the context, then formats the value read back.
		this.context.zry(this.context.zrx() + 1);
		return string.Format(BookmarkStart.b("", 5), this.context.zrx());
	}

	internal string NextCellId()
	{
		this.context.zrv(this.context.zrz() + 1);
		return string.Format(BookmarkStart.b("", 0), this.context.zrz());
	}

	internal string NextSpanId()
	{
		this.context.__n6b86b273ff34fce19d6b804e(this.context.zsa() + 1);
		return string.Format(BookmarkStart.b("", 11), this.context.zsa());
	}

	/// <summary>
	/// Centered tables are indented by half the spare width and right-aligned tables by all of it.
	/// If abnn gives 9000 and TotalWidth is 7000, centering yields 1000. Other alignments use the
	/// smallest row LeftIndent.
	/// </summary>
	private string GetTableIndent()
	{
		TableAlignment alignment = (TableAlignment)this.CurrentBorders.Table().TableFormat.dbg(4010);
		switch (alignment)
		{
		case TableAlignment.Center:
			return UnitConverter3.nse((UnitConverter2.abnn(this.GetAvailableWidth()) - this.CurrentBorders.TotalWidth()) / 2);
		case TableAlignment.Right:
			return UnitConverter3.nse(UnitConverter2.abnn(this.GetAvailableWidth()) - this.CurrentBorders.TotalWidth());
		}
		Table table = this.CurrentBorders.Table();
		// Starting at int.MaxValue lets the first row's indent win Math.Min. With no rows, that
		// start value itself is converted.
		float indent = int.MaxValue;
		for (int i = 0; i < table.Rows.Count; i++)
		{
			TableRow row = table.Rows[i];
			if (row == null)
			{
				break;
			}
			indent = Math.Min(row.RowFormat.LeftIndent, indent);
		}
		return UnitConverter3.nsf(indent);
	}

	/// <summary>
	/// For a table whose first non-markup descendant is a cell, the width is that cell's CellWidth
	/// minus its left and right paddings. Otherwise it is the page width minus the margins of the
	/// section reached by walking back to a NewPage break or to the first section.
	/// </summary>
	private double GetAvailableWidth()
	{
		Table table = this.CurrentBorders.Table();
		if (table.FirstNonMarkupDescendant.DocumentObjectType == DocumentObjectType.TableCell)
		{
			TableCell cell = (TableCell)this.CurrentBorders.Table().FirstNonMarkupDescendant;
			CellFormat format = cell.CellFormat;
			return format.CellWidth - format.Paddings.Left - format.Paddings.Right;
		}
		Section section = (Section)table.apb(DocumentObjectType.Section);
		while (section.BreakCode != SectionBreakType.NewPage && section.PreviousSibling != null)
		{
			DocumentObject previous = (DocumentObject)section.PreviousSibling;
			if (previous is Section)
			{
				section = (Section)previous;
			}
		}
		PageSetup pageSetup = section.PageSetup;
		// The nsw(3d) and nsw(1.499) defaults apply unless the section sets properties 2280 and
		// 2290.
		double left = UnitConverter3.nsw(3d);
		if (section.SectPr.HasValue(2280))
		{
			left = pageSetup.Margins.Left;
		}
		double right = UnitConverter3.nsw(1.499);
		if (section.SectPr.HasValue(2290))
		{
			right = pageSetup.Margins.Right;
		}
		return pageSetup.PageSize.Width - left - right;
	}

	private bool ShouldSkip(Table table)
	{
		// Skips when zsf() holds. Unless zrf() and DocumentContext2.zqx(table) both hold, it also
		// skips when the kind is neither 4 nor 5, or when zqx is true. Any table still left is
		// skipped only if its parent is a wrappable ShapeObject.
		bool isNested = DocumentContext2.zqx(table);
		if (this.context.zsf())
		{
			return true;
		}
		if (!this.context.zrf() || !isNested)
		{
			if (this.context.zri() != (ContentKind3)4 && this.context.zri() != (ContentKind3)5)
			{
				return true;
			}
			if (isNested)
			{
				return true;
			}
		}
		if (!(table.ParentObject is ShapeObject))
		{
			return false;
		}
		return ShapeWriter3.IsWrappableShape(table.ParentObject as ShapeObject);
	}

	/// <summary>
	/// Peeks without popping, so it is valid only between a table's push in WriteTable and its pop
	/// in WriteTableEnd.
	/// </summary>
	private TableCellBorders CurrentBorders
	{
		get
		{
			return this.bordersStack.Peek() as TableCellBorders;
		}
	}
}
