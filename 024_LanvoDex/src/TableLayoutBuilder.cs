/*
 * Turns laid-out table nodes into a nested tree of table, row and cell elements, visiting each
 * cell's content into the cell that holds it. Visit sends table nodes to BuildTable. When the
 * node's grid has entries, BuildGridTable picks either a uniform row/column layout or an irregular
 * layout that recurses back into BuildTable for each cell. When the grid is empty, ProcessContent
 * visits the node's children directly. Every Begin call pushes the current container onto
 * containerStack and makes the new element current, so Begin and End calls must stay balanced even
 * when building fails. The status field records the current nesting level, and ProcessContent
 * reads it to decide whether to wrap content in its own one-cell table.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Analysis;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System;
using System.Collections;
using System.Drawing;

internal class TableLayoutBuilder : LayoutVisitor
{
    /// <summary>
    /// Nesting level of the element last opened or closed. ProcessContent wraps its content in a
    /// new table unless this is Cell.
    /// </summary>
    private TableCreationStatusType status;
    /// <summary>
    /// Containers that were current before each open table, row or cell; each End call pops one to
    /// restore its parent.
    /// </summary>
    private readonly Stack containerStack = new Stack();

    internal TableLayoutBuilder(LayoutVisitor parent, DocumentContext2 context)
        : base(parent, context)
    {

    }

    /// <summary>
    /// Uses a ContextAdapter over the same context as the parent visitor.
    /// </summary>
    internal TableLayoutBuilder(DocumentContext2 context)
        : base(new ContextAdapter(context), context)
    {

    }

    /// <summary>
    /// Returns true only if the element is a table node and building it succeeded; anything else
    /// falls back to the base visit.
    /// </summary>
    internal override bool Visit(LayoutElement element)
    {
        bool flag = false;
        TableNode2 tableNode = element as TableNode2;
        // Reset so that a table visited at top level is not treated as already inside a cell,
        // which makes ProcessContent wrap it.
        status = TableCreationStatusType.None;
        if (tableNode != null)
        {
            flag = BuildTable(tableNode);
        }
        if (!flag)
        {
            return base.VisitElement(element);
        }
        // After a successful build, content following the table is appended only for elements that
        // have a parent.
        if (element.GetParent() != null)
        {
            LayoutVisitor.AppendFollowingContent(element, Context);
        }
        return flag;
    }

    private bool BuildTable(TableNode2 table)
    {
        bool result;
        // The grid must be built before its count is read; an empty grid means the node has no
        // cell structure and its children are emitted as content.
        table.BuildGrid();
        if (table.GetGrid().GetCount() != 0)
        {
            result = BuildGridTable(table);
        }
        else
        {
            result = ProcessContent(table);
        }
        return result;
    }

    private bool BuildGridTable(TableNode2 table)
    {
        bool flag = true;
        // One outer table encloses every layout branch below, and EndTable closes it even after a
        // failure.
        BeginTable(GetHorizontalAlignment(table), GetLeftIndent(table), GetTopMargin(table));
        if (HasUniformGrid(table))
        {
            // When all rows share the same cell boundaries, cells map one-to-one onto table cells;
            // otherwise each grid entry becomes a cell whose content is rebuilt recursively.
            flag = BuildRegularTable(table);
        }
        else if (!table.GetGrid().IsVertical())
        {
            // Horizontal irregular grid: a single row as tall as the first entry, with one cell
            // per entry.
            RectangleF firstBounds = table.GetGrid().GetCell(0).GetBounds();
            BeginRow(firstBounds.Height);
            for (int i = 0; i < table.GetGrid().GetCount(); i++)
            {
                RectangleF cellBounds = table.GetGrid().GetCell(i).GetBounds();
                BeginCell(cellBounds.Width, table.GetGrid().GetCell(i).IsBordered());
                // Cell content is cast to TableNode2, so a nested grid produces a nested table
                // inside this cell. The loop stops at the first failure, but EndCell has already
                // run so the stack stays balanced.
                flag &= BuildTable((TableNode2)table.GetGrid().GetCell(i).GetContent());
                EndCell();
                if (!flag)
                {
                    break;
                }
            }
            EndRow();
        }
        else
        {
            // Vertical irregular grid: each entry gets its own row holding one full-width cell.
            for (int i = 0; i < table.GetGrid().GetCount(); i++)
            {
                RectangleF rowBounds = table.GetGrid().GetCell(i).GetBounds();
                BeginRow(rowBounds.Height);
                RectangleF cellBounds = table.GetGrid().GetCell(i).GetBounds();
                BeginCell(cellBounds.Width, table.GetGrid().GetCell(i).IsBordered());
                flag &= BuildTable((TableNode2)table.GetGrid().GetCell(i).GetContent());
                EndCell();
                EndRow();
                if (!flag)
                {
                    break;
                }
            }
        }
        EndTable();
        return flag;
    }

    private bool BuildRegularTable(TableNode2 table)
    {
        bool result = true;
        if (!table.GetGrid().IsVertical())
        {
            result = BuildHorizontalTable(table, result);
        }
        else
        {
            result = BuildVerticalTable(table, result);
        }
        return result;
    }

    private bool BuildVerticalTable(TableNode2 table, bool succeeded)
    {
        // Each top-level grid entry is one row. Its sub-entries, if there are any, are the cells
        // in that row.
        for (int row = 0; row < table.GetGrid().GetCount(); row++)
        {
            RectangleF rowBounds = table.GetGrid().GetCell(row).GetBounds();
            BeginRow(rowBounds.Height);
            // An entry with no sub-entries becomes a single cell with the entry's own width and
            // content.
            if (table.GetGrid().GetCell(row).GetCount() == 0)
            {
                RectangleF cellBounds = table.GetGrid().GetCell(row).GetBounds();
                BeginCell(cellBounds.Width, table.GetGrid().GetCell(row).IsBordered());
                succeeded &= ProcessContent((TableNode2)table.GetGrid().GetCell(row).GetContent());
                EndCell();
            }
            else
            {
                for (int column = 0; column < table.GetGrid().GetCell(row).GetCount(); column++)
                {
                    RectangleF cellBounds = table.GetGrid().GetCell(row).GetCell(column).GetBounds();
                    BeginCell(cellBounds.Width, table.GetGrid().GetCell(row).GetCell(column).IsBordered());
                    succeeded &= ProcessContent((TableNode2)table.GetGrid().GetCell(row).GetCell(column).GetContent());
                    EndCell();
                    // On failure the inner loop stops first, and EndRow still runs before the
                    // outer loop stops.
                    if (!succeeded)
                    {
                        break;
                    }
                }
            }
            EndRow();
            if (!succeeded)
            {
                break;
            }
        }
        return succeeded;
    }

    private bool BuildHorizontalTable(TableNode2 table, bool succeeded)
    {
        // When the first column has no sub-entries, the whole grid is laid out as one row, one
        // cell per column, as tall as the grid bounds.
        if (table.GetGrid().GetCell(0).GetCount() == 0)
        {
            RectangleF gridBounds = table.GetGrid().GetBounds();
            BeginRow(gridBounds.Height);
            float overlap = 0f;
            for (int i = 0; i < table.GetGrid().GetCount(); i++)
            {
                // Before the first column, the table's offset from the nearest enclosing table
                // node is measured. If there is no such ancestor, the section's left margin is
                // used. When the offset is more than 1, a bordered spacer cell holding an empty
                // paragraph is added. For example, a table at left 80 with an enclosing table at
                // 50 gets a 30-wide spacer.
                if (i == 0)
                {
                    LayoutElement parent = table.GetParent();
                    while (parent != null && !(parent is TableNode2))
                    {
                        parent = parent.GetParent();
                    }
                    float parentLeft;
                    if (parent != null)
                    {
                        RectangleF parentBounds = parent.GetBounds();
                        parentLeft = parentBounds.Left;
                    }
                    else
                    {
                        parentLeft = (float)Context.GetSection().GetFormat().GetAttribute(FormatAttributeEnum.LeftMargin);
                    }
                    RectangleF tableBounds = table.GetBounds();
                    float indent = tableBounds.Left - parentLeft;
                    if (indent > 1f)
                    {
                        BeginCell(indent, true);
                        Context.GetContainer().Add(LayoutVisitor.CreateEmptyParagraph());
                        EndCell();
                    }
                }

                GridCell2 cell = table.GetGrid().GetCell(i);
                RectangleF cellBounds = cell.GetBounds();
                float width = cellBounds.Width;
                // A gap cell is narrowed by the overlap carried from the previous content cell; if
                // the overlap exceeds its width, it shrinks to 1. A gap before any content cell
                // sees an overlap of 0 and keeps its width.
                if (cell.IsGap())
                {
                    if (overlap > width)
                    {
                        width = 1f;
                    }
                    else
                    {
                        width -= overlap;
                    }
                }
                else
                {
                    // A content cell is widened by 4, or by the next gap's width minus 1 when that
                    // gap is wider than 4. For example, width 100 followed by a gap of 10 gives
                    // 109 and the gap becomes 1. With a following gap of 3, the cell becomes 104
                    // and the gap falls to 1. With a gap of 4 the gap ends up 0.
                    overlap = 4f;
                    if (i + 1 != table.GetGrid().GetCount())
                    {
                        GridCell2 next = table.GetGrid().GetCell(i + 1);
                        if (next.IsGap())
                        {
                            RectangleF nextBounds = next.GetBounds();
                            if (nextBounds.Width > overlap)
                            {
                                RectangleF gapBounds = next.GetBounds();
                                overlap = gapBounds.Width - 1f;
                            }
                        }
                    }
                    width += overlap;
                }

                BeginCell(width, cell.IsBordered());
                succeeded &= ProcessContent((TableNode2)cell.GetContent());
                EndCell();
                if (!succeeded)
                {
                    break;
                }
            }
            EndRow();
            return succeeded;
        }

        // Otherwise, the row count and row heights come from the first column's sub-entries, and
        // each row takes the matching sub-entry from every column.
        for (int row = 0; row < table.GetGrid().GetCell(0).GetCount(); row++)
        {
            RectangleF rowBounds = table.GetGrid().GetCell(0).GetCell(row).GetBounds();
            BeginRow(rowBounds.Height);
            for (int column = 0; column < table.GetGrid().GetCount(); column++)
            {
                // A column with fewer sub-entries than the current row index fills that row with a
                // cell of the column's full width and content. Every such row processes that
                // content again.
                if (row >= table.GetGrid().GetCell(column).GetCount())
                {
                    RectangleF columnBounds = table.GetGrid().GetCell(column).GetBounds();
                    BeginCell(columnBounds.Width, table.GetGrid().GetCell(column).IsBordered());
                    succeeded &= ProcessContent((TableNode2)table.GetGrid().GetCell(column).GetContent());
                }
                else
                {
                    RectangleF cellBounds = table.GetGrid().GetCell(column).GetCell(row).GetBounds();
                    BeginCell(cellBounds.Width, table.GetGrid().GetCell(column).GetCell(row).IsBordered());
                    succeeded &= ProcessContent((TableNode2)table.GetGrid().GetCell(column).GetCell(row).GetContent());
                }
                EndCell();
                if (!succeeded)
                {
                    break;
                }
            }
            EndRow();
            if (!succeeded)
            {
                break;
            }
        }
        return succeeded;
    }

    private bool ProcessContent(TableNode2 table)
    {
        // Requires a node with an empty grid; a node with cell structure must go through
        // BuildGridTable instead.
        bool result = false;
        // Inside an open cell the content goes straight into it. At any other level it gets its
        // own table, row and cell so that it still lands in a cell.
        bool wrapInTable = status != TableCreationStatusType.Cell;
        if (table.GetGrid().GetCount() != 0)
        {
            throw new ArgumentException();
        }
        if (wrapInTable)
        {
            BeginTable(GetHorizontalAlignment(table), GetLeftIndent(table), GetTopMargin(table));
            RectangleF rowBounds = table.GetGrid().GetBounds();
            BeginRow(rowBounds.Height);
            RectangleF cellBounds = table.GetGrid().GetBounds();
            BeginCell(cellBounds.Width, table.GetGrid().IsBordered());
        }

        // A node with no children succeeds and adds nothing to the container.
        if (table.GetChildCount() == 0)
        {
            result = true;
        }
        else
        {
            // The first item of the first row decides the path: a non-collection means every child
            // is visited and only the last child's result is returned, and an empty collection
            // yields a single empty paragraph.
            ElementCollection collection = table.GetRow(0).GetItem(0) as ElementCollection;
            if (collection == null)
            {
                foreach (ChildNode node in table)
                {
                    result = base.VisitElement(node.GetElement());
                }
            }
            else if (collection.IsEmpty())
            {
                Context.GetContainer().Add(LayoutVisitor.CreateEmptyParagraph());
                result = true;
            }
            else
            {
                // Nodes in the collection are visited one by one. When one fails, a group is built
                // from the collection and visited with the table as its parent. CollectNodes
                // records nodes in the visited set, and later nodes already in that set are
                // skipped. The result is that of the last visit made.
                ElementCollection2 visited = new ElementCollection2();
                foreach (ChildNode node in collection)
                {
                    if (visited.Contains(node))
                    {
                        continue;
                    }
                    result = base.VisitElement(node.GetElement());
                    if (!result)
                    {
                        ElementGroup group = ElementFactory.CreateGroup(collection);
                        ElementFactory.CollectNodes(collection, visited);
                        group.SetParent(table);
                        result = base.VisitElement((LayoutElement)group);
                    }
                    visited.Add(node);
                }
            }
        }

        // Closes the wrapper in reverse order of opening so the container stack is restored.
        if (wrapInTable)
        {
            EndCell();
            EndRow();
            EndTable();
        }
        return result;
    }

    /// <summary>
    /// A top margin is computed only for tables whose parent is not a table node and whose content
    /// starts exactly at the table's top. In that case it is the table's top-left corner mapped
    /// through the parent, minus the context's vertical offset; otherwise it is 0.
    /// </summary>
    private float GetTopMargin(TableNode2 table)
    {
        float num = 0f;
        if (table.GetParent() != null && !(table.GetParent() is TableNode2))
        {
            RectangleF rectangleF = table.GetContentBounds();
            RectangleF rectangleF2 = table.GetBounds();
            if (rectangleF.Top - rectangleF2.Top == 0f)
            {
                LayoutElement parent = table.GetParent();
                RectangleF rectangleF3 = table.GetBounds();
                float left = rectangleF3.Left;
                RectangleF rectangleF4 = table.GetBounds();
                num = parent.MapPoint(new PointF(left, rectangleF4.Top)).Y - Context.GetVerticalOffset();
            }
        }
        return num;
    }

    /// <summary>
    /// The new table is added to the current container before becoming current, so it nests inside
    /// whatever cell or container was open. Left margin is set only when positive and top margin
    /// only when above 1.
    /// </summary>
    private void BeginTable(HorizontalAlignmentEnum alignment, float leftIndent, float topMargin)
    {
        TableElement tableElement = new TableElement();
        tableElement.GetFormat().SetAttribute(FormatAttributeEnum.HorizontalAlignment, alignment);
        if (leftIndent > 0f)
        {
            tableElement.GetFormat().SetAttribute(FormatAttributeEnum.LeftMargin, leftIndent);
        }
        if (topMargin > 1f)
        {
            tableElement.GetFormat().SetAttribute(FormatAttributeEnum.TopMargin, topMargin);
        }
        Context.GetContainer().Add(tableElement);
        containerStack.Push(Context.GetContainer());
        Context.SetContainer(tableElement);
        status = TableCreationStatusType.Table;
    }

    private void EndTable()
    {
        Context.SetContainer((ElementBase)containerStack.Pop());
        status = TableCreationStatusType.None;
    }

    private void BeginRow(float height)
    {
        // Height is normalized against the section's page height before the row is created.
        RowElement row = new RowElement(SegmentUtil.Normalize(height, Context.GetSection().GetPageSize().Height));
        Context.GetContainer().Add(row);
        containerStack.Push(Context.GetContainer());
        Context.SetContainer(row);
        status = TableCreationStatusType.Row;
    }

    private void EndRow()
    {
        Context.SetContainer((ElementBase)containerStack.Pop());
        status = TableCreationStatusType.Table;
    }

    private void BeginCell(float width, bool bordered)
    {
        // Width is normalized against the section's page width; the bordered flag is passed
        // through unchanged.
        CellElement cell = bordered ? new CellElement(SegmentUtil.Normalize(width, Context.GetSection().GetPageSize().Width), true) : new CellElement(SegmentUtil.Normalize(width, Context.GetSection().GetPageSize().Width), false);
        Context.GetContainer().Add(cell);
        containerStack.Push(Context.GetContainer());
        Context.SetContainer(cell);
        status = TableCreationStatusType.Cell;
    }

    private void EndCell()
    {
        Context.SetContainer((ElementBase)containerStack.Pop());
        status = TableCreationStatusType.Row;
    }

    /// <summary>
    /// Checks whether every grid entry has the same number of sub-entries at the same positions and
    /// none of those sub-entries has further sub-entries. For example, if the first entry has three
    /// sub-entries with horizontal lines starting at Y 10 and 20, another entry must also have
    /// three with lines close to 10 and 20, while an entry with two fails.
    /// </summary>
    private bool HasUniformGrid(TableNode2 table)
    {
        int num = -1;
        bool result = true;
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < table.GetGrid().GetCount(); i++)
        {
            if (num == -1)
            {
                // The first entry sets the reference count and records where the lines of all but
                // its last sub-entry start: X of the vertical line for a vertical grid, Y of the
                // horizontal line otherwise.
                num = table.GetGrid().GetCell(i).GetCount();
                for (int j = 0; j < table.GetGrid().GetCell(i).GetCount() - 1; j++)
                {
                    float item;
                    if (table.GetGrid().IsVertical())
                    {
                        PointF start = table.GetGrid().GetCell(i).GetCell(j).GetVerticalLine().Start();
                        item = start.X;
                    }
                    else
                    {
                        PointF start = table.GetGrid().GetCell(i).GetCell(j).GetHorizontalLine().Start();
                        item = start.Y;
                    }
                    arrayList.Add(item);
                }
            }
            else if (table.GetGrid().GetCell(i).GetCount() != 0 && num != table.GetGrid().GetCell(i).GetCount())
            {
                result = false;
                break;
            }
            else
            {
                // Entries with no sub-entries pass without comparison, because this loop runs zero
                // times for them.
                for (int k = 0; k < table.GetGrid().GetCell(i).GetCount() - 1; k++)
                {
                    float value;
                    if (table.GetGrid().IsVertical())
                    {
                        PointF start = table.GetGrid().GetCell(i).GetCell(k).GetVerticalLine().Start();
                        value = start.X;
                    }
                    else
                    {
                        PointF start = table.GetGrid().GetCell(i).GetCell(k).GetHorizontalLine().Start();
                        value = start.Y;
                    }
                    if (!LineSegment3.AreClose(value, (float)arrayList[k]))
                    {
                        result = false;
                        break;
                    }
                }
            }
        }

        // Second pass: a sub-entry with its own sub-entries makes the grid non-uniform. The break
        // only leaves the inner loop, but the result stays false.
        if (result)
        {
            for (int l = 0; l < table.GetGrid().GetCount(); l++)
            {
                for (int m = 0; m < table.GetGrid().GetCell(l).GetCount(); m++)
                {
                    if (table.GetGrid().GetCell(l).GetCell(m).GetCount() != 0)
                    {
                        result = false;
                        break;
                    }
                }
            }
        }
        return result;
    }

    private HorizontalAlignmentEnum GetHorizontalAlignment(TableNode2 table)
    {
        // The distances to the parent's left edge, right edge and center are measured, and the
        // smallest one picks Left, Right or Center. For example, content spanning 50 to 250 in a
        // parent spanning 0 to 600 gives 50, 350 and 150, so Left is chosen. With no parent, or
        // empty parent bounds, the result is Center.
        if (table.GetParent() != null)
        {
            RectangleF rectangleF = table.GetParent().GetBounds();
            if (!rectangleF.IsEmpty)
            {
                ArrayList arrayList = new ArrayList(3);
                ArrayList arrayList2 = arrayList;
                RectangleF rectangleF2 = table.GetContentBounds();
                float left = rectangleF2.Left;
                RectangleF rectangleF3 = table.GetParent().GetBounds();
                arrayList2.Add((double)Math.Abs(left - rectangleF3.Left));
                ArrayList arrayList3 = arrayList;
                RectangleF rectangleF4 = table.GetContentBounds();
                float right = rectangleF4.Right;
                RectangleF rectangleF5 = table.GetParent().GetBounds();
                arrayList3.Add((double)Math.Abs(right - rectangleF5.Right));
                ArrayList arrayList4 = arrayList;
                PointF pointF = SegmentUtil.GetCenter(table.GetContentBounds());
                float x = pointF.X;
                PointF pointF2 = SegmentUtil.GetCenter(table.GetParent().GetBounds());
                arrayList4.Add((double)Math.Abs(x - pointF2.X));
                MinIndexHelper.FindMinIndex(arrayList, out int index);
                switch (index)
                {
                    case 1:
                        return HorizontalAlignmentEnum.Right;
                    case 0:
                        return HorizontalAlignmentEnum.Left;
                    case 2:
                        return HorizontalAlignmentEnum.Center;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
        return HorizontalAlignmentEnum.Center;
    }

    private float GetLeftIndent(TableNode2 table)
    {
        RectangleF rectangleF = table.GetBounds();
        // Offset of the table's outer left edge from its content's left edge. For example, bounds
        // at 20 and content at 12 give 8; BeginTable ignores values of 0 or less.
        return rectangleF.Left - table.GetContentBounds().Left;
    }
}
