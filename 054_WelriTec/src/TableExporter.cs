/*
 * Writes tables into an OpenDocument output, driven by a visitor that calls a Visit method when a
 * table, row or cell starts and an End or Content method when it finishes. Each pair is used in
 * two passes: the styles stage writes automatic styles for tables, columns, rows and cells, and
 * the content stage writes the matching table elements that refer to those styles by name. Style
 * names come from counters kept in the shared DocumentContext, so both passes must reach the same
 * elements in the same order for names to line up. A stack of TableState objects tracks nested
 * tables, and a second stack saves the per-row cell counter while an inner table runs.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters.OpenDocument.Output;
using WelriTec.Fields;
using WelriTec.Formatting;
using TableAlignment = WelriTec.Fields.Shape.TableAlignment;

internal class TableExporter
{
    /// <summary>
    /// Cell index.
    /// </summary>
    private int cellIndex;

    /// <summary>
    /// Writer context.
    /// </summary>
    private readonly DocumentContext context;

    /// <summary>
    /// Styles formatter.
    /// </summary>
    private readonly ElementWriter styleWriter;

    /// <summary>
    /// Stack used to handle cell indexes.
    /// </summary>
    private readonly Stack cellIndexStack = new Stack();

    /// <summary>
    /// Stack used to store properties of nested tables.
    /// </summary>
    private readonly Stack tableStack = new Stack();

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="TableExporter"/> class.
    /// </summary>
    /// <param name="context">The context.</param>
    internal TableExporter(DocumentContext context)
    {
        this.context = context;
        styleWriter = new ElementWriter(this.context);
    }

    #endregion

    #region Tables

    /// <summary>
    /// Visits the Table.
    /// </summary>
    /// <param name="table">Table.</param>
    /// <returns>
    /// Action to be taken when visiting a node is finished.
    /// </returns>
    internal VisitorAction VisitTable(Table table)
    {
        // In the MathML stage every visit method returns Continue at once, writing nothing and
        // leaving both stacks untouched.
        if (context.Stage == OpenDocumentWritingStage.MathML)
        {
            return VisitorAction.Continue;
        }

        ElementWriter3 writer = context.Writer;
        // A table with no children gets no TableState and its subtree is skipped; only the list
        // and frame position is updated.
        if (!table.HasChildElements)
        {
            context.UpdateListAndFramesAtPosition(table, null);
            return VisitorAction.SkipThisElement;
        }

        // The state is pushed before the skip check so that EndTable, which pops without checking,
        // stays balanced for skipped tables too.
        tableStack.Push(new TableState(table, true, false, false));
        if (ShouldSkipTable(table))
        {
            return VisitorAction.Continue;
        }

        // CalculateColumns must run first, since the column widths and the table width below are
        // read from its result.
        CurrentTable.CalculateColumns();
        int[] columnWidths = CurrentTable.GetColumnWidths();
        string tableWidth = ValueConverter3.FormatNumber(CurrentTable.GetWidth());
        if (context.IsWritingStyles())
        {
            styleWriter.BeginStyle(NextTableStyleName(), "");
            styleWriter.BeginStyle(false, true);
            writer.WriteStartElement("");
            writer.WriteAttribute("",
                DocEnumConverter.FormatTableAlignment((TableAlignment)table.TableFormat.GetPropertyValue(4010)));
            writer.WriteAttribute("", tableWidth);
            writer.WriteAttribute("", GetTableIndent());
            // Keep-with-next is taken from the first row only, and the attribute is written only
            // when that row defines the property.
            object keepWithNext = table.FirstRow.RowFormat.GetProperty(4380);
            if (keepWithNext != null)
            {
                writer.WriteAttribute("", (bool)keepWithNext ? "" : "");
            }

            writer.WriteEndElement("");
            writer.WriteEndElement("");
            // One column style is emitted per computed column width, each under a freshly numbered
            // column style name.
            for (int i = 0; i < columnWidths.Length; i++)
            {
                styleWriter.BeginStyle(NextColumnStyleName(), "");
                writer.WriteEmptyElement("", new object[] { "", ValueConverter3.FormatNumber(columnWidths[i]) });
                writer.WriteEndElement("");
            }
        }

        // The content stage calls NextTableStyleName and NextColumnStyleName in the same order as
        // the styles stage, so each element refers to the style written for it there.
        if (context.IsWritingContent())
        {
            if (table.FirstNonMarkupDescendant.DocumentObjectType == DocumentObjectType.TableCell)
            {
                // Saved here and restored in EndTable, because the nested rows reset cellIndex to
                // zero.
                cellIndexStack.Push(cellIndex);
            }

            writer.WriteStartElement("");
            writer.WriteAttribute("", NextTableStyleName());
            for (int i = 0; i < columnWidths.Length; i++)
            {
                writer.WriteEmptyElement("", new object[] { "", NextColumnStyleName() });
            }
        }

        return VisitorAction.Continue;
    }

    /// <summary>
    /// Visits the TableEnd.
    /// </summary>
    /// <param name="table">Table.</param>
    /// <returns>
    /// Action to be taken when visiting a node is finished.
    /// </returns>
    internal VisitorAction EndTable(Table table)
    {
        if (context.Stage == OpenDocumentWritingStage.MathML)
        {
            return VisitorAction.Continue;
        }

        // Only the content stage opened an element in VisitTable, so only that stage closes one;
        // the skip check repeats VisitTable's so the pair matches.
        if (!ShouldSkipTable(table) && context.IsWritingContent())
        {
            context.Writer.WriteEndElement("");
            if (table.FirstNonMarkupDescendant.DocumentObjectType == DocumentObjectType.TableCell)
            {
                // Restores the outer row's cell count, so the enclosing row's end still sees the
                // cells it wrote before this table.
                cellIndex = (int)cellIndexStack.Pop();
            }
        }

        // Popped in every stage, matching the push done in VisitTable before its skip check.
        tableStack.Pop();
        context.UpdateListAndFramesAtPosition(table, null);
        return VisitorAction.Continue;
    }

    #endregion Tables

    #region Rows

    /// <summary>
    /// Visits the TableRow.
    /// </summary>
    /// <param name="row">TableRow.</param>
    /// <returns>
    /// Action to be taken when visiting a node is finished.
    /// </returns>
    internal VisitorAction VisitTableRow(TableRow row)
    {
        if (context.Stage == OpenDocumentWritingStage.MathML)
        {
            return VisitorAction.Continue;
        }

        // Reset before the skip check so that a skipped row still starts counting cells from zero.
        cellIndex = 0;
        ElementWriter3 writer = context.Writer;
        if (ShouldSkipTable(row.ParentTable))
        {
            return VisitorAction.Continue;
        }

        CurrentTable.BeginRow();
        if (context.IsWritingStyles())
        {
            // Row properties are written only when the row has an explicit non-auto height or must
            // not break across pages; otherwise the style stays empty.
            styleWriter.BeginStyle(NextRowStyleName(), "table-row");
            bool hasHeight = row.RowFormat.GetProperty(4120) != null;
            if ((hasHeight && row.RowFormat.HeightType != TableRowHeightType.Auto) ||
                !row.RowFormat.IsBreakAcrossPages)
            {
                writer.WriteStartElement("");
                if (hasHeight)
                {
                    if (row.RowFormat.HeightType == TableRowHeightType.Exactly)
                    {
                        writer.WriteAttribute("", ValueConverter3.FormatNumber(row.RowFormat.Height * 20f));
                    }
                    else if (row.RowFormat.HeightType == TableRowHeightType.AtLeast)
                    {
                        writer.WriteAttribute("", ValueConverter3.FormatNumber(row.RowFormat.Height * 20f));
                    }
                }

                if (!row.RowFormat.IsBreakAcrossPages)
                {
                    writer.WriteAttribute("", "");
                }

                writer.WriteEndElement("");
            }

            writer.WriteEndElement("");
        }

        if (context.IsWritingContent())
        {
            // A header row is wrapped in its own header-rows element, which VisitRowContent closes
            // after the row.
            if (row.RowFormat.IsHeader)
            {
                writer.WriteStartElement("table:table-header-rows");
            }

            writer.WriteStartElement("table:table-row");
            writer.WriteAttribute("", NextRowStyleName());
        }

        return VisitorAction.Continue;
    }

    /// <summary>
    /// Visits the TableRowEnd.
    /// </summary>
    /// <param name="row">TableRow.</param>
    /// <returns>
    /// Action to be taken when visiting a node is finished.
    /// </returns>
    internal VisitorAction VisitRowContent(TableRow row)
    {
        if (context.Stage == OpenDocumentWritingStage.MathML)
        {
            return VisitorAction.Continue;
        }

        ElementWriter3 writer = context.Writer;
        if (!ShouldSkipTable(row.ParentTable) && context.IsWritingContent())
        {
            // If no cell element was written for the row, one empty element per column is written
            // so the row is not left empty.
            if (cellIndex == 0)
            {
                for (int i = 0; i < CurrentTable.GetColumnCount(); i++)
                {
                    writer.WriteEmptyElement("");
                }
            }

            writer.WriteEndElement("");
            if (row.IsHeader)
            {
                writer.WriteEndElement("");
            }
        }

        CurrentTable.EndRow();
        context.UpdateListAndFramesAtPosition(row, null);
        return VisitorAction.Continue;
    }

    #endregion

    #region Cells

    /// <summary>
    /// Visits the TableCell.
    /// </summary>
    /// <param name="cell">TableCell.</param>
    /// <returns>
    /// Action to be taken when visiting a node is finished.
    /// </returns>
    internal VisitorAction VisitTableCell(TableCell cell)
    {
        if (context.Stage == OpenDocumentWritingStage.MathML)
        {
            return VisitorAction.Continue;
        }

        ElementWriter3 writer = context.Writer;
        if (ShouldSkipTable(cell.OwnerRow.OwnerTable))
        {
            return VisitorAction.Continue;
        }

        // Cells that continue a horizontal or vertical merge produce no output at all; the cell
        // that starts the merge covers them through its span attributes.
        if (cell.CellFormat.HorizontalMerge == CellMerge.Continue ||
            cell.CellFormat.VerticalMerge == CellMerge.Continue)
        {
            return VisitorAction.SkipThisElement;
        }

        if (context.IsWritingStyles())
        {
            styleWriter.BeginStyle(NextCellStyleName(), "table-cell");
            CellFormatter formatter = new CellFormatter(context);
            formatter.ApplyCellFormat(cell);
            writer.WriteEndElement("");
        }

        // The content element is written only when CurrentTable reports a current cell; the end
        // method uses the same test to decide whether to close it.
        if (!context.IsWritingContent() || CurrentTable.GetCurrentCell() == null)
        {
            return VisitorAction.Continue;
        }

        writer.WriteStartElement("table:table-cell");
        cellIndex++;
        string styleName = NextCellStyleName();
        writer.WriteAttribute("", styleName);
        // Spans come from the computed layout in CurrentTable, not from the cell's merge flags;
        // spans of one are left out.
        if (CurrentTable.GetCurrentCell().GetColumnSpan() > 1)
        {
            writer.WriteAttribute("table:number-columns-spanned", CurrentTable.GetCurrentCell().GetColumnSpan());
        }

        if (CurrentTable.GetCurrentCell().GetRowSpan() > 1)
        {
            writer.WriteAttribute("", CurrentTable.GetCurrentCell().GetRowSpan());
        }

        return VisitorAction.Continue;
    }

    /// <summary>
    /// Visits the TableCellEnd.
    /// </summary>
    /// <param name="cell">TableCell.</param>
    /// <returns>
    /// Action to be taken when visiting a node is finished.
    /// </returns>
    internal VisitorAction VisitCellContent(TableCell cell)
    {
        if (context.Stage == OpenDocumentWritingStage.MathML)
        {
            return VisitorAction.Continue;
        }

        ElementWriter3 writer = context.Writer;
        if (!ShouldSkipTable(cell.OwnerRow.OwnerTable) && context.IsWritingContent() &&
            CurrentTable.GetCurrentCell() != null)
        {
            writer.WriteEndElement("");
        }

        CurrentTable.EndCell();
        context.UpdateListAndFramesAtPosition(cell, null);
        return VisitorAction.Continue;
    }

    #endregion

    #region Support methods

    /// <summary>
    /// Generates the name of next table style.
    /// </summary>
    internal string NextTableStyleName()
    {
        // Each call advances the table counter in the context and builds the name from the new
        // value, so calling it twice yields two different names.
        context.SetTableIndex(context.GetTableIndex() + 1);
        return string.Format("", context.GetTableIndex());
    }

    /// <summary>
    /// Generates the name of next column style.
    /// </summary>
    internal string NextColumnStyleName()
    {
        context.SetColumnIndex(context.GetColumnIndex() + 1);
        return string.Format("", context.GetColumnIndex());
    }

    /// <summary>
    /// Generates the name of next row.
    /// </summary>
    internal string NextRowStyleName()
    {
        context.SetRowIndex(context.GetRowIndex() + 1);
        return string.Format("", context.GetRowIndex());
    }

    /// <summary>
    /// Generates the name of next cell.
    /// </summary>
    internal string NextCellStyleName()
    {
        context.SetCellIndex(context.GetCellIndex() + 1);
        return string.Format("", context.GetCellIndex());
    }

    /// <summary>
    /// Indent value: centered and right aligned tables are offset within the
    /// document width, otherwise the smallest left indent of the rows is used.
    /// </summary>
    /// <returns>Indent value.</returns>
    private string GetTableIndent()
    {
        // For centred tables the indent is half the free width, e.g. a converted document width of
        // 9000 and a table width of 6000 give 1500; right-aligned tables get the whole 3000.
        TableAlignment alignment = (TableAlignment)CurrentTable.GetTable().TableFormat.GetPropertyValue(4010);
        switch (alignment)
        {
            case TableAlignment.Center:
                return ValueConverter3.FormatNumber(
                    (UnitConverter.FromPoints(GetDocWidth()) - CurrentTable.GetWidth()) / 2);
            case TableAlignment.Right:
                return ValueConverter3.FormatNumber(
                    UnitConverter.FromPoints(GetDocWidth()) - CurrentTable.GetWidth());
        }

        Table table = CurrentTable.GetTable();
        // For any other alignment, the smallest left indent over all rows is used, starting from
        // int.MaxValue so the first row always lowers it.
        int indent = int.MaxValue;
        for (int index = 0; index < table.Rows.Count; index++)
        {
            indent = Math.Min((int)table.Rows[index].RowFormat.LeftIndent, indent);
        }

        return ValueConverter3.FormatNumber(indent);
    }

    /// <summary>
    /// Gets the width of the document.
    /// </summary>
    private double GetDocWidth()
    {
        Table table = CurrentTable.GetTable();
        // A table whose first non-markup descendant is a cell measures against that cell's width
        // minus its left and right paddings instead of the page.
        if (table.FirstNonMarkupDescendant.DocumentObjectType == DocumentObjectType.TableCell)
        {
            TableCell cell = (TableCell)CurrentTable.GetTable().FirstNonMarkupDescendant;
            CellFormat cellFormat = cell.CellFormat;
            return cellFormat.CellWidth - cellFormat.Paddings.Left - cellFormat.Paddings.Right;
        }

        Section section = (Section)table.GetAncestor(DocumentObjectType.Section);
        // Walks back through earlier sibling sections until one starts a new page or no sibling is
        // left, since that section's page setup governs the page.
        while (section.BreakCode != SectionBreakType.NewPage && section.PreviousSibling != null)
        {
            object previous = section.PreviousSibling;
            if (previous is Section)
            {
                section = (Section)previous;
            }
        }

        PageSetup pageSetup = section.PageSetup;
        // Fixed default margins are used unless the section properties hold explicit values for
        // them.
        double leftMargin = ValueConverter3.ToPoints(3d);
        if (section.SectPr.HasValue(2280))
        {
            leftMargin = pageSetup.Margins.Left;
        }

        double rightMargin = ValueConverter3.ToPoints(1.499);
        if (section.SectPr.HasValue(2290))
        {
            rightMargin = pageSetup.Margins.Right;
        }

        SizeF size = pageSetup.PageSize;
        // Usable width is page width minus both margins, e.g. 612 minus 72 and 72 gives 468.
        return size.Width - leftMargin - rightMargin;
    }

    /// <summary>
    /// Determines whether the table must not be written in the current writing stage.
    /// </summary>
    /// <returns>
    /// <c>true</c> if the table is skipped; otherwise, <c>false</c>.
    /// </returns>
    private bool ShouldSkipTable(Table table)
    {
        // Tables are always skipped while the context suppresses them. When not writing a header
        // or footer, or when the table has no parent object, a table is kept only in the
        // automatic-styles or master-page stage and only if it has no parent object. A table that
        // is not skipped by these tests is written unless it sits in a shape that ShapeHelper
        // reports as skipped.
        bool hasParentObject = DocumentContext.HasAnyParentObject(table);
        if (context.IsSuppressingTables())
        {
            return true;
        }

        if (!context.IsWritingHeaderFooter() || !hasParentObject)
        {
            if (context.Stage != OpenDocumentWritingStage.StylesAutomaticStyles &&
                context.Stage != OpenDocumentWritingStage.StylesMasterPage)
            {
                return true;
            }

            if (hasParentObject)
            {
                return true;
            }
        }

        if (!(table.ParentObject is ShapeObject))
        {
            return false;
        }

        return ShapeHelper.IsSkipped(table.ParentObject as ShapeObject);
    }

    /// <summary>
    /// Gets the state of the table being written.
    /// </summary>
    private TableState CurrentTable
    {
        // Peek throws when no table is open, so this may only be read between a VisitTable that
        // pushed a state and its EndTable.
        get { return tableStack.Peek() as TableState; }
    }

    #endregion Support methods
}
