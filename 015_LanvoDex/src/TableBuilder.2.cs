/*
 * Converts a layout shape into nested table, row and cell elements, choosing a layout from how the
 * shape's slots and their children line up. The entry method tries BuildShape on a ShapeItem and
 * falls back to base.ggl when that fails or the item is not a shape. BuildShape either converts
 * the content directly or builds a grid; a grid is a regular table (horizontal or vertical) or a
 * simpler per-slot table, and BuildGridTable recurses into BuildShape for each slot. Every
 * Begin/End pair swaps LayoutHost's current container through containerStack and updates
 * creationStatus, which ConvertContent reads to decide whether to wrap its output in its own
 * one-cell table.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Analysis;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Keeps the current nesting level in creationStatus and the saved outer containers in
/// containerStack, so a Begin call and its matching End call must always be paired and nested in
/// order.
/// </summary>
internal class TableBuilder : ConverterBase
{
    /// <summary>
    /// None, Table, Row or Cell. EndTable always sets None, even when the table sits inside a cell,
    /// and the next EndCell sets it back to Row.
    /// </summary>
    private TableCreationStatusType creationStatus;
    /// <summary>
    /// Each Begin method pushes the container that was current before it, and each End method pops
    /// it back into LayoutHost.ggz.
    /// </summary>
    private readonly Stack containerStack = new Stack();

    internal TableBuilder(ConverterBase parent, ConversionContext context) : 
        base(parent, context)
    {
    }

    /// <summary>
    /// Creates its own FlowLayoutConverter over the same context to act as the parent.
    /// </summary>
    internal TableBuilder(ConversionContext context) : 
        base(new FlowLayoutConverter(context), context)
    {
    }

    /// <summary>
    /// Resets creationStatus to None so that a top-level ConvertContent wraps its content in a
    /// table. On success, ConverterBase.ggl(item, LayoutHost) runs only when item.geh() is not
    /// null. A failed shape build, or any item that is not a ShapeItem, is handed to base.ggl, and
    /// that result is returned.
    /// </summary>
    internal override bool __n5feceb66ffc86f38d952786c(LayoutItem2 item)
    {
        bool flag = false;
        ShapeItem shape = item as ShapeItem;
        creationStatus = TableCreationStatusType.None;
        if (shape != null)
        {
            flag = BuildShape(shape);
        }
        if (flag)
        {
            if (item.geh() != null)
            {
                ConverterBase.ggl(item, LayoutHost);
            }
        }
        else
        {
            flag = base.ggl(item);
        }
        return flag;
    }

    private bool BuildShape(ShapeItem shape)
    {
        bool flag;
        // Called before the slot collection returned by __n5feceb66ffc86f38d952786c() is read.
        shape.__n71ee45a3c0db9a9865f7313d();
        // A shape whose slot collection reports mmp() of 0 has no slots and is converted as plain
        // content. Any other count makes a grid.
        if (shape.__n5feceb66ffc86f38d952786c().mmp() == 0)
        {
            flag = ConvertContent(shape);
        }
        else
        {
            flag = BuildGridTable(shape);
        }
        return flag;
    }

    /// <summary>
    /// The table is opened before the layout is chosen and closed at the end. Breaks only leave the
    /// loops, so EndTable runs on every path, even after a failed cell.
    /// </summary>
    private bool BuildGridTable(ShapeItem shape)
    {
        bool flag = true;
        BeginTable(GetAlignment(shape), GetLeftIndent(shape), GetTopOffset(shape));
        if (IsRegularGrid(shape))
        {
            flag = BuildRegularTable(shape);
        }
        else if (!shape.__n5feceb66ffc86f38d952786c().mmq())
        {
            // When mmq() is false, all slots share one row, and its height comes from slot 0's
            // bounds only.
            RectangleF rowBounds = shape.__n5feceb66ffc86f38d952786c().mmo(0).mmv();
            BeginRow(rowBounds.Height);
            for (int index = 0; index < shape.__n5feceb66ffc86f38d952786c().mmp(); index++)
            {
                RectangleF cellBounds = shape.__n5feceb66ffc86f38d952786c().mmo(index).mmv();
                BeginCell(cellBounds.Width, shape.__n5feceb66ffc86f38d952786c().mmo(index).mmo());
                // Recursion: a slot's content may itself have slots, which produces a nested table
                // inside this cell. flag is ANDed, so one failure makes the whole result false and
                // stops the loop.
                flag &= BuildShape((ShapeItem)shape.__n5feceb66ffc86f38d952786c().mmo(index).mmw());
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
            // When mmq() is true, each slot gets its own row holding a single cell sized by that
            // slot's bounds.
            for (int index = 0; index < shape.__n5feceb66ffc86f38d952786c().mmp(); index++)
            {
                RectangleF rowBounds = shape.__n5feceb66ffc86f38d952786c().mmo(index).mmv();
                BeginRow(rowBounds.Height);
                RectangleF cellBounds = shape.__n5feceb66ffc86f38d952786c().mmo(index).mmv();
                BeginCell(cellBounds.Width, shape.__n5feceb66ffc86f38d952786c().mmo(index).mmo());
                flag &= BuildShape((ShapeItem)shape.__n5feceb66ffc86f38d952786c().mmo(index).mmw());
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

    /// <summary>
    /// Reached only after IsRegularGrid succeeds. mmq() picks the orientation in the same way
    /// IsRegularGrid used it to choose between X and Y positions.
    /// </summary>
    private bool BuildRegularTable(ShapeItem shape)
    {
        bool flag = true;
        if (!shape.__n5feceb66ffc86f38d952786c().mmq())
        {
            flag = BuildHorizontalTable(shape, flag);
        }
        else
        {
            flag = BuildVerticalTable(shape, flag);
        }
        return flag;
    }

    /// <summary>
    /// Each slot becomes a row. A slot with children gives one cell per child, and a slot without
    /// children becomes a single cell of its own width. Cells are filled with ConvertContent, not
    /// BuildShape, so no further nesting happens here.
    /// </summary>
    private bool BuildVerticalTable(ShapeItem shape, bool result)
    {
        for (int row = 0; row < shape.__n5feceb66ffc86f38d952786c().mmp(); row++)
        {
            RectangleF rowBounds = shape.__n5feceb66ffc86f38d952786c().mmo(row).mmv();
            BeginRow(rowBounds.Height);
            if (shape.__n5feceb66ffc86f38d952786c().mmo(row).mmp() == 0)
            {
                RectangleF cellBounds = shape.__n5feceb66ffc86f38d952786c().mmo(row).mmv();
                BeginCell(cellBounds.Width, shape.__n5feceb66ffc86f38d952786c().mmo(row).mmo());
                // creationStatus is Cell here, so ConvertContent adds the content straight into
                // this cell without an extra table.
                result &= ConvertContent((ShapeItem)shape.__n5feceb66ffc86f38d952786c().mmo(row).mmw());
                EndCell();
            }
            else
            {
                for (int column = 0; column < shape.__n5feceb66ffc86f38d952786c().mmo(row).mmp(); column++)
                {
                    RectangleF cellBounds = shape.__n5feceb66ffc86f38d952786c().mmo(row).mmo(column).mmv();
                    BeginCell(cellBounds.Width, shape.__n5feceb66ffc86f38d952786c().mmo(row).mmo(column).mmo());
                    result &= ConvertContent((ShapeItem)shape.__n5feceb66ffc86f38d952786c().mmo(row).mmo(column).mmw());
                    EndCell();
                    if (!result)
                    {
                        break;
                    }
                }
            }
            EndRow();
            if (!result)
            {
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Each slot becomes a column. If slot 0 has no children, there is a single row. Otherwise the
    /// row count is slot 0's child count, and each slot supplies either its child for that row or,
    /// when it has fewer children, its own bounds and content.
    /// </summary>
    private bool BuildHorizontalTable(ShapeItem shape, bool result)
    {
        if (shape.__n5feceb66ffc86f38d952786c().mmo(0).mmp() == 0)
        {
            // The row height comes from the whole collection's bounds, not from a single slot.
            RectangleF rowBounds = shape.__n5feceb66ffc86f38d952786c().mmv();
            BeginRow(rowBounds.Height);
            float gap = 0f;
            for (int index = 0; index < shape.__n5feceb66ffc86f38d952786c().mmp(); index++)
            {
                if (index == 0)
                {
                    // Before the first cell, finds the nearest ShapeItem ancestor. If there is
                    // none, falls back to the LeftMargin attribute from LayoutHost.ggx().ekr().
                    LayoutItem2 parent = shape.geh();
                    while (parent != null && !(parent is ShapeItem))
                    {
                        parent = parent.geh();
                    }
                    float parentLeft;
                    if (parent != null)
                    {
                        RectangleF parentBounds = parent.__ne7f6c011776e8db7cd330b54();
                        parentLeft = parentBounds.Left;
                    }
                    else
                    {
                        parentLeft = (float)LayoutHost.ggx().ekr().zxz(FormatAttributeEnum.LeftMargin);
                    }
                    RectangleF bounds = shape.__ne7f6c011776e8db7cd330b54();
                    float indent = bounds.Left - parentLeft;
                    // Offsets of 1 or less are ignored. A larger offset, for example bounds.Left
                    // 130 minus parentLeft 100, inserts a fixed 30-wide spacer cell holding the
                    // element from ConverterBase.ggl().
                    if (indent > 1f)
                    {
                        BeginCell(indent, true);
                        LayoutHost.ggy().Add(ConverterBase.ggl());
                        EndCell();
                    }
                }
                CellSlot slot = shape.__n5feceb66ffc86f38d952786c().mmo(index);
                RectangleF slotBounds = slot.mmv();
                float width = slotBounds.Width;
                // gap carries width from a slot where mmx() is false to the slots after it where
                // mmx() is true. Example: A (mmx false, width 50) is followed by B (mmx true,
                // width 10). Then gap becomes 9, A widens to 59 and B shrinks to 10-9=1. If B were
                // 3 wide, gap would stay 4, A would become 54 and B would be clamped to 1.
                if (slot.mmx())
                {
                    if (gap > width)
                    {
                        width = 1f;
                    }
                    else
                    {
                        width -= gap;
                    }
                }
                else
                {
                    // gap is reset to 4 at every slot where mmx() is false. A run of consecutive
                    // mmx() slots all subtract the same gap.
                    gap = 4f;
                    // The last slot has no next slot to borrow from, so it still gains the default
                    // 4.
                    if (index + 1 != shape.__n5feceb66ffc86f38d952786c().mmp())
                    {
                        CellSlot next = shape.__n5feceb66ffc86f38d952786c().mmo(index + 1);
                        if (next.mmx())
                        {
                            RectangleF nextBounds = next.mmv();
                            if (nextBounds.Width > gap)
                            {
                                RectangleF nextBounds2 = next.mmv();
                                gap = nextBounds2.Width - 1f;
                            }
                        }
                    }
                    width += gap;
                }
                BeginCell(width, slot.mmo());
                result &= ConvertContent((ShapeItem)slot.mmw());
                EndCell();
                if (!result)
                {
                    break;
                }
            }
            EndRow();
        }
        else
        {
            // Rows follow slot 0's child count. IsRegularGrid has already required every non-empty
            // slot to have that same count.
            for (int row = 0; row < shape.__n5feceb66ffc86f38d952786c().mmo(0).mmp(); row++)
            {
                RectangleF rowBounds = shape.__n5feceb66ffc86f38d952786c().mmo(0).mmo(row).mmv();
                BeginRow(rowBounds.Height);
                for (int column = 0; column < shape.__n5feceb66ffc86f38d952786c().mmp(); column++)
                {
                    // A slot with fewer children than the row index, which means an empty slot,
                    // supplies its own bounds and content as the cell for that row.
                    if (row >= shape.__n5feceb66ffc86f38d952786c().mmo(column).mmp())
                    {
                        RectangleF cellBounds = shape.__n5feceb66ffc86f38d952786c().mmo(column).mmv();
                        BeginCell(cellBounds.Width, shape.__n5feceb66ffc86f38d952786c().mmo(column).mmo());
                        result &= ConvertContent((ShapeItem)shape.__n5feceb66ffc86f38d952786c().mmo(column).mmw());
                    }
                    else
                    {
                        RectangleF cellBounds = shape.__n5feceb66ffc86f38d952786c().mmo(column).mmo(row).mmv();
                        BeginCell(cellBounds.Width, shape.__n5feceb66ffc86f38d952786c().mmo(column).mmo(row).mmo());
                        result &= ConvertContent((ShapeItem)shape.__n5feceb66ffc86f38d952786c().mmo(column).mmo(row).mmw());
                    }
                    EndCell();
                    if (!result)
                    {
                        break;
                    }
                }
                EndRow();
                if (!result)
                {
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Wraps its output in a table, row and cell built from the collection's bounds unless it is
    /// already inside a cell. It throws ArgumentException when the slot collection is not empty, so
    /// it accepts only leaf shapes. The returned flag reflects the last conversion attempted, not
    /// every item.
    /// </summary>
    private bool ConvertContent(ShapeItem shape)
    {
        bool flag = false;
        bool wrapInTable = creationStatus != TableCreationStatusType.Cell;
        if (shape.__n5feceb66ffc86f38d952786c().mmp() != 0)
        {
            throw new ArgumentException();
        }
        if (wrapInTable)
        {
            BeginTable(GetAlignment(shape), GetLeftIndent(shape), GetTopOffset(shape));
            RectangleF rowBounds = shape.__n5feceb66ffc86f38d952786c().mmv();
            BeginRow(rowBounds.Height);
            RectangleF cellBounds = shape.__n5feceb66ffc86f38d952786c().mmv();
            BeginCell(cellBounds.Width, shape.__n5feceb66ffc86f38d952786c().mmo());
        }
        // A shape with gfl() of 0 counts as success and adds nothing to the cell.
        if (shape.gfl() == 0)
        {
            flag = true;
        }
        else
        {
            // The first entry's first child decides the path: whether it is a BlockCollection, and
            // if so, gfg().
            BlockCollection blocks = shape.ges(0).__n5feceb66ffc86f38d952786c(0) as BlockCollection;
            if (blocks == null)
            {
                IEnumerator enumerator = shape.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        LayoutItem item = (LayoutItem)enumerator.Current;
                        // flag is overwritten on each pass, so only the last item's result is
                        // kept.
                        flag = base.ggl(item.hlx());
                    }
                }
                finally
                {
                    if (enumerator is IDisposable)
                    {
                        (enumerator as IDisposable).Dispose();
                    }
                }
            }
            else if (blocks.gfg())
            {
                // When gfg() is true, the blocks are not converted, and a single element from
                // ConverterBase.ggl() is added to the current container instead.
                LayoutHost.ggy().Add(ConverterBase.ggl());
                flag = true;
            }
            else
            {
                ElementList processed = new ElementList();
                IEnumerator enumerator2 = blocks.GetEnumerator();
                try
                {
                    while (enumerator2.MoveNext())
                    {
                        LayoutItem item = (LayoutItem)enumerator2.Current;
                        // Items already recorded in processed, including those gathered by
                        // LayoutChildren after an earlier failure, are skipped.
                        if (processed.wwo(item))
                        {
                            continue;
                        }
                        flag = base.ggl(item.hlx());
                        if (!flag)
                        {
                            // When a block fails, the blocks are rebuilt into a nested container
                            // tied to this shape and converted as one item, and LayoutChildren
                            // records them in processed so the loop skips them.
                            ElementContainer container = ElementLayout.BuildNestedList(blocks);
                            ElementLayout.LayoutChildren(blocks, processed);
                            container.__nef2d127de37b942baad06145((LayoutItem2)shape);
                            flag = base.ggl((LayoutItem2)container);
                        }
                        processed.Add(item);
                    }
                }
                finally
                {
                    if (enumerator2 is IDisposable)
                    {
                        (enumerator2 as IDisposable).Dispose();
                    }
                }
            }
        }
        if (wrapInTable)
        {
            EndCell();
            EndRow();
            EndTable();
        }
        return flag;
    }

    /// <summary>
    /// Gives a non-zero offset only when the shape's parent is not a ShapeItem and the top of vmi()
    /// equals the top of __ne7f6c011776e8db7cd330b54(). The shape's top-left point is mapped
    /// through the parent, and LayoutHost.ghb() is subtracted from its Y.
    /// </summary>
    private float GetTopOffset(ShapeItem shape)
    {
        float result = 0f;
        if (!(shape.geh() is ShapeItem))
        {
            RectangleF outerBounds = shape.vmi();
            RectangleF bounds = shape.__ne7f6c011776e8db7cd330b54();
            if (outerBounds.Top - bounds.Top == 0f && shape.geh() != null)
            {
                LayoutItem2 parent = shape.geh();
                RectangleF leftBounds = shape.__ne7f6c011776e8db7cd330b54();
                float left = leftBounds.Left;
                RectangleF topBounds = shape.__ne7f6c011776e8db7cd330b54();
                PointF pointF = parent.__nd4735e3a265e16eee03f5971(new PointF(left, topBounds.Top));
                result = pointF.Y - LayoutHost.ghb();
            }
        }
        return result;
    }

    /// <summary>
    /// Alignment is always set. A left margin is set only when it is positive, and a top margin
    /// only when it is greater than 1, so small offsets leave the attribute unset. The table is
    /// added to the current container before it becomes current.
    /// </summary>
    private void BeginTable(HorizontalAlignmentEnum alignment, float leftMargin, float topMargin)
    {
        WordElementList table = new WordElementList();
        table.ekr().zxy(FormatAttributeEnum.HorizontalAlignment, alignment);
        if (leftMargin > 0f)
        {
            table.ekr().zxy(FormatAttributeEnum.LeftMargin, leftMargin);
        }
        if (topMargin > 1f)
        {
            table.ekr().zxy(FormatAttributeEnum.TopMargin, topMargin);
        }
        LayoutHost.ggy().Add(table);
        containerStack.Push(LayoutHost.ggy());
        LayoutHost.ggz(table);
        creationStatus = TableCreationStatusType.Table;
    }

    /// <summary>
    /// Restores the container that was current before the matching BeginTable.
    /// </summary>
    private void EndTable()
    {
        LayoutHost.ggz((ElementCollection)containerStack.Pop());
        creationStatus = TableCreationStatusType.None;
    }

    /// <summary>
    /// The height is passed through ArrayUtil2.eki together with the Height from LayoutHost.ggx(),
    /// and the result sizes the row.
    /// </summary>
    private void BeginRow(float height)
    {
        ParagraphElement row = new ParagraphElement(ArrayUtil2.eki(height, LayoutHost.ggx().__n5feceb66ffc86f38d952786c().Height));
        LayoutHost.ggy().Add(row);
        containerStack.Push(LayoutHost.ggy());
        LayoutHost.ggz(row);
        creationStatus = TableCreationStatusType.Row;
    }

    private void EndRow()
    {
        LayoutHost.ggz((ElementCollection)containerStack.Pop());
        creationStatus = TableCreationStatusType.Table;
    }

    /// <summary>
    /// Sizes the width through ArrayUtil2.eki against the Width from LayoutHost.ggx(). isFixed is
    /// passed through as the column's second argument.
    /// </summary>
    private void BeginCell(float width, bool isFixed)
    {
        float num = ArrayUtil2.eki(width, LayoutHost.ggx().__n5feceb66ffc86f38d952786c().Width);
        ColumnElement column = (isFixed ? new ColumnElement(num, true) : new ColumnElement(num, false));
        LayoutHost.ggy().Add(column);
        containerStack.Push(LayoutHost.ggy());
        LayoutHost.ggz(column);
        creationStatus = TableCreationStatusType.Cell;
    }

    private void EndCell()
    {
        LayoutHost.ggz((ElementCollection)containerStack.Pop());
        creationStatus = TableCreationStatusType.Row;
    }

    /// <summary>
    /// Requires every non-empty slot to have the same child count as the first slot, with matching
    /// child boundary positions at each index, compared by Bounds2. It also requires that no child
    /// has children of its own. Example: if the first slot has 3 children with boundaries at 100
    /// and 200, every other non-empty slot needs 3 children with boundaries matching 100 and 200.
    /// </summary>
    private bool IsRegularGrid(ShapeItem shape)
    {
        bool flag = true;
        int columnCount = -1;
        ArrayList positions = new ArrayList();
        for (int row = 0; row < shape.__n5feceb66ffc86f38d952786c().mmp(); row++)
        {
            // The first slot sets columnCount and records one boundary for each child except the
            // last. If that slot is empty, columnCount becomes 0, and any later non-empty slot
            // then fails.
            if (columnCount == -1)
            {
                columnCount = shape.__n5feceb66ffc86f38d952786c().mmo(row).mmp();
                for (int column = 0; column < shape.__n5feceb66ffc86f38d952786c().mmo(row).mmp() - 1; column++)
                {
                    float position;
                    // mmq() selects the X of mms().pix() or the Y of mmu().pix() as the boundary
                    // coordinate.
                    if (shape.__n5feceb66ffc86f38d952786c().mmq())
                    {
                        PointF pointF = shape.__n5feceb66ffc86f38d952786c().mmo(row).mmo(column).mms().pix();
                        position = pointF.X;
                    }
                    else
                    {
                        PointF pointF = shape.__n5feceb66ffc86f38d952786c().mmo(row).mmo(column).mmu().pix();
                        position = pointF.Y;
                    }
                    positions.Add(position);
                }
            }
            else
            {
                // Empty slots pass this check and contribute no positions.
                if (shape.__n5feceb66ffc86f38d952786c().mmo(row).mmp() != 0 && columnCount != shape.__n5feceb66ffc86f38d952786c().mmo(row).mmp())
                {
                    flag = false;
                    break;
                }
                for (int column = 0; column < shape.__n5feceb66ffc86f38d952786c().mmo(row).mmp() - 1; column++)
                {
                    float position;
                    if (shape.__n5feceb66ffc86f38d952786c().mmq())
                    {
                        PointF pointF2 = shape.__n5feceb66ffc86f38d952786c().mmo(row).mmo(column).mms().pix();
                        position = pointF2.X;
                    }
                    else
                    {
                        PointF pointF2 = shape.__n5feceb66ffc86f38d952786c().mmo(row).mmo(column).mmu().pix();
                        position = pointF2.Y;
                    }
                    if (!Bounds2.__n5feceb66ffc86f38d952786c(position, (float)positions[column]))
                    {
                        flag = false;
                        // This break leaves only the inner loop, but flag stays false because
                        // nothing sets it back to true.
                        break;
                    }
                }
            }
        }
        if (flag)
        {
            for (int row = 0; row < shape.__n5feceb66ffc86f38d952786c().mmp(); row++)
            {
                for (int column = 0; column < shape.__n5feceb66ffc86f38d952786c().mmo(row).mmp(); column++)
                {
                    if (shape.__n5feceb66ffc86f38d952786c().mmo(row).mmo(column).mmp() != 0)
                    {
                        flag = false;
                        break;
                    }
                }
            }
        }
        return flag;
    }

    /// <summary>
    /// Defaults to Center when there is no parent or the parent's bounds are empty. Otherwise it
    /// measures the left-edge, right-edge and centre distances between vmi() and the parent, and
    /// maps the index from MathHelper.ekm to Left, Right or Center. Example: a parent spanning 0 to
    /// 600 and a shape spanning 10 to 210 give distances 10, 390 and 190.
    /// </summary>
    private HorizontalAlignmentEnum GetAlignment(ShapeItem shape)
    {
        HorizontalAlignmentEnum result = HorizontalAlignmentEnum.Center;
        if (shape.geh() == null)
        {
            return result;
        }
        RectangleF parentBounds = shape.geh().__ne7f6c011776e8db7cd330b54();
        if (!parentBounds.IsEmpty)
        {
            ArrayList distances = new ArrayList(3);
            RectangleF rectangleF = shape.vmi();
            float left = rectangleF.Left;
            RectangleF rectangleF2 = shape.geh().__ne7f6c011776e8db7cd330b54();
            distances.Add((double)Math.Abs(left - rectangleF2.Left));
            RectangleF rectangleF3 = shape.vmi();
            float right = rectangleF3.Right;
            RectangleF rectangleF4 = shape.geh().__ne7f6c011776e8db7cd330b54();
            distances.Add((double)Math.Abs(right - rectangleF4.Right));
            PointF pointF = ArrayUtil2.ekj(shape.vmi());
            float centerX = pointF.X;
            PointF pointF2 = ArrayUtil2.ekj(shape.geh().__ne7f6c011776e8db7cd330b54());
            distances.Add((double)Math.Abs(centerX - pointF2.X));
            int index;
            MathHelper.ekm(distances, out index);
            switch (index)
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
        return result;
    }

    /// <summary>
    /// The offset of __ne7f6c011776e8db7cd330b54() from vmi() on the left. For example, 120 minus
    /// 100 gives 20, and BeginTable ignores results of 0 or less.
    /// </summary>
    private float GetLeftIndent(ShapeItem shape)
    {
        RectangleF rectangleF = shape.__ne7f6c011776e8db7cd330b54();
        RectangleF rectangleF2 = shape.vmi();
        return rectangleF.Left - rectangleF2.Left;
    }
}
