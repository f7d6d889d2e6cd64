/*
 * Turns a laid-out shape that carries a grid into nested table, row and cell format containers,
 * and passes every other element on to the successor handler. Process hands a shape to BuildTable,
 * which routes a shape with no grid children to BuildCellContent and any other to
 * BuildNestedTable; regular grids go through BuildRows or BuildColumns. Each Begin method adds a
 * new container to the current spans, pushes the previous container on a stack and makes the new
 * one current, and the matching End pops it back, so Begin and End calls must stay paired. The
 * status field records the level opened last, and BuildCellContent reads it to decide whether its
 * content needs a one-cell table of its own.
 */
using System;
using System.Collections;
using System.Drawing;

internal class TableBuilder2 : ElementHandler
{
    /// <summary>
    /// Set by every Begin and End call; BuildCellContent wraps its content in a table unless this
    /// is Cell, so a leaf reached directly inside a cell is not wrapped twice.
    /// </summary>
    private LanvoDex.General.Paper.Word.ToFlowDoucment.Analysis.TableCreationStatusType status;
    /// <summary>
    /// Holds the span container that was current before each Begin call; each End pops one and
    /// restores it, so an unpaired Begin would leave later output inside the wrong container.
    /// </summary>
    private readonly Stack containers = new Stack();

    internal TableBuilder2(ElementHandler successor, LayoutContext2 context) : base(successor, context)
    {
    }

    /// <summary>
    /// With no successor given, an ElementProcessor built on the same context handles the elements
    /// this builder declines.
    /// </summary>
    internal TableBuilder2(LayoutContext2 context) : base(new ElementProcessor(context), context)
    {
    }

    /// <summary>
    /// Only ShapeWrapper2 elements are built here; anything else, or a shape whose build fails,
    /// falls through to the base handler.
    /// </summary>
    internal override bool Process(LayoutElement element)
    {
        var handled = false;
        var table = element as ShapeWrapper2;
        // Reset on every call so that BuildCellContent starts with no open level and wraps a
        // top-level leaf shape in its own table.
        status = LanvoDex.General.Paper.Word.ToFlowDoucment.Analysis.TableCreationStatusType.None;
        if (table != null)
        {
            handled = BuildTable(table);
        }

        if (handled)
        {
            // ApplyBaseline runs only for built shapes that have a parent.
            if (element.Parent() != null)
            {
                ApplyBaseline(element, Context);
            }
        }
        else
        {
            handled = base.Handle(element);
        }

        return handled;
    }

    private bool BuildTable(ShapeWrapper2 table)
    {
        // Runs before the grid is read, since the grid's child count picks the path below.
        table.ApplyNested();
        var built = table.Grid().ChildCount() == 0 ? BuildCellContent(table) : BuildNestedTable(table);
        return built;
    }

    /// <summary>
    /// Opens one table and fills it in one of three ways: a regular grid through BuildRegularTable,
    /// a horizontal irregular grid as a single row with one cell per child, or a vertical irregular
    /// grid as one single-cell row per child. On failure the loops break only after closing their
    /// cell and row, and EndTable still runs, so the container stack stays balanced.
    /// </summary>
    private bool BuildNestedTable(ShapeWrapper2 table)
    {
        var built = true;
        BeginTable(GetAlignment(table), GetLeftIndent(table), GetTopOffset(table));
        var grid = table.Grid();
        if (IsRegularGrid(table))
        {
            built = BuildRegularTable(table);
        }
        else if (!grid.IsVertical())
        {
            // The whole row takes its height from the first child.
            BeginRow(grid.ChildAt(0).Area().Height);
            for (var index = 0; index < grid.ChildCount(); index++)
            {
                var cell = grid.ChildAt(index);
                BeginCell(cell.Area().Width, cell.IsFixedWidth());
                // Recurses through BuildTable, so a child with its own grid opens a nested table
                // inside this cell, while a leaf child sees status Cell and is not wrapped again.
                built &= BuildTable((ShapeWrapper2)cell.Content());
                EndCell();
                if (!built)
                {
                    break;
                }
            }

            EndRow();
        }
        else
        {
            for (var index = 0; index < grid.ChildCount(); index++)
            {
                var row = grid.ChildAt(index);
                BeginRow(row.Area().Height);
                BeginCell(row.Area().Width, row.IsFixedWidth());
                built &= BuildTable((ShapeWrapper2)row.Content());
                EndCell();
                EndRow();
                if (!built)
                {
                    break;
                }
            }
        }

        EndTable();
        return built;
    }

    /// <summary>
    /// Horizontal grids are built column by column, vertical grids row by row; the incoming built
    /// flag is always true here.
    /// </summary>
    private bool BuildRegularTable(ShapeWrapper2 table)
    {
        var built = true;
        if (!table.Grid().IsVertical())
        {
            built = BuildColumns(table, built);
        }
        else
        {
            built = BuildRows(table, built);
        }

        return built;
    }

    /// <summary>
    /// Each grid child is a row; a row with no children becomes one cell spanning the row's width
    /// and built from the row's own content.
    /// </summary>
    private bool BuildRows(ShapeWrapper2 table, bool built)
    {
        var grid = table.Grid();
        for (var rowIndex = 0; rowIndex < grid.ChildCount(); rowIndex++)
        {
            var row = grid.ChildAt(rowIndex);
            BeginRow(row.Area().Height);
            if (row.ChildCount() == 0)
            {
                BeginCell(row.Area().Width, row.IsFixedWidth());
                built &= BuildCellContent((ShapeWrapper2)row.Content());
                EndCell();
            }
            else
            {
                for (var cellIndex = 0; cellIndex < row.ChildCount(); cellIndex++)
                {
                    var cell = row.ChildAt(cellIndex);
                    BeginCell(cell.Area().Width, cell.IsFixedWidth());
                    built &= BuildCellContent((ShapeWrapper2)cell.Content());
                    EndCell();
                    if (!built)
                    {
                        break;
                    }
                }
            }

            EndRow();
            if (!built)
            {
                break;
            }
        }

        return built;
    }

    /// <summary>
    /// The grid's children are columns. If the first column has no children, everything goes into
    /// one row with a cell per column; otherwise the columns are transposed into rows, with the row
    /// count taken from the first column.
    /// </summary>
    private bool BuildColumns(ShapeWrapper2 table, bool built)
    {
        var grid = table.Grid();
        if (grid.ChildAt(0).ChildCount() == 0)
        {
            BeginRow(grid.Area().Height);
            var spacing = 0.0f;
            for (var index = 0; index < grid.ChildCount(); index++)
            {
                if (index == 0)
                {
                    // The indent is measured from the nearest ShapeWrapper2 ancestor, or from the
                    // last page's left margin when there is none.
                    var ancestor = table.Parent();
                    while (ancestor != null && !(ancestor is ShapeWrapper2))
                    {
                        ancestor = ancestor.Parent();
                    }

                    float referenceLeft;
                    if (ancestor != null)
                    {
                        referenceLeft = ancestor.Bounds().Left;
                    }
                    else
                    {
                        referenceLeft = (float)Context.LastPage().GetAttributes()
                            .GetValue(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LeftMargin);
                    }

                    var indent = table.Bounds().Left - referenceLeft;
                    // Only an indent over one unit gets a fixed-width spacer cell filled with
                    // default spans; for example, a table at left 72 under a reference of 50 gets
                    // a spacer 22 wide.
                    if (indent > 1.0f)
                    {
                        BeginCell(indent, true);
                        Context.Spans().Add(CreateDefaultSpans());
                        EndCell();
                    }
                }

                var column = grid.ChildAt(index);
                var width = column.Area().Width;
                // Space is moved from each gap column into the content column before it. With
                // content width 100 and a following gap of 10, spacing is 9, the content cell
                // becomes 109 and the gap 10 - 9 = 1; with a gap of 3, spacing stays 4, the
                // content cell becomes 104 and the gap collapses to 1.
                if (column.IsGap())
                {
                    if (spacing > width)
                    {
                        width = 1.0f;
                    }
                    else
                    {
                        width -= spacing;
                    }
                }
                else
                {
                    // Content columns get at least 4 units of extra width; a wider following gap
                    // raises this to its width minus one.
                    spacing = 4.0f;
                    if (index + 1 != grid.ChildCount())
                    {
                        var next = grid.ChildAt(index + 1);
                        if (next.IsGap() && next.Area().Width > spacing)
                        {
                            spacing = next.Area().Width - 1.0f;
                        }
                    }

                    width += spacing;
                }

                BeginCell(width, column.IsFixedWidth());
                built &= BuildCellContent((ShapeWrapper2)column.Content());
                EndCell();
                if (!built)
                {
                    break;
                }
            }

            EndRow();
        }
        else
        {
            for (var rowIndex = 0; rowIndex < grid.ChildAt(0).ChildCount(); rowIndex++)
            {
                BeginRow(grid.ChildAt(0).ChildAt(rowIndex).Area().Height);
                for (var columnIndex = 0; columnIndex < grid.ChildCount(); columnIndex++)
                {
                    var column = grid.ChildAt(columnIndex);
                    // A column with fewer children than the first column fills the missing rows
                    // with a cell built from the whole column's content.
                    if (rowIndex >= column.ChildCount())
                    {
                        BeginCell(column.Area().Width, column.IsFixedWidth());
                        built &= BuildCellContent((ShapeWrapper2)column.Content());
                    }
                    else
                    {
                        var cell = column.ChildAt(rowIndex);
                        BeginCell(cell.Area().Width, cell.IsFixedWidth());
                        built &= BuildCellContent((ShapeWrapper2)cell.Content());
                    }

                    EndCell();
                    if (!built)
                    {
                        break;
                    }
                }

                EndRow();
                if (!built)
                {
                    break;
                }
            }
        }

        return built;
    }

    /// <summary>
    /// Accepts only shapes whose grid has no children and throws ArgumentException otherwise. When
    /// no cell is open it wraps the content in a one-row, one-cell table of its own. An empty shape
    /// counts as handled; otherwise the first element of the first item decides whether the items
    /// are passed on directly or walked through a PageLayoutBuilder.
    /// </summary>
    private bool BuildCellContent(ShapeWrapper2 table)
    {
        var handled = false;
        var wrapInTable = status != LanvoDex.General.Paper.Word.ToFlowDoucment.Analysis.TableCreationStatusType.Cell;
        if (table.Grid().ChildCount() != 0)
        {
            throw new ArgumentException();
        }

        if (wrapInTable)
        {
            BeginTable(GetAlignment(table), GetLeftIndent(table), GetTopOffset(table));
            BeginRow(table.Grid().Area().Height);
            BeginCell(table.Grid().Area().Width, table.Grid().IsFixedWidth());
        }

        if (table.ItemCount() == 0)
        {
            handled = true;
        }
        else
        {
            var builder = table.ItemAt(0).ElementAt(0) as PageLayoutBuilder;
            if (builder == null)
            {
                foreach (ItemLocation location in table)
                {
                    // The flag is overwritten on each item, so the result reflects only the last
                    // item handled.
                    handled = base.Handle(location.get_Item());
                }
            }
            else if (builder.IsEmpty())
            {
                // An empty builder still gets default spans and counts as handled.
                Context.Spans().Add(CreateDefaultSpans());
                handled = true;
            }
            else
            {
                var processed = new ElementCollection3();
                foreach (ItemLocation location in builder)
                {
                    // Locations already recorded in processed are skipped, including any that
                    // LayoutChildren added to it after a failure.
                    if (processed.ContainsItem(location))
                    {
                        continue;
                    }

                    handled = base.Handle(location.get_Item());
                    if (!handled)
                    {
                        // When a location is declined, the builder is cloned, LayoutChildren is
                        // called with the builder and the processed set, and the clone, reparented
                        // to this shape, is handed to the base handler instead.
                        var remainder = LayoutEngine2.CloneTree(builder);
                        LayoutEngine2.LayoutChildren(builder, processed);
                        remainder.Parent(table);
                        handled = base.Handle(remainder);
                    }

                    processed.Add(location);
                }
            }
        }

        if (wrapInTable)
        {
            EndCell();
            EndRow();
            EndTable();
        }

        return handled;
    }

    /// <summary>
    /// Gives a vertical offset only for a shape whose parent exists and is not a ShapeWrapper2, and
    /// whose cached top equals its current top: the top-left corner is mapped through the parent
    /// and the context baseline is subtracted. Otherwise it is zero.
    /// </summary>
    private float GetTopOffset(ShapeWrapper2 table)
    {
        var offset = 0.0f;
        if (!(table.Parent() is ShapeWrapper2)
            && table.CachedBounds().Top - table.Bounds().Top == 0.0f
            && table.Parent() != null)
        {
            var parent = table.Parent();
            var location = parent.TransformPoint(new PointF(table.Bounds().Left, table.Bounds().Top));
            offset = location.Y - Context.Baseline();
        }

        return offset;
    }

    private void BeginTable(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum alignment, float leftIndent, float topOffset)
    {
        var composite = new CompositeElement();
        composite.GetAttributes().SetValue(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.HorizontalAlignment, alignment);
        // A left margin is set only for a positive indent, and a top margin only for an offset
        // above one unit.
        if (leftIndent > 0.0f)
        {
            composite.GetAttributes().SetValue(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LeftMargin, leftIndent);
        }

        if (topOffset > 1.0f)
        {
            composite.GetAttributes().SetValue(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TopMargin, topOffset);
        }

        Context.Spans().Add(composite);
        // The container that was current is pushed before the new table replaces it, so EndTable
        // can restore it.
        containers.Push(Context.Spans());
        Context.Spans(composite);
        status = LanvoDex.General.Paper.Word.ToFlowDoucment.Analysis.TableCreationStatusType.Table;
    }

    private void EndTable()
    {
        // Closing a table marks no level open.
        Context.Spans((FormatContainer)containers.Pop());
        status = LanvoDex.General.Paper.Word.ToFlowDoucment.Analysis.TableCreationStatusType.None;
    }

    private void BeginRow(float height)
    {
        // Row height is capped at the last page's height.
        var row = new ScaledGroup(GraphicsUtils.Min(height, Context.LastPage().PageSize().Height));
        Context.Spans().Add(row);
        containers.Push(Context.Spans());
        Context.Spans(row);
        status = LanvoDex.General.Paper.Word.ToFlowDoucment.Analysis.TableCreationStatusType.Row;
    }

    private void EndRow()
    {
        Context.Spans((FormatContainer)containers.Pop());
        status = LanvoDex.General.Paper.Word.ToFlowDoucment.Analysis.TableCreationStatusType.Table;
    }

    private void BeginCell(float width, bool fixedWidth)
    {
        // Cell width is capped at the last page's width, so an over-wide column still fits the
        // page.
        var cellWidth = GraphicsUtils.Min(width, Context.LastPage().PageSize().Width);
        var cell = new GroupNode2(cellWidth, fixedWidth);
        Context.Spans().Add(cell);
        containers.Push(Context.Spans());
        Context.Spans(cell);
        status = LanvoDex.General.Paper.Word.ToFlowDoucment.Analysis.TableCreationStatusType.Cell;
    }

    private void EndCell()
    {
        Context.Spans((FormatContainer)containers.Pop());
        status = LanvoDex.General.Paper.Word.ToFlowDoucment.Analysis.TableCreationStatusType.Row;
    }

    /// <summary>
    /// A grid is regular when every non-empty line has as many cells as the first line, its inner
    /// cell boundaries lie close to the first line's, and no cell has children of its own.
    /// Boundaries are the X start of each cell's vertical edge in a vertical grid, or the Y start
    /// of its horizontal edge otherwise, and the last cell is skipped. For example, a first row
    /// with boundaries 100 and 200 accepts a second row at 100 and 200.
    /// </summary>
    private bool IsRegularGrid(ShapeWrapper2 table)
    {
        var grid = table.Grid();
        var expectedCount = -1;
        var positions = new ArrayList();
        for (var lineIndex = 0; lineIndex < grid.ChildCount(); lineIndex++)
        {
            var line = grid.ChildAt(lineIndex);
            if (expectedCount == -1)
            {
                expectedCount = line.ChildCount();
                for (var index = 0; index < line.ChildCount() - 1; index++)
                {
                    float position = grid.IsVertical()
                        ? line.ChildAt(index).VerticalEdge().StartPoint().X
                        : line.ChildAt(index).HorizontalEdge().StartPoint().Y;
                    positions.Add(position);
                }

                continue;
            }

            // A line with no cells passes this check, and its boundary loop below runs zero times.
            if (line.ChildCount() != 0 && expectedCount != line.ChildCount())
            {
                return false;
            }

            for (var index = 0; index < line.ChildCount() - 1; index++)
            {
                float position = grid.IsVertical()
                    ? line.ChildAt(index).VerticalEdge().StartPoint().X
                    : line.ChildAt(index).HorizontalEdge().StartPoint().Y;
                if (!LineSegment3.AreClose(position, (float)positions[index]))
                {
                    return false;
                }
            }
        }

        for (var lineIndex = 0; lineIndex < grid.ChildCount(); lineIndex++)
        {
            var line = grid.ChildAt(lineIndex);
            for (var index = 0; index < line.ChildCount(); index++)
            {
                if (line.ChildAt(index).ChildCount() != 0)
                {
                    return false;
                }
            }
        }

        return true;
    }

    private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum GetAlignment(ShapeWrapper2 table)
    {
        // Center is returned when there is no parent or the parent's bounds are empty.
        var alignment = LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Center;
        if (table.Parent() == null)
        {
            return alignment;
        }

        var parentBounds = table.Parent().Bounds();
        if (parentBounds.IsEmpty)
        {
            return alignment;
        }

        // The cached bounds are compared with the parent at the left edges, the right edges and
        // the centers, and the closest pair gives the alignment. For example, left 10 against 0,
        // right 300 against 400 and centers 155 against 200 give distances 10, 100 and 45, so the
        // table aligns left.
        var distances = new ArrayList(3);
        distances.Add((double)Math.Abs(table.CachedBounds().Left - table.Parent().Bounds().Left));
        distances.Add((double)Math.Abs(table.CachedBounds().Right - table.Parent().Bounds().Right));
        distances.Add((double)Math.Abs(GraphicsUtils.CenterOf(table.CachedBounds()).X -
            GraphicsUtils.CenterOf(table.Parent().Bounds()).X));
        int nearest;
        ListStatistics.MinWithIndex(distances, out nearest);
        switch (nearest)
        {
            case 0:
                alignment = LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
                break;

            case 1:
                alignment = LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Right;
                break;

            case 2:
                alignment = LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Center;
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }

        return alignment;
    }

    private float GetLeftIndent(ShapeWrapper2 table)
    {
        // The offset of the current left edge from the cached one; a negative result leaves
        // BeginTable without a left margin.
        return table.Bounds().Left - table.CachedBounds().Left;
    }
}
