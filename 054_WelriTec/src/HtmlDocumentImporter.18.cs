/*
 * Builds Table, TableRow and TableCell objects from an HTML XmlNode tree while the importer walks
 * it. ProcessTableNode, ProcessTableRow and ProcessTableCell push their node, a border entry, a
 * layout state and the saved currentState onto parallel stacks. They then recurse through
 * ProcessNodes, and FinishTable, ConvertRow or FinishCell pop those entries in reverse. Nested
 * tables share the same stacks, so every push in an opening method must be matched by a pop in its
 * finishing method. The column collectors fill AttributeRecords; each table parks the outer list
 * on AttributeListStack and FinishTable restores it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using WelriTec;
using WelriTec.Documents;

internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable
{
    #region Methods

    /// <summary>
    /// Init table according to the table's xml Node.
    /// </summary>
    /// <param name="tableNode"></param>
    private void ProcessTableNode(XmlNode tableNode)
    {
        BorderSet parentElement;
        TableLayoutState tableElement;

        //close a table that is still open at the same level
        if (tableStack.Count > 0 && CellStack.Count == 0)
        {
            // An open row with no cells is dropped, removing both its border entry and the row
            // object, so no empty row is emitted; a row with cells is converted before the table
            // is closed.
            if (TableRowStack.Count > 0)
            {
                if (TableRowStack.Peek().Cells.Count == 0)
                {
                    ElementEntryStack.Pop();
                    tableStack.Peek().Rows.Remove(TableRowStack.Peek());
                    TableRowStack.Pop();
                }
                else
                {
                    ConvertRow(TableRowStack.Peek(), tableStack.Peek());
                }
            }
            // The node, layout state and table all come from the tops of their stacks, so they
            // belong to the same table being closed.
            FinishTable(NodeStack.Peek(), RowStateStack.Peek(), tableStack.Peek());
        }

        // Column records gathered before this table are parked here and cleared below, so this
        // table collects its own; FinishTable pops them back.
        if (AttributeRecords != null)
            AttributeListStack.Push(AttributeRecords);

        // Only an outermost table gets a fresh base style on StateStack, cloned from DefaultState
        // when one exists.
        if (tableStack.Count == 0)
        {
            CellStyleBuilder style;
            if (DefaultState != null)
                style = DefaultState.Clone();
            else
                style = new CellStyleBuilder();

            if (IsOutsideNamedAncestor(tableNode))
            {
                // The entry under the top of stateStack is read by popping the top and pushing it
                // back, so the stack ends unchanged; this needs at least two entries.
                if (stateStack.Count > 1)
                {
                    CellStyleBuilder topState = stateStack.Pop();
                    if (stateStack.Peek().HasValue(7))
                        style.SetBackColor(stateStack.Peek().GetBackColor());
                    stateStack.Push(topState);
                }
            }
            else if (stateStack.Count > 0 && stateStack.Peek() != null && stateStack.Peek().HasValue(7))
            {
                style.SetBackColor(stateStack.Peek().GetBackColor());
            }

            // Left indent and text color of the resolved state are carried into the base style
            // when they are set.
            if (ResolveState().HasValue(12))
                style.SetLeftIndent(ResolveState().GetLeftIndent());
            if (ResolveState().HasValue(1))
                style.SetTextColor(ResolveState().GetTextColor());
            StateStack.Push(style);
        }

        AttributeRecords = null;

        //save parent element
        parentElement = new BorderSet(null);
        tableElement = new TableLayoutState();

        //save rows define element dictionary
        tableElement.SetRowColumns(new Dictionary<int, ArrayList>());
        // The table's span grid goes onto the shared span-grid stack that FinishTable later passes
        // to NormalizeTable.
        TableStateCurrent.GetSpanGridStack().Push(tableElement.GetSpanGrid());

        // Define table and set table style
        Table table = new Table(bodyRegions.Document, false);
        if (GetCurrentContext() != null)
            table.TableFormat.DivId = GetCurrentContext().GetDivId();

        //keep two following tables apart
        if (bodyRegions.Count > 0 && bodyRegions.LastItem.DocumentObjectType == DocumentObjectType.Table)
        {
            // The separator's break mark is hidden, so it adds no visible line between the tables.
            Paragraph separator = new Paragraph(bodyRegions.Document);
            separator.BreakCharacterFormat.Hidden = true;
            bodyRegions.Add(separator);
        }

        tableStack.Push(table);
        NodeStack.Push(tableNode);
        table.TableFormat.IsAutoResized = true;

        // This context is closed by the first ExitContext in FinishTable; the resets below apply
        // after entering it.
        EnterContext();
        ResolveState().ResetValue(10);
        ResolveState().CellBorders = new BorderSet(null);
        ResolveState().ResetValue(25);

        // Color, indent and alignment are copied only when no earlier sibling matches the name
        // checked by HasPrecedingElement. Center and Right map directly; any other alignment falls
        // back to Left.
        if (HasPrecedingElement(tableNode))
        {
            table.TableFormat.BackColor = ResolveState().GetBackColor();
            table.TableFormat.LeftIndent = ResolveState().GetLeftIndent();
            HorizontalAlignment alignment = ResolveState().GetAlignment();
            switch (alignment)
            {
                case HorizontalAlignment.Center:
                    {
                        table.TableFormat.HorizontalAlignment = RowAlignment.Center;
                        break;
                    }
                case HorizontalAlignment.Right:
                    {
                        table.TableFormat.HorizontalAlignment = RowAlignment.Right;
                        break;
                    }
                default:
                    {
                        table.TableFormat.HorizontalAlignment = RowAlignment.Left;
                        break;
                    }
            }
        }

        // These values are cleared only after the table format has read color, indent and
        // alignment from the state.
        ResolveState().ResetValue(12);
        ResolveState().ResetValue(14);
        ResolveState().ResetValue(11);
        ResolveState().ResetValue(13);

        //Parse table attribute
        ApplyTableAttributes(tableNode, tableElement, parentElement);

        // Two border entries are pushed: the parent element, then an empty one. FinishTable pops
        // them in that reverse order.
        stateStack.Push(currentState);
        currentState = ResolveState().Clone();
        ElementEntryStack.Push(parentElement);
        ElementEntryStack.Push(new BorderSet(null));
        RowStateStack.Push(tableElement);

        ProcessNodes(tableNode.ChildNodes);
        FinishTable(tableNode, tableElement, table);
    }

    /// <summary>
    /// Walks back through all earlier siblings and returns false at the first element whose local
    /// name matches; non-element siblings are skipped, and a node with no siblings yields true.
    /// </summary>
    private bool HasPrecedingElement(XmlNode node)
    {
        XmlNode sibling = node.PreviousSibling;
        while (sibling != null)
        {
            if (sibling.NodeType == XmlNodeType.Element && sibling.LocalName == BookmarkStart.b("", 9))
                return false;
            sibling = sibling.PreviousSibling;
        }
        return true;
    }

    private void FinishTable(XmlNode tableNode, TableLayoutState tableElement, Table table)
    {
        // This guard makes a repeated call a no-op, such as the call at the end of
        // ProcessTableNode after an earlier call has already closed the table.
        if (tableStack.Count == 0 || tableStack.Peek() != table)
            return;

        // Only a pending row owned by this table is converted, never a row of an enclosing table.
        if (TableRowStack.Count > 0 && TableRowStack.Peek().OwnerTable == table)
            ConvertRow(TableRowStack.Peek(), table);

        if (ElementEntryStack.Count > 0)
        {
            ElementEntryStack.Pop();
            // The first pop discards the empty entry; the second is the parent element, whose
            // borders are applied to the table format.
            ElementEntryStack.Pop().ApplyRowBorders(table.TableFormat);
        }

        if (RowStateStack.Count > 0)
            tableElement = RowStateStack.Pop();

        if (stateStack.Count > 0)
            currentState = stateStack.Pop();

        ExitContext(true);
        // NormalizeTable runs after the row and state stacks are unwound, using the shared
        // span-grid stack.
        tableElement.NormalizeTable(table, TableStateCurrent.GetSpanGridStack());

        // ContentWidth takes the table width only when the parent node's name matches; otherwise
        // it is reset to zero.
        if (tableNode.ParentNode.Name == BookmarkStart.b("", 19))
            ContentWidth = table.Width;
        else
            ContentWidth = 0f;

        //move the remembered row to the end of the table
        if (CurrentRowIndex != -1)
        {
            // A value of -1 means no row was remembered. The index is reset so the next table
            // starts without one.
            table.Rows.Add(table.Rows[CurrentRowIndex]);
            CurrentRowIndex = -1;
        }

        // Output returns to the enclosing container; a table that ended with no rows is not added
        // there.
        bodyRegions = BodyRegionsStack.Peek();
        currentTable = table;
        if (table.Rows.Count > 0)
            bodyRegions.Add(table);

        tableStack.Pop();
        if (tableStack.Count == 0)
            ExitContext(true);

        NodeStack.Pop();
        if (AttributeListStack.Count > 0)
            AttributeRecords = AttributeListStack.Pop();
        else
            AttributeRecords = null;

        // The node stack and column records are restored before PopTableContext runs last.
        PopTableContext();
    }

    /// <summary>
    /// Does nothing when no table is open. Otherwise it applies the node's attributes to the
    /// current table only while its children are processed. The format clone on RowFormatStack
    /// restores the earlier format afterward.
    /// </summary>
    private void ProcessInlineTable(XmlNode node)
    {
        if (tableStack.Count == 0)
            return;

        Table table = tableStack.Peek();
        RowFormatStack.Push(table.TableFormat.CloneFormat());
        BorderSet parentElement = new BorderSet(null);
        ElementEntryStack.Push(parentElement);
        ApplyTableAttributes(node, RowStateStack.Peek(), parentElement);
        ProcessNodes(node.ChildNodes);
        ElementEntryStack.Pop();
        table.TableFormat.RestoreFormat(RowFormatStack.Pop());
    }

    /// <summary>
    /// Column attributes are repeated span times, so AttributeRecords holds one entry per column; a
    /// span of 3 adds the same dictionary three times, and a span of zero or less adds nothing.
    /// When the node has children, only matching child nodes contribute and the node's own
    /// attributes are ignored. A node whose children are all whitespace therefore adds nothing.
    /// </summary>
    private void CollectChildAttributes(XmlNode columnNode)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        int span = ReadColumnAttributes(columnNode, attributes);

        if (columnNode.ChildNodes.Count > 0)
        {
            //save the each size of columns
            foreach (XmlNode spanNode in columnNode.ChildNodes)
            {
                if (spanNode.NodeType == XmlNodeType.Whitespace)
                    continue;
                if (spanNode.Name.ToLower() != BookmarkStart.b("", 1))
                    continue;

                attributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                span = ReadColumnAttributes(spanNode, attributes);
                if (AttributeRecords == null)
                    AttributeRecords = new List<Dictionary<string, string>>();
                for (int i = 0; i < span; i++)
                    AttributeRecords.Add(attributes);
            }
            return;
        }

        if (AttributeRecords == null)
            AttributeRecords = new List<Dictionary<string, string>>();
        for (int i = 0; i < span; i++)
            AttributeRecords.Add(attributes);
    }

    /// <summary>
    /// Single-column form: the node's attributes are added span times, sharing one dictionary
    /// instance.
    /// </summary>
    private void CollectNodeAttributes(XmlNode columnNode)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        int span = ReadColumnAttributes(columnNode, attributes);
        if (AttributeRecords == null)
            AttributeRecords = new List<Dictionary<string, string>>();
        for (int i = 0; i < span; i++)
            AttributeRecords.Add(attributes);
    }

    private void ProcessTableCell(XmlNode tdNode)
    {
        //close the previous cell of the same table
        if (BodyRegionsStack.Count > 0
            && BodyRegionsStack.Peek().Owner is TableCell
            && tableStack.Peek() == BodyRegionsStack.Peek().Owner.Owner.Owner as Table)
        {
            // The previous cell is closed only when the current container is a cell of the table
            // on top; the cell's owner chain, three steps up, leads to that table.
            FinishCell(NodeStack.Peek(), CellStack.Peek());
        }

        TableRow tableRow;
        if (tableStack.Count > 0
            && (TableRowStack.Count == 0 || TableRowStack.Peek().OwnerTable != tableStack.Peek()))
        {
            //a cell without a row
            EnterContext();
            // A cell with no row of the open table gets an implicit row, its own context and a
            // child border entry.
            tableRow = tableStack.Peek().AddRow(true, false);
            TableRowStack.Push(tableRow);
            ElementEntryStack.Push(ElementEntryStack.Peek().CreateChild());
        }
        else
        {
            // Rows and cells nest in step, so an open row has one more entry than the open cells;
            // for example, one row with one open cell gives 1 and 1. On a mismatch the content is
            // processed into the current container without a new cell.
            if (TableRowStack.Count == 0 || TableRowStack.Count != CellStack.Count + 1)
            {
                ProcessNodes(tdNode.ChildNodes);
                return;
            }
            tableRow = TableRowStack.Peek();
        }

        //Define cell
        int index = RowStateStack.Peek().GetSpan(tableRow.OwnerTable.Rows.Count - 1);
        TableCell tableCell = tableRow.AddCell(false);
        tableCell.HTMLColIndex = index;
        HasPendingMerge = false;
        // Content now goes into the cell; pushing this container lets FinishCell restore the outer
        // one.
        bodyRegions = tableCell.Items;

        // Push cell
        CellStack.Push(tableCell);
        NodeStack.Push(tdNode);
        BodyRegionsStack.Push(bodyRegions);

        //Set cell style
        tableCell.CellFormat.IsAutoResized = true;
        currentParagraph = null;
        EnterContext();
        // A cell whose name matches is marked as a header in its state.
        if (tdNode.Name.ToLower() == BookmarkStart.b("", 15))
            ResolveState().SetIsHeader(true);

        ElementEntryStack.Push(ElementEntryStack.Peek().CreateChild());
        ConvertRowCells(tdNode, tableCell, tableRow.OwnerTable.Rows.Count - 1, RowStateStack.Peek(), ElementEntryStack.Peek());
        // The outer state is saved here and restored by FinishCell.
        stateStack.Push(currentState);
        currentState = ResolveState().Clone();
        ElementOpenStack.Push(true);

        ProcessNodes(tdNode.ChildNodes);
        FinishCell(tdNode, tableCell);

        //a cell may not end with a table
        if (tableCell.ChildObjects.LastItem is Table)
            tableCell.AddParagraph();
    }

    private void FinishCell(XmlNode tdNode, TableCell tableCell)
    {
        // A cell that is not on top was already closed, for example by the next sibling cell, so
        // the call returns without doing anything.
        if (CellStack.Count == 0 || tableCell != CellStack.Peek())
            return;

        // At least one container always stays on BodyRegionsStack.
        if (BodyRegionsStack.Count > 1)
        {
            BodyRegionsStack.Pop();
            bodyRegions = BodyRegionsStack.Peek();
        }

        ElementOpenStack.Pop();
        if (stateStack.Count > 0)
            currentState = stateStack.Pop();

        ExitContext(true);
        CellStack.Pop();
        NodeStack.Pop();
        ElementEntryStack.Pop();
    }

    private void ProcessTableRow(XmlNode rowNode)
    {
        // Nodes whose name matches, or rows outside any table, are not rows; only their children
        // are processed.
        if (rowNode.Name.ToLower() == BookmarkStart.b("", 10) || tableStack.Count == 0)
        {
            ProcessNodes(rowNode.ChildNodes);
            return;
        }

        Table table = tableStack.Peek();
        // The previous row is converted only if it is still the table's last row.
        if (TableRowStack.Count > 0 && TableRowStack.Peek() == table.LastRow)
            ConvertRow(TableRowStack.Peek(), tableStack.Peek());

        TableRow tableRow = table.AddRow(true, false);
        TableRowStack.Push(tableRow);
        NodeStack.Push(rowNode);

        // The first row copies the table format onto its row format.
        if (tableRow == table.FirstRow)
            table.TableFormat.CopyPropertiesTo(tableRow.RowFormat);

        // Header status follows the parent's name, and such a row's index is kept so FinishTable
        // adds it again at the end.
        if (rowNode.ParentNode.Name == BookmarkStart.b("", 10))
            tableRow.IsHeader = true;
        else if (tableRow.IsHeader)
            tableRow.IsHeader = false;

        if (rowNode.ParentNode.Name == BookmarkStart.b("", 10))
            CurrentRowIndex = table.Rows.Count - 1;

        EnterContext();
        BorderSet rowElement = new BorderSet(ElementEntryStack.Peek());
        ElementEntryStack.Push(rowElement);

        //Parse row attribute
        ApplyRowAttributes(rowNode, tableRow, rowElement);
        stateStack.Push(currentState);
        currentState = ResolveState().Clone();
        // The layout state starts a new row before the cells are processed.
        RowStateStack.Peek().BeginRow();

        ProcessNodes(rowNode.ChildNodes);
        // The row is converted but stays on TableRowStack, where the next row or FinishTable finds
        // it.
        ConvertRow(tableRow, table);
    }

    #endregion
}
