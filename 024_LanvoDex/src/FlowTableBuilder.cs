/*
 * Converts table nodes from the analysed document into nested format containers, rows and cells in
 * the converter's current container, and hands anything it cannot place to the next converter in
 * the chain. Evaluate resets the state and calls IntegralTable, which walks each node's
 * CellLayout: a node with no layout items becomes leaf content through DeployTableCell, and any
 * other node becomes a table whose rows and cells follow its layout, either as a regular grid or
 * by recursing into each item. Each Construct method adds a new container to the current one,
 * pushes the current one on mContainerStack and makes the new one current, and its matching
 * Complete method pops it back. Calls must therefore stay balanced and nested as table, then row,
 * then cell. mTableCreationStatusType tells DeployTableCell whether a cell is already open.
 */
using System;
using System.Collections;
using System.Drawing;

using LanvoDex.General.Paper.Word.ToFlowDoucment.Analysis;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class FlowTableBuilder : ElementConverter
{
    /// <summary>
    /// The level just reached: Table, Row or Cell after the matching Construct call, and one level
    /// up after each Complete call. It is a single value, not a stack, so closing a nested table
    /// sets it to None while an outer cell is still open, until the next CompleteCell sets it to
    /// Row.
    /// </summary>
    TableCreationStatusType mTableCreationStatusType = TableCreationStatusType.None;

    /// <summary>
    /// Holds the container that was current before each open table, row or cell; each Complete
    /// method pops one and makes it current again.
    /// </summary>
    readonly Stack mContainerStack = new Stack();

    internal FlowTableBuilder(ElementConverter core, ConversionContext converter) : base(core, converter)
    {
    }

    internal FlowTableBuilder(ConversionContext converter) : base(new DocumentScope(converter), converter)
    {
    }

    /// <summary>
    /// Takes only table nodes; any other element, or a table whose conversion fails, goes to
    /// EvaluateNext. The status is reset first, so a top-level leaf node is always wrapped in its
    /// own table. On success the source element is detached from its parent.
    /// </summary>
    internal override bool Evaluate(ContentElement element)
    {
        bool result = false;
        TableNode2 table = element as TableNode2;
        mTableCreationStatusType = TableCreationStatusType.None;
        if (table != null)
        {
            result = IntegralTable(table);
        }
        if (result)
        {
            if (element.GetParent() != null)
            {
                ElementConverter.DetachElement(element, TheConverter);
            }
        }
        else
        {
            result = base.EvaluateNext(element);
        }
        return result;
    }

    /// <summary>
    /// Prepare runs before the layout is read. A layout with zero items marks a node holding plain
    /// content; otherwise its items are laid out as a table, possibly recursing back here for each
    /// item.
    /// </summary>
    private bool IntegralTable(TableNode2 table)
    {
        bool result;
        table.Prepare();
        if (table.GetLayout().GetCount() == 0)
        {
            result = DeployTableCell(table);
        }
        else
        {
            result = DeployTableChild(table);
        }
        return result;
    }

    /// <summary>
    /// Opens one table for the node, fills it in one of three ways and closes it after the branch,
    /// whether or not the content succeeded.
    /// </summary>
    private bool DeployTableChild(TableNode2 table)
    {
        bool result = true;
        ConstructTable(GetTableAlignment(table), GetTableLeftCoordinate(table), GetTableTopCoordinate(table));
        CellLayout layout = table.GetLayout();
        if (IsRegularGrid(table))
        {
            result = DeployTableGrid(table);
        }
        else if (!layout.IsVertical())
        {
            // A horizontal layout becomes a single row, using the first item's height, with one
            // cell per item; each item's content goes back through IntegralTable and may become a
            // nested table.
            RectangleF rowBounds = layout.GetItem(0).GetBounds();
            ConstructRow(rowBounds.Height);
            int cellIndex = 0;
            while (cellIndex < layout.GetCount())
            {
                CellLayout cell = layout.GetItem(cellIndex);
                RectangleF cellBounds = cell.GetBounds();
                ConstructCell(cellBounds.Width, cell.IsFixedWidth());
                result &= IntegralTable((TableNode2)cell.GetContent());
                CompleteCell();
                // On failure the cell is already closed and the row and table are closed after the
                // loop, so the container stack stays balanced.
                if (!result)
                {
                    break;
                }
                cellIndex++;
            }
            CompleteRow();
        }
        else
        {
            // A vertical layout becomes one row per item, each holding a single cell as wide as
            // the item.
            int rowIndex = 0;
            while (rowIndex < layout.GetCount())
            {
                CellLayout row = layout.GetItem(rowIndex);
                RectangleF rowBounds = row.GetBounds();
                ConstructRow(rowBounds.Height);
                ConstructCell(rowBounds.Width, row.IsFixedWidth());
                result &= IntegralTable((TableNode2)row.GetContent());
                CompleteCell();
                CompleteRow();
                if (!result)
                {
                    break;
                }
                rowIndex++;
            }
        }
        CompleteTable();
        return result;
    }

    /// <summary>
    /// The result passed down starts as true and is only combined with cell results by AND.
    /// </summary>
    private bool DeployTableGrid(TableNode2 table)
    {
        bool result = true;
        if (!table.GetLayout().IsVertical())
        {
            result = DeployColumnGrid(table, result);
        }
        else
        {
            result = DeployRowGrid(table, result);
        }
        return result;
    }

    /// <summary>
    /// Items are rows. A row with no sub-items becomes one cell of the row's width; otherwise each
    /// sub-item becomes a cell. Cells go through DeployTableCell, not IntegralTable, so a content
    /// node with layout items throws there.
    /// </summary>
    private bool DeployRowGrid(TableNode2 table, bool result)
    {
        CellLayout layout = table.GetLayout();
        int rowIndex = 0;
        while (rowIndex < layout.GetCount())
        {
            CellLayout row = layout.GetItem(rowIndex);
            RectangleF rowBounds = row.GetBounds();
            ConstructRow(rowBounds.Height);
            if (row.GetCount() == 0)
            {
                ConstructCell(rowBounds.Width, row.IsFixedWidth());
                result &= DeployTableCell((TableNode2)row.GetContent());
                CompleteCell();
            }
            else
            {
                int cellIndex = 0;
                while (cellIndex < row.GetCount())
                {
                    CellLayout cell = row.GetItem(cellIndex);
                    RectangleF cellBounds = cell.GetBounds();
                    ConstructCell(cellBounds.Width, cell.IsFixedWidth());
                    result &= DeployTableCell((TableNode2)cell.GetContent());
                    CompleteCell();
                    if (!result)
                    {
                        break;
                    }
                    cellIndex++;
                }
            }
            CompleteRow();
            // The row is closed before stopping, so the stack stays balanced.
            if (!result)
            {
                break;
            }
            rowIndex++;
        }
        return result;
    }

    /// <summary>
    /// Items are columns. When the first column has no sub-items, all columns share one row as tall
    /// as the whole layout; otherwise rows are built from the first column's sub-items.
    /// </summary>
    private bool DeployColumnGrid(TableNode2 table, bool result)
    {
        CellLayout layout = table.GetLayout();
        if (layout.GetItem(0).GetCount() == 0)
        {
            RectangleF layoutBounds = layout.GetBounds();
            ConstructRow(layoutBounds.Height);
            float borrowedWidth = 0f;
            int columnIndex = 0;
            while (columnIndex < layout.GetCount())
            {
                // Before the first column, the table's left edge is measured against its nearest
                // TableNode2 ancestor, or against the section's left margin when there is none. An
                // indent over 1 becomes a fixed-width cell holding only a placeholder. Example:
                // ancestor left 50, table left 80 gives a 30-wide indent cell.
                if (columnIndex == 0)
                {
                    ContentElement ancestor = table.GetParent();
                    while (ancestor != null && !(ancestor is TableNode2))
                    {
                        ancestor = ancestor.GetParent();
                    }
                    float containerLeft;
                    if (ancestor != null)
                    {
                        RectangleF ancestorBounds = ancestor.GetBounds();
                        containerLeft = ancestorBounds.Left;
                    }
                    else
                    {
                        containerLeft = (float)TheConverter.GetSection().GetFormat().GetFormatAttribute(FormatAttributeEnum.LeftMargin);
                    }
                    RectangleF tableBounds = table.GetBounds();
                    float indent = tableBounds.Left - containerLeft;
                    if (indent > 1f)
                    {
                        ConstructCell(indent, true);
                        TheConverter.GetContainer().Add(ElementConverter.CreatePlaceholder());
                        CompleteCell();
                    }
                }
                CellLayout column = layout.GetItem(columnIndex);
                RectangleF columnBounds = column.GetBounds();
                float width = columnBounds.Width;
                // Content columns widen into a following spacer column, and spacers shrink by the
                // amount borrowed. borrowedWidth is 4, or the next spacer's width minus 1 when
                // that spacer is wider than 4. It starts at 0 and keeps its value across columns.
                // Example: a 100 column followed by a 10 spacer borrows 9, giving 109 then 1. With
                // a 3 spacer it borrows 4, giving 104, and the spacer, being narrower than 4,
                // becomes 1.
                if (column.IsSpacer())
                {
                    if (borrowedWidth > width)
                    {
                        width = 1f;
                    }
                    else
                    {
                        width -= borrowedWidth;
                    }
                }
                else
                {
                    borrowedWidth = 4f;
                    if (columnIndex + 1 != layout.GetCount())
                    {
                        CellLayout nextColumn = layout.GetItem(columnIndex + 1);
                        if (nextColumn.IsSpacer())
                        {
                            RectangleF nextBounds = nextColumn.GetBounds();
                            if (nextBounds.Width > borrowedWidth)
                            {
                                borrowedWidth = nextBounds.Width - 1f;
                            }
                        }
                    }
                    width += borrowedWidth;
                }
                ConstructCell(width, column.IsFixedWidth());
                result &= DeployTableCell((TableNode2)column.GetContent());
                CompleteCell();
                if (!result)
                {
                    break;
                }
                columnIndex++;
            }
            CompleteRow();
        }
        else
        {
            // The first column sets the row count and each row's height. A column with fewer
            // sub-items, which in a grid accepted by IsRegularGrid means none, supplies its whole
            // bounds as its cell in every row.
            int rowIndex = 0;
            while (rowIndex < layout.GetItem(0).GetCount())
            {
                RectangleF rowBounds = layout.GetItem(0).GetItem(rowIndex).GetBounds();
                ConstructRow(rowBounds.Height);
                int columnIndex = 0;
                while (columnIndex < layout.GetCount())
                {
                    CellLayout column = layout.GetItem(columnIndex);
                    CellLayout cell;
                    if (rowIndex >= column.GetCount())
                    {
                        cell = column;
                    }
                    else
                    {
                        cell = column.GetItem(rowIndex);
                    }
                    RectangleF cellBounds = cell.GetBounds();
                    ConstructCell(cellBounds.Width, cell.IsFixedWidth());
                    result &= DeployTableCell((TableNode2)cell.GetContent());
                    CompleteCell();
                    // This break leaves only the column loop; the row is closed and the row loop
                    // then stops as well.
                    if (!result)
                    {
                        break;
                    }
                    columnIndex++;
                }
                CompleteRow();
                if (!result)
                {
                    break;
                }
                rowIndex++;
            }
        }
        return result;
    }

    /// <summary>
    /// Emits the content of a node that has no layout items, and throws ArgumentException
    /// otherwise. When a cell has just been opened, the content goes straight into it. Otherwise it
    /// is wrapped in a one-row, one-cell table sized from the node's own layout bounds, which is
    /// closed at the end.
    /// </summary>
    private bool DeployTableCell(TableNode2 cell)
    {
        bool result = false;
        bool needsWrapper = !(mTableCreationStatusType == TableCreationStatusType.Cell);
        CellLayout layout = cell.GetLayout();
        if (layout.GetCount() != 0)
        {
            throw new ArgumentException("the cell contains wrong infor:");
        }
        if (needsWrapper)
        {
            ConstructTable(GetTableAlignment(cell), GetTableLeftCoordinate(cell), GetTableTopCoordinate(cell));
            RectangleF heightInfor = layout.GetBounds();
            ConstructRow(heightInfor.Height);
            RectangleF widthInfor = layout.GetBounds();
            ConstructCell(widthInfor.Width, layout.IsFixedWidth());
        }
        // A node with no children succeeds and adds nothing.
        if (cell.GetChildCount() == 0)
        {
            result = true;
        }
        else
        {
            // The first item of the first child decides the mode. When it is not an ElementList,
            // every item of the node is passed to EvaluateNext and the result is that of the last
            // one.
            ElementList contentList = cell.GetChild(0).GetItem(0) as ElementList;
            if (contentList == null)
            {
                foreach (ElementItem item in cell)
                {
                    result = base.EvaluateNext(item.GetElement());
                }
            }
            else if (contentList.IsEmpty())
            {
                // An empty list adds a placeholder to the current container and counts as success.
                TheConverter.GetContainer().Add(ElementConverter.CreatePlaceholder());
                result = true;
            }
            else
            {
                // Items are evaluated in order, each recorded in evaluatedItems once handled and
                // skipped if already recorded. When one fails, a group is built from the list, the
                // evaluated items are removed from the list, and the group, parented to the node,
                // is evaluated in its place. The returned result is that of the last evaluation.
                ElementBuffer evaluatedItems = new ElementBuffer();
                foreach (ElementItem item in contentList)
                {
                    if (evaluatedItems.Contains(item))
                    {
                        continue;
                    }
                    result = base.EvaluateNext(item.GetElement());
                    if (!result)
                    {
                        ElementGroup group = ElementFactory.CreateGroup(contentList);
                        ElementFactory.RemoveItems(contentList, evaluatedItems);
                        group.SetParent(cell);
                        result = base.EvaluateNext((ContentElement)group);
                    }
                    evaluatedItems.Add(item);
                }
            }
        }
        if (needsWrapper)
        {
            CompleteCell();
            CompleteRow();
            CompleteTable();
        }
        return result;
    }

    /// <summary>
    /// Returns 0 for a table whose parent is a TableNode2 or null, and for one whose content does
    /// not start at its top edge. Otherwise the table's top-left corner is transformed through its
    /// parent and made relative to the page top.
    /// </summary>
    private float GetTableTopCoordinate(TableNode2 table)
    {
        float result = 0f;
        if (!(table.GetParent() is TableNode2))
        {
            RectangleF contentBounds = table.GetContentBounds();
            RectangleF bounds = table.GetBounds();
            if (contentBounds.Top - bounds.Top == 0f && table.GetParent() != null)
            {
                ContentElement parent = table.GetParent();
                PointF location = parent.TransformPoint(new PointF(bounds.Left, bounds.Top));
                result = location.Y - TheConverter.GetPageTop();
            }
        }
        return result;
    }

    /// <summary>
    /// Alignment is always set. The left margin is set only for a positive X and the top margin
    /// only for a Y over 1, so smaller offsets add no margin.
    /// </summary>
    private void ConstructTable(HorizontalAlignmentEnum tableHorizontalAlignment, float XCoordinate, float YCoordinate)
    {
        FormatContainer adjuster = new FormatContainer();
        adjuster.GetFormat().SetFormatAttribute(FormatAttributeEnum.HorizontalAlignment, tableHorizontalAlignment);
        if (XCoordinate > 0)
        {
            adjuster.GetFormat().SetFormatAttribute(FormatAttributeEnum.LeftMargin, XCoordinate);
        }
        if (YCoordinate > 1)
        {
            adjuster.GetFormat().SetFormatAttribute(FormatAttributeEnum.TopMargin, YCoordinate);
        }
        TheConverter.GetContainer().Add(adjuster);
        // The outer container is pushed only after the adjuster has been added to it, so
        // CompleteTable returns to the container that holds this table.
        mContainerStack.Push(TheConverter.GetContainer());
        TheConverter.SetContainer(adjuster);
        mTableCreationStatusType = TableCreationStatusType.Table;
    }

    private void CompleteTable()
    {
        TheConverter.SetContainer((ContainerNode)mContainerStack.Pop());
        mTableCreationStatusType = TableCreationStatusType.None;
    }

    /// <summary>
    /// The height is converted with ToFlowUnit, given the section height as its second argument.
    /// The new row is then opened with the same push and swap as a table.
    /// </summary>
    private void ConstructRow(float height)
    {
        RowElement rowLevel = new RowElement(GeometryHelper.ToFlowUnit(height, TheConverter.GetSection().GetSize().Height));
        TheConverter.GetContainer().Add(rowLevel);
        mContainerStack.Push(TheConverter.GetContainer());
        TheConverter.SetContainer(rowLevel);
        mTableCreationStatusType = TableCreationStatusType.Row;
    }

    private void CompleteRow()
    {
        TheConverter.SetContainer((ContainerNode)mContainerStack.Pop());
        mTableCreationStatusType = TableCreationStatusType.Table;
    }

    /// <summary>
    /// The width is converted against the section width, and isDefinite passes straight through as
    /// the cell's second constructor argument.
    /// </summary>
    private void ConstructCell(float width, bool isDefinite)
    {
        SizeF sectionSize = TheConverter.GetSection().GetSize();
        float trueWidth = GeometryHelper.ToFlowUnit(width, sectionSize.Width);
        CellElement cellElement;
        if (isDefinite)
        {
            cellElement = new CellElement(trueWidth, true);
        }
        else
        {
            cellElement = new CellElement(trueWidth, false);
        }
        TheConverter.GetContainer().Add(cellElement);
        mContainerStack.Push(TheConverter.GetContainer());
        TheConverter.SetContainer(cellElement);
        mTableCreationStatusType = TableCreationStatusType.Cell;
    }

    private void CompleteCell()
    {
        TheConverter.SetContainer((ContainerNode)mContainerStack.Pop());
        mTableCreationStatusType = TableCreationStatusType.Row;
    }

    /// <summary>
    /// Decides whether the sub-items of all items line up. The first item sets the expected count
    /// and records the start of every sub-item but its last: the left edge X in a vertical layout,
    /// the top edge Y otherwise. Each later item with sub-items must match that count and, within
    /// FloatComparer, each recorded position; items with none are accepted. Example: rows with
    /// cells starting at X 0 and 50 match each other, but a row starting at 0 and 60 fails.
    /// </summary>
    private bool IsRegularGrid(TableNode2 table)
    {
        bool result = true;
        int expectedCount = -1;
        ArrayList edgePositions = new ArrayList();
        CellLayout layout = table.GetLayout();
        int columnIndex = 0;
        while (columnIndex < layout.GetCount())
        {
            CellLayout column = layout.GetItem(columnIndex);
            if (expectedCount == -1)
            {
                expectedCount = column.GetCount();
                int itemIndex = 0;
                while (itemIndex < column.GetCount() - 1)
                {
                    float edge;
                    if (layout.IsVertical())
                    {
                        PointF start = column.GetItem(itemIndex).GetLeftEdge().GetStartPoint();
                        edge = start.X;
                    }
                    else
                    {
                        PointF start = column.GetItem(itemIndex).GetTopEdge().GetStartPoint();
                        edge = start.Y;
                    }
                    edgePositions.Add(edge);
                    itemIndex++;
                }
            }
            else
            {
                if (column.GetCount() != 0 && expectedCount != column.GetCount())
                {
                    result = false;
                    break;
                }
                int itemIndex = 0;
                while (itemIndex < column.GetCount() - 1)
                {
                    float edge;
                    if (layout.IsVertical())
                    {
                        PointF start = column.GetItem(itemIndex).GetLeftEdge().GetStartPoint();
                        edge = start.X;
                    }
                    else
                    {
                        PointF start = column.GetItem(itemIndex).GetTopEdge().GetStartPoint();
                        edge = start.Y;
                    }
                    if (!FloatComparer.AreEqual(edge, (float)edgePositions[itemIndex]))
                    {
                        result = false;
                        break;
                    }
                    itemIndex++;
                }
            }
            columnIndex++;
        }
        // The breaks leave only their inner loop, but result is never set back to true, so a
        // failure stands. Any sub-item that has items of its own also rejects the grid.
        if (result)
        {
            int outerIndex = 0;
            while (outerIndex < layout.GetCount())
            {
                int innerIndex = 0;
                while (innerIndex < layout.GetItem(outerIndex).GetCount())
                {
                    if (layout.GetItem(outerIndex).GetItem(innerIndex).GetCount() != 0)
                    {
                        result = false;
                        break;
                    }
                    innerIndex++;
                }
                outerIndex++;
            }
        }
        return result;
    }

    /// <summary>
    /// Centre is kept when there is no parent or its bounds are empty. Otherwise the smallest of
    /// the left-edge, right-edge and centre distances picks the alignment. Example: parent 0 to 600
    /// and content 20 to 220 give distances 20, 380 and 180, so Left.
    /// </summary>
    private HorizontalAlignmentEnum GetTableAlignment(TableNode2 table)
    {
        HorizontalAlignmentEnum result = HorizontalAlignmentEnum.Center;
        if (table.GetParent() != null)
        {
            RectangleF parentBounds = table.GetParent().GetBounds();
            if (!parentBounds.IsEmpty)
            {
                ArrayList distances = new ArrayList(3);
                RectangleF contentBounds = table.GetContentBounds();
                distances.Add((double)Math.Abs(contentBounds.Left - parentBounds.Left));
                distances.Add((double)Math.Abs(contentBounds.Right - parentBounds.Right));
                PointF contentCenter = GeometryHelper.GetCenter(contentBounds);
                PointF parentCenter = GeometryHelper.GetCenter(parentBounds);
                distances.Add((double)Math.Abs(contentCenter.X - parentCenter.X));
                int nearestIndex;
                ValueAggregator.FindMinIndex(distances, out nearestIndex);
                switch (nearestIndex)
                {
                    case 0:
                        result = HorizontalAlignmentEnum.Left;
                        break;
                    case 1:
                        result = HorizontalAlignmentEnum.Right;
                        break;
                    case 2:
                        result = HorizontalAlignmentEnum.Center;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Outer bounds left minus content bounds left, for example 30 minus 20 gives 10.
    /// ConstructTable applies the result as a margin only when it is positive.
    /// </summary>
    private float GetTableLeftCoordinate(TableNode2 table)
    {
        RectangleF rect = table.GetBounds();
        return rect.Left - table.GetContentBounds().Left;
    }
}
