/*
 * Converts a FlowCombinationList into nested table, row and cell containers inside the flow
 * document's style tree, and hands any other item, or one it fails to build, to the inner filter.
 * Matches resets the state, BuildDocProtectedTree arranges the children and picks between a
 * single-cell table and a grid table, and the grid builders fill cells through BuildCellContent.
 * Each Create method adds a container to the current context.Style, pushes that style onto
 * containerStack and makes the container current. Each Close method pops the stack, so Create and
 * Close calls must pair in nesting order. The status field records the innermost open level, which
 * BuildCellContent reads to decide whether to wrap content in its own table.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System;
using System.Collections;
using System.Drawing;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.Analysis
{
    /// <summary>
    /// Creates table items to a flow document, based on the context of line and rectangle items.
    /// </summary>
    internal class TableBuilder : ElementFilter
    {
        /// <summary>
        /// Holds the current status.
        /// </summary>
        private TableCreationStatusType status;

        /// <summary>
        /// Holds a stack of containers.
        /// </summary>
        private readonly Stack containerStack = new Stack();

        internal TableBuilder(ElementFilter inner, PageContext pageContext)
            : base(inner, pageContext)
        {
        }

        /// <summary>
        /// Uses a CachedDocumentReader built on the same page context as the inner filter that
        /// receives non-table items.
        /// </summary>
        internal TableBuilder(PageContext pageContext)
            : base(new CachedDocumentReader(pageContext), pageContext)
        {
        }

        /// <summary>
        /// Builds a table for a combination list, or passes the item on to the inner filter.
        /// </summary>
        /// <param name="item">The item</param>
        /// <returns>true, if the item could be built</returns>
        internal override bool Matches(LayoutItem item)
        {
            bool returnValue = false;

            FlowCombinationList combinationList = item as FlowCombinationList;
            // Reset before any building, so a top-level BuildCellContent call sees no open cell
            // and creates its own table containers.
            status = TableCreationStatusType.None;
            if (combinationList != null)
                returnValue = this.BuildDocProtectedTree(combinationList);

            // Only a successfully built item that has a parent node triggers UpdateBottom with the
            // shared context; a root item skips it.
            if (returnValue)
            {
                if (item.GetParentNode() != null)
                    ElementFilter.UpdateBottom(item, context);
            }
            else
                returnValue = base.Matches(item);

            return returnValue;
        }

        /// <summary>
        /// Arranges the children and builds either a grid table or a single cell.
        /// </summary>
        /// <param name="combinationList">The combination list</param>
        /// <returns>true, if the method could build the item</returns>
        private bool BuildDocProtectedTree(FlowCombinationList combinationList)
        {
            bool returnValue;

            // The grid is read only after ArrangeChildren runs, because its item count decides
            // which builder is used.
            combinationList.ArrangeChildren();
            // An empty grid becomes one table with one cell; BuildCellContent throws for a
            // non-empty grid, so this check keeps that call valid.
            if (combinationList.GetGrid().GetCount() == 0)
                returnValue = BuildCellContent(combinationList);
            else
                returnValue = GetTabelItem(combinationList);

            return returnValue;
        }

        /// <summary>
        /// Gets the table item.
        /// </summary>
        /// <param name="combinationList">The combination list.</param>
        private bool GetTabelItem(FlowCombinationList combinationList)
        {
            bool returnValue = true;

            // The table is opened before the branch and closed once at the end, so every branch
            // only has to balance its own rows and cells.
            this.CreateTable(GetHorizontalAlignment(combinationList), getLeftMargin(combinationList), getLineY(combinationList));
            var grid = combinationList.GetGrid();

            // Aligned grids get a full row and column layout; otherwise a horizontal grid becomes
            // one row of cells, and a vertical grid becomes one single-cell row per item.
            if (this.HasAlignedGridLines(combinationList))
                returnValue = BuildUniformTable(combinationList);
            else if (!grid.IsVertical())
            {
                // The row takes its height from the first grid item alone.
                CreateRow(grid.GetItem(0).GetBounds().Height);
                for (int i = 0; i < grid.GetCount(); i++)
                {
                    CreateCell(grid.GetItem(i).GetBounds().Width, grid.GetItem(i).IsFixed());
                    // The &= keeps any failure; the cell is closed before the break, so the stack
                    // stays balanced, and the row is closed after the loop.
                    returnValue &= BuildCellContent((FlowCombinationList)grid.GetItem(i).GetContent());
                    CloseCellProperty();
                    if (!returnValue)
                        break;
                }
                CloseRowProperty();
            }
            else
            {
                for (int i = 0; i < grid.GetCount(); i++)
                {
                    CreateRow(grid.GetItem(i).GetBounds().Height);
                    CreateCell(grid.GetItem(i).GetBounds().Width, grid.GetItem(i).IsFixed());
                    // Each item gets its own row and cell, and both are closed before a failure
                    // breaks the loop.
                    returnValue &= BuildCellContent((FlowCombinationList)grid.GetItem(i).GetContent());
                    CloseCellProperty();
                    CloseRowProperty();
                    if (!returnValue)
                        break;
                }
            }

            CloseTableProperty();
            return returnValue;
        }

        /// <summary>
        /// Builds the rows of a grid whose lines are aligned.
        /// </summary>
        private bool BuildUniformTable(FlowCombinationList combinationList)
        {
            bool returnValue = true;

            // The returnValue passed on is true here, so each builder starts from success and only
            // its cells can clear it.
            if (!combinationList.GetGrid().IsVertical())
                returnValue = BuildRowCells(combinationList, returnValue);
            else
                returnValue = BuildColumnRows(combinationList, returnValue);

            return returnValue;
        }

        /// <summary>
        /// Creates one row for each grid item, with its sub items as cells.
        /// </summary>
        private bool BuildColumnRows(FlowCombinationList combinationList, bool returnValue)
        {
            var grid = combinationList.GetGrid();

            for (int row = 0; row < grid.GetCount(); row++)
            {
                CreateRow(grid.GetItem(row).GetBounds().Height);
                // An item without sub items fills its row as one cell; otherwise each sub item
                // becomes a cell of that row.
                if (grid.GetItem(row).GetCount() == 0)
                {
                    CreateCell(grid.GetItem(row).GetBounds().Width, grid.GetItem(row).IsFixed());
                    returnValue &= BuildCellContent((FlowCombinationList)grid.GetItem(row).GetContent());
                    CloseCellProperty();
                }
                else
                {
                    for (int col = 0; col < grid.GetItem(row).GetCount(); col++)
                    {
                        CreateCell(grid.GetItem(row).GetItem(col).GetBounds().Width, grid.GetItem(row).GetItem(col).IsFixed());
                        returnValue &= BuildCellContent((FlowCombinationList)grid.GetItem(row).GetItem(col).GetContent());
                        CloseCellProperty();
                        if (!returnValue)
                            break;
                    }
                }
                CloseRowProperty();

                // A failed cell has already ended the inner loop, and its row is closed before the
                // outer loop stops as well.
                if (!returnValue)
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Creates the cells of a horizontal grid, one row when the items have no sub items.
        /// </summary>
        private bool BuildRowCells(FlowCombinationList combinationList, bool returnValue)
        {
            var grid = combinationList.GetGrid();

            // Whether the grid is a single row is decided by the first item's sub item count
            // alone.
            if (grid.GetItem(0).GetCount() == 0)
            {
                // The single row uses the height of the whole grid's bounds, not the height of any
                // item.
                CreateRow(grid.GetBounds().Height);
                float spacing = 0f;
                for (int index = 0; index < grid.GetCount(); index++)
                {
                    if (index == 0)
                    {
                        // Walks up to the nearest FlowCombinationList ancestor; if none exists,
                        // the LeftMargin attribute of context.LastElement is the reference edge.
                        LayoutItem parentItem = combinationList.GetParentNode();
                        while ((parentItem != null) && !(parentItem is FlowCombinationList))
                            parentItem = parentItem.GetParentNode();

                        float parentLeft;
                        if (parentItem != null)
                            parentLeft = parentItem.GetBounds().Left;
                        else
                            parentLeft = (float)context.LastElement.AttributeSet.GetValue(FormatAttributeEnum.LeftMargin);

                        float indent = combinationList.GetBounds().Left - parentLeft;
                        // An indent over one unit becomes a fixed, empty leading cell with a
                        // default style. For example, a list at left 72 under a parent at left 50
                        // gets a 22-wide cell.
                        if (indent > 1f)
                        {
                            CreateCell(indent, true);
                            context.Style.Add(ElementFilter.CreateDefaultStyle());
                            CloseCellProperty();
                        }
                    }

                    CellView cell = grid.GetItem(index);
                    float width = cell.GetBounds().Width;
                    // Spacer cells give up the width already added to the preceding content cell.
                    // spacing starts at 0, so a leading spacer keeps its full width, and a spacer
                    // narrower than spacing shrinks to width 1.
                    if (cell.IsSpacer())
                    {
                        if (spacing > width)
                            width = 1f;
                        else
                            width -= spacing;
                    }
                    else
                    {
                        // A content cell is widened by 4, or by one less than the following
                        // spacer's width when that spacer is wider than 4. For example, content
                        // 100 followed by a spacer of 10 gives spacing 9, a content cell of 109
                        // and a spacer of 1.
                        spacing = 4f;
                        if (index + 1 != grid.GetCount())
                        {
                            CellView nextCell = grid.GetItem(index + 1);
                            if (nextCell.IsSpacer() && (nextCell.GetBounds().Width > spacing))
                                spacing = nextCell.GetBounds().Width - 1f;
                        }
                        width += spacing;
                    }

                    CreateCell(width, cell.IsFixed());
                    returnValue &= BuildCellContent((FlowCombinationList)cell.GetContent());
                    CloseCellProperty();

                    if (!returnValue)
                        break;
                }
                CloseRowProperty();
            }
            else
            {
                // The number of rows comes from the first column's sub items, and each row height
                // is taken from the first column's sub item for that row.
                for (int row = 0; row < grid.GetItem(0).GetCount(); row++)
                {
                    CreateRow(grid.GetItem(0).GetItem(row).GetBounds().Height);
                    for (int col = 0; col < grid.GetCount(); col++)
                    {
                        // A column with fewer sub items than the current row index contributes its
                        // whole content as the cell for that row.
                        if (row >= grid.GetItem(col).GetCount())
                        {
                            CreateCell(grid.GetItem(col).GetBounds().Width, grid.GetItem(col).IsFixed());
                            returnValue &= BuildCellContent((FlowCombinationList)grid.GetItem(col).GetContent());
                        }
                        else
                        {
                            CreateCell(grid.GetItem(col).GetItem(row).GetBounds().Width, grid.GetItem(col).GetItem(row).IsFixed());
                            returnValue &= BuildCellContent((FlowCombinationList)grid.GetItem(col).GetItem(row).GetContent());
                        }
                        CloseCellProperty();

                        if (!returnValue)
                            break;
                    }
                    CloseRowProperty();

                    if (!returnValue)
                        break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Builds the content of a cell, wrapping it in its own table when no cell is open.
        /// </summary>
        private bool BuildCellContent(FlowCombinationList combinationList)
        {
            bool returnValue = false;
            // Grid builders call this with a cell already open, so content goes straight into that
            // cell; any other caller gets a wrapping table, row and cell sized from the list's
            // grid bounds.
            bool createContainers = !(status == TableCreationStatusType.Cell);

            // Only leaf lists with an empty grid are accepted; a list with grid items raises
            // ArgumentException.
            if (combinationList.GetGrid().GetCount() != 0)
                throw new ArgumentException();

            if (createContainers)
            {
                this.CreateTable(GetHorizontalAlignment(combinationList), getLeftMargin(combinationList), getLineY(combinationList));
                CreateRow(combinationList.GetGrid().GetBounds().Height);
                CreateCell(combinationList.GetGrid().GetBounds().Width, combinationList.GetGrid().IsFixed());
            }

            // A list without elements counts as built and leaves an empty cell.
            if (combinationList.TotalElementCount() == 0)
                returnValue = true;
            else
            {
                // The first child of the first group decides the path. If it is not a
                // FlowContainer, every wrapper is matched in turn and the result is that of the
                // last wrapper.
                FlowContainer container = combinationList.GetChildGroup(0).GetChild(0) as FlowContainer;
                if (container == null)
                {
                    foreach (ElementWrapper wrapper in combinationList)
                        returnValue = base.Matches(wrapper.GetCurrent());
                }
                else if (container.HasNoContent())
                {
                    // A container with no content still puts a default style entry into the cell
                    // and reports success.
                    context.Style.Add(ElementFilter.CreateDefaultStyle());
                    returnValue = true;
                }
                else
                {
                    // Records wrappers that have been handled, so a repeated wrapper in the
                    // enumeration is skipped.
                    ElementList3 builtElements = new ElementList3();
                    foreach (ElementWrapper wrapper in container)
                    {
                        if (builtElements.Contains(wrapper))
                            continue;

                        returnValue = base.Matches(wrapper.GetCurrent());
                        if (!returnValue)
                        {
                            // When the base filter rejects an element, the container is rebuilt as
                            // a block list without the elements already built, parented to this
                            // list and matched as a whole.
                            LayoutBlockList blockList = ElementFactory.CreateBlockList(container);
                            ElementFactory.ExcludeElements(container, builtElements);
                            blockList.SetParentNode(combinationList);
                            returnValue = base.Matches(blockList);
                        }
                        builtElements.Add(wrapper);
                    }
                }
            }

            // The wrapper containers are closed in the reverse order of opening: cell, row, then
            // table.
            if (createContainers)
            {
                CloseCellProperty();
                CloseRowProperty();
                CloseTableProperty();
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the horizontal alignment relative to the parent item.
        /// </summary>
        private HorizontalAlignmentEnum GetHorizontalAlignment(FlowCombinationList combinationList)
        {
            // Center is kept when there is no parent or the parent's bounds are empty.
            HorizontalAlignmentEnum returnValue = HorizontalAlignmentEnum.Center;

            if ((combinationList.GetParentNode() != null) && !combinationList.GetParentNode().GetBounds().IsEmpty)
            {
                // The three distances are, in order, left edge to left edge, right edge to right
                // edge and center to center. They are stored as doubles for FindMin, whose index
                // selects the alignment.
                ArrayList leftLeftLeftRight = new ArrayList(3);

                // For example, layout bounds 20 to 120 inside a parent spanning 0 to 300 give 20,
                // 180 and 80, so the alignment is Left.
                leftLeftLeftRight.Add((double)Math.Abs(combinationList.GetLayoutBounds().Left - combinationList.GetParentNode().GetBounds().Left));
                leftLeftLeftRight.Add((double)Math.Abs(combinationList.GetLayoutBounds().Right - combinationList.GetParentNode().GetBounds().Right));
                leftLeftLeftRight.Add((double)Math.Abs(Utilities.GetCenter(combinationList.GetLayoutBounds()).X - Utilities.GetCenter(combinationList.GetParentNode().GetBounds()).X));
                int mistakeIdx;
                ArrayStatistics.FindMin(leftLeftLeftRight, out mistakeIdx);
                switch (mistakeIdx)
                {
                    case 0: returnValue = HorizontalAlignmentEnum.Left;
                        break;
                    case 1: returnValue = HorizontalAlignmentEnum.Right;
                        break;
                    case 2: returnValue = HorizontalAlignmentEnum.Center;
                        break;
                    // FindMin can only return 0, 1 or 2 for three values; any other index raises
                    // ArgumentOutOfRangeException.
                    default: throw new ArgumentOutOfRangeException();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the left margin of the item within its layout bounds.
        /// </summary>
        /// <param name="combinationList">The combination list.</param>
        private float getLeftMargin(FlowCombinationList combinationList)
        {
            // For example, bounds starting at 30 inside layout bounds starting at 10 give 20.
            // CreateTable applies the margin only when it is positive.
            var returnValue = combinationList.GetBounds().Left - combinationList.GetLayoutBounds().Left;
            return returnValue;
        }

        /// <summary>
        /// Gets the line y.
        /// </summary>
        /// <param name="combinationList">The combination list.</param>
        private float getLineY(FlowCombinationList combinationList)
        {
            float returnValue = 0f;

            // A list nested in another FlowCombinationList gets no vertical offset.
            if (!(combinationList.GetParentNode() is FlowCombinationList))
            {
                RectangleF boundsItemYMargin = combinationList.GetLayoutBounds();
                // The offset is computed only when the layout bounds and the bounds share the same
                // top and a parent exists. It is the list's top-left corner, transformed through
                // the parent, minus context.Bottom.
                if ((boundsItemYMargin.Top - combinationList.GetBounds().Top == 0f) && (combinationList.GetParentNode() != null))
                {
                    LayoutItem parentItem = combinationList.GetParentNode();
                    returnValue = parentItem.TransformPoint(
                        new PointF(combinationList.GetBounds().Left, combinationList.GetBounds().Top)).Y
                        - context.Bottom;
                }
            }

            return returnValue;
        }

        private void CreateTable(HorizontalAlignmentEnum horizontalAlignment, float offsetX, float offsetY)
        {
            ListItemBreakWrapper propertys = new ListItemBreakWrapper();

            // The alignment is always set; the left margin only when it is positive, and the top
            // margin only when it exceeds one unit.
            propertys.AttributeSet.SetValue(FormatAttributeEnum.HorizontalAlignment, horizontalAlignment);
            if (offsetX > 0f)
                propertys.AttributeSet.SetValue(FormatAttributeEnum.LeftMargin, offsetX);
            if (offsetY > 1f)
                propertys.AttributeSet.SetValue(FormatAttributeEnum.TopMargin, offsetY);
            context.Style.Add(propertys);
            // The previous style is pushed before the new table becomes current, so
            // CloseTableProperty can restore it.
            containerStack.Push(context.Style);
            context.Style = propertys;
            this.status = TableCreationStatusType.Table;
        }

        private void CloseTableProperty()
        {
            // Restores the style that was current before the table opened and marks that no table
            // level is open.
            context.Style = (ElementList2)containerStack.Pop();
            this.status = TableCreationStatusType.None;
        }

        private void CreateRow(float height)
        {
            // The row height is capped at the page height of context.LastElement.
            ScaledGroup tableRowPropertys = new ScaledGroup(Utilities.Min(height, context.LastElement.GetPageSize().Height));
            context.Style.Add(tableRowPropertys);
            containerStack.Push(context.Style);
            context.Style = tableRowPropertys;
            this.status = TableCreationStatusType.Row;
        }

        private void CloseRowProperty()
        {
            // Returns to the enclosing table, which becomes the current level again.
            context.Style = (ElementList2)containerStack.Pop();
            this.status = TableCreationStatusType.Table;
        }

        private void CreateCell(float width, bool isFixed)
        {
            // The width is capped at the page width. For example, a cell 900 wide on a page 612
            // wide is created 612 wide.
            float cellWidth = Utilities.Min(width, context.LastElement.GetPageSize().Width);
            SpacedGroup tableCellPropertys = new SpacedGroup(cellWidth, isFixed);
            context.Style.Add(tableCellPropertys);
            containerStack.Push(context.Style);
            context.Style = tableCellPropertys;
            this.status = TableCreationStatusType.Cell;
        }

        private void CloseCellProperty()
        {
            context.Style = (ElementList2)containerStack.Pop();
            // Returns to the enclosing row, so BuildCellContent afterwards no longer sees an open
            // cell.
            this.status = TableCreationStatusType.Row;
        }

        /// <summary>
        /// Checks that all grid rows have the same number of cells with matching line positions and no nested items.
        /// </summary>
        private bool HasAlignedGridLines(FlowCombinationList combinationList)
        {
            bool returnValue = true;
            // A value of -1 marks that no reference row has been read yet. The first row sets the
            // expected cell count and the positions of the lines between its cells, one fewer than
            // its cell count.
            int cellCount = -1;
            ArrayList linePositions = new ArrayList();
            var grid = combinationList.GetGrid();

            for (int row = 0; row < grid.GetCount(); row++)
            {
                if (cellCount == -1)
                {
                    cellCount = grid.GetItem(row).GetCount();
                    for (int i = 0; i < grid.GetItem(row).GetCount() - 1; i++)
                    {
                        float position;
                        // Vertical grids compare the X of each cell's vertical line; horizontal
                        // grids compare the Y of each cell's horizontal line.
                        if (grid.IsVertical())
                            position = grid.GetItem(row).GetItem(i).GetVerticalLine().Start.X;
                        else
                            position = grid.GetItem(row).GetItem(i).GetHorizontalLine().Start.Y;
                        linePositions.Add(position);
                    }
                }
                else if ((grid.GetItem(row).GetCount() != 0) && (cellCount != grid.GetItem(row).GetCount()))
                {
                    returnValue = false;
                    break;
                }
                else
                {
                    for (int i = 0; i < grid.GetItem(row).GetCount() - 1; i++)
                    {
                        float position;
                        if (grid.IsVertical())
                            position = grid.GetItem(row).GetItem(i).GetVerticalLine().Start.X;
                        else
                            position = grid.GetItem(row).GetItem(i).GetHorizontalLine().Start.Y;

                        // Positions must match the reference row within LineSegment.IsClose. A
                        // mismatch ends only the inner loop, but returnValue stays false.
                        if (!LineSegment.IsClose(position, (float)linePositions[i]))
                        {
                            returnValue = false;
                            break;
                        }
                    }
                }
            }

            // A second pass rejects the grid when any cell has its own sub items.
            if (returnValue)
            {
                for (int row = 0; row < grid.GetCount(); row++)
                {
                    for (int i = 0; i < grid.GetItem(row).GetCount(); i++)
                    {
                        if (grid.GetItem(row).GetItem(i).GetCount() != 0)
                        {
                            returnValue = false;
                            break;
                        }
                    }
                }
            }

            return returnValue;
        }
    }
}
