/*
 * Turns a tree of layout regions into nested tables of rows and cells during a visitor pass. Visit
 * hands each LayoutElement to BuildTable, which emits either a leaf cell or a region table. A
 * region table becomes a regular grid, by rows or by columns, when HasRegularGrid accepts the
 * subdivision; otherwise it recurses into each child region as a row or a cell. Each Begin call
 * pushes the current hwh.ᜄ() on containerStack and its matching End call pops it back, so the
 * calls must nest strictly, and tableState records the innermost open level for BuildCellContent.
 */
using System;
using System.Collections;
using System.Drawing;
using FormatAttributeEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum;
using HorizontalAlignmentEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum;
using TableCreationStatusType = LanvoDex.General.Paper.Word.ToFlowDoucment.Analysis.TableCreationStatusType;

internal class BufferedReader : sprᴏ
{
    /// <summary>
    /// Innermost open level: None, Table, Row or Cell. Each End call restores the level of the
    /// enclosing container, and BuildCellContent reads it to decide whether to open its own table.
    /// </summary>
    private TableCreationStatusType tableState;
    /// <summary>
    /// Holds the value of hwh.ᜄ() saved by each Begin call; each End call pops one entry and passes
    /// it to hwh.ᜀ, so pushes and pops must stay paired on every path, including early breaks.
    /// </summary>
    private readonly System.Collections.Stack containerStack = new System.Collections.Stack();

    internal BufferedReader(sprᴏ parent, sprᾳ context)
        : base(parent, context)
    {
    }

    internal BufferedReader(sprᾳ context)
        : base(new sprḴ(context), context)
    {
    }

    internal override bool Visit(spr⃚ element)
    {
        bool handled = false;
        LayoutElement layout = element as LayoutElement;
        // Reset on every visit so that leftover state from an earlier element cannot make
        // BuildCellContent think a cell is already open.
        tableState = TableCreationStatusType.None;
        if (layout != null)
        {
            handled = BuildTable(layout);
        }
        // Non-layout elements, and layouts that BuildTable could not convert, fall back to the
        // base visitor.
        if (!handled)
        {
            return base.Visit(element);
        }
        if (element.ᜧ() != null)
        {
            sprᴏ.ᜀ(element, hwh);
        }
        return handled;
    }

    private bool BuildTable(LayoutElement layout)
    {
        // Called before any child count is read.
        layout.ᜣ();
        // A layout whose start region has no subdivisions is a leaf, which meets
        // BuildCellContent's precondition of zero child regions.
        if (layout.Start().ChildCount() == 0)
        {
            return BuildCellContent(layout);
        }
        return BuildRegionTable(layout);
    }

    private bool BuildRegionTable(LayoutElement layout)
    {
        // Every loop combines results with &=, so one failure stays false; the loop breaks only
        // after closing its cell and row, and EndTable still runs, which keeps containerStack
        // balanced.
        bool success = true;
        BeginTable(GetAlignment(layout), GetLeftIndent(layout), GetTopMargin(layout));
        if (HasRegularGrid(layout))
        {
            success = BuildGrid(layout);
        }
        else if (layout.Start().Outer())
        {
            for (int index = 0; index < layout.Start().ChildCount(); index++)
            {
                PageRegion region = layout.Start().ᜀ(index);
                BeginRow(region.Bounds().Height);
                BeginCell(region.Bounds().Width, region.Visible());
                success &= BuildTable((LayoutElement)region.Content());
                EndCell();
                EndRow();
                if (!success)
                {
                    break;
                }
            }
        }
        else
        {
            // The whole row takes the height of the first child region.
            BeginRow(layout.Start().ᜀ(0).Bounds().Height);
            for (int index = 0; index < layout.Start().ChildCount(); index++)
            {
                PageRegion region = layout.Start().ᜀ(index);
                BeginCell(region.Bounds().Width, region.Visible());
                success &= BuildTable((LayoutElement)region.Content());
                EndCell();
                if (!success)
                {
                    break;
                }
            }
            EndRow();
        }
        EndTable();
        return success;
    }

    private bool BuildGrid(LayoutElement layout)
    {
        bool success = true;
        // Outer start regions are laid out by rows, others by columns, matching how HasRegularGrid
        // measured the cell boundaries.
        if (!layout.Start().Outer())
        {
            success = BuildColumnGrid(layout, success);
        }
        else
        {
            success = BuildRowGrid(layout, success);
        }
        return success;
    }

    private bool BuildRowGrid(LayoutElement layout, bool success)
    {
        for (int row = 0; row < layout.Start().ChildCount(); row++)
        {
            PageRegion rowRegion = layout.Start().ᜀ(row);
            BeginRow(rowRegion.Bounds().Height);
            // A row without subdivisions becomes a single cell spanning the row. BuildCellContent
            // sees tableState Cell here, so it adds no table of its own.
            if (rowRegion.ChildCount() == 0)
            {
                BeginCell(rowRegion.Bounds().Width, rowRegion.Visible());
                success &= BuildCellContent((LayoutElement)rowRegion.Content());
                EndCell();
            }
            else
            {
                for (int cell = 0; cell < rowRegion.ChildCount(); cell++)
                {
                    PageRegion cellRegion = rowRegion.ᜀ(cell);
                    BeginCell(cellRegion.Bounds().Width, cellRegion.Visible());
                    success &= BuildCellContent((LayoutElement)cellRegion.Content());
                    EndCell();
                    if (!success)
                    {
                        break;
                    }
                }
            }
            EndRow();
            if (!success)
            {
                break;
            }
        }
        return success;
    }

    private bool BuildColumnGrid(LayoutElement layout, bool success)
    {
        // When the first column is not subdivided, all columns form one row; otherwise the rows
        // follow the cells of the first column.
        if (layout.Start().ᜀ(0).ChildCount() == 0)
        {
            BeginRow(layout.Start().Bounds().Height);
            float borrowed = 0f;
            for (int column = 0; column < layout.Start().ChildCount(); column++)
            {
                // Before the first column, a spacer cell fills any gap wider than 1 between the
                // layout's left edge and the nearest LayoutElement ancestor. Without such an
                // ancestor, the left edge is taken from the LeftMargin attribute instead.
                if (column == 0)
                {
                    spr⃚ ancestor = layout.ᜧ();
                    while (ancestor != null && !(ancestor is LayoutElement))
                    {
                        ancestor = ancestor.ᜧ();
                    }
                    float containerLeft = ancestor != null
                        ? ancestor.ᜇ().Left
                        : (float)hwh.ᜃ().ᜇ().ᜂ(FormatAttributeEnum.LeftMargin);
                    float gap = layout.Bounds().Left - containerLeft;
                    if (gap > 1f)
                    {
                        BeginCell(gap, true);
                        hwh.ᜄ().ᜀ(sprᴏ.ᜀ());
                        EndCell();
                    }
                }

                PageRegion current = layout.Start().ᜀ(column);
                float width = current.Bounds().Width;
                // Widths move between neighbours. An unflagged column gains 4, or the following
                // flagged column's width minus 1 when that is larger; a flagged column then gives
                // up that amount, or falls to 1 when it is too narrow. For example, widths 50 and
                // 10 (flagged) become 59 and 1, while 50 and 3 (flagged) become 54 and 1. Only
                // unflagged columns reset borrowed.
                if (current.Flagged())
                {
                    if (borrowed > width)
                    {
                        width = 1f;
                    }
                    else
                    {
                        width -= borrowed;
                    }
                }
                else
                {
                    borrowed = 4f;
                    if (column + 1 != layout.Start().ChildCount())
                    {
                        PageRegion next = layout.Start().ᜀ(column + 1);
                        if (next.Flagged() && next.Bounds().Width > borrowed)
                        {
                            borrowed = next.Bounds().Width - 1f;
                        }
                    }
                    width += borrowed;
                }
                BeginCell(width, current.Visible());
                success &= BuildCellContent((LayoutElement)current.Content());
                EndCell();
                if (!success)
                {
                    break;
                }
            }
            EndRow();
            return success;
        }

        // Each row's height comes from the first column. A column without subdivisions is emitted
        // as its own region in every row, which HasRegularGrid permits.
        for (int row = 0; row < layout.Start().ᜀ(0).ChildCount(); row++)
        {
            BeginRow(layout.Start().ᜀ(0).ᜀ(row).Bounds().Height);
            for (int column = 0; column < layout.Start().ChildCount(); column++)
            {
                PageRegion current = layout.Start().ᜀ(column);
                PageRegion cell = row < current.ChildCount() ? current.ᜀ(row) : current;
                BeginCell(cell.Bounds().Width, cell.Visible());
                success &= BuildCellContent((LayoutElement)cell.Content());
                EndCell();
                if (!success)
                {
                    break;
                }
            }
            EndRow();
            if (!success)
            {
                break;
            }
        }
        return success;
    }

    private bool BuildCellContent(LayoutElement layout)
    {
        bool handled = false;
        // Inside an open cell the content goes straight into it; anywhere else the content is
        // wrapped in a one-row, one-cell table that is closed again at the end.
        bool ownsTable = tableState != TableCreationStatusType.Cell;
        // Leaf-only precondition: callers reach this method only for regions without subdivisions.
        if (layout.Start().ChildCount() != 0)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 7));
        }
        if (ownsTable)
        {
            BeginTable(GetAlignment(layout), GetLeftIndent(layout), GetTopMargin(layout));
            BeginRow(layout.Start().Bounds().Height);
            BeginCell(layout.Start().Bounds().Width, layout.Start().Visible());
        }

        // Empty content counts as handled, so an empty cell is still emitted.
        if (layout.hvx() == 0)
        {
            handled = true;
        }
        else
        {
            FlowPageLayout flowLayout = layout.ᜀ(0).ᜀ(0) as FlowPageLayout;
            if (flowLayout == null)
            {
                // Without a flow layout every item is visited, but handled reflects only the last
                // item.
                foreach (IPageElement item in layout)
                {
                    handled = base.Visit(item.ᜇ());
                }
            }
            else if (flowLayout.ᜠ())
            {
                hwh.ᜄ().ᜀ(sprᴏ.ᜀ());
                handled = true;
            }
            else
            {
                // visited is also passed to PageElementLayout.ᜈ, so any items that call records
                // are skipped by the Contains check on later iterations.
                PageElementList visited = new PageElementList();
                foreach (IPageElement item in flowLayout)
                {
                    if (visited.Contains(item))
                    {
                        continue;
                    }
                    handled = base.Visit(item.ᜇ());
                    // An item the base visitor rejects is replaced by a TextBlock built from the
                    // flow layout, tied to this layout through block.ᜅ and then visited.
                    if (!handled)
                    {
                        TextBlock block = PageElementLayout.ᜄ(flowLayout);
                        PageElementLayout.ᜈ(flowLayout, visited);
                        block.ᜅ(layout);
                        handled = base.Visit(block);
                    }
                    visited.Add(item);
                }
            }
        }

        // Closed in reverse order of opening, which pops exactly the three entries pushed above.
        if (ownsTable)
        {
            EndCell();
            EndRow();
            EndTable();
        }
        return handled;
    }

    /// <summary>
    /// A top margin applies only to a top-level layout whose CanMove and Bounds tops coincide. It
    /// is the layout's top-left corner mapped through parent.ᜂ, minus hwh.ᜂ().
    /// </summary>
    private float GetTopMargin(LayoutElement layout)
    {
        if (layout.ᜧ() is LayoutElement)
        {
            return 0f;
        }
        if (layout.CanMove().Top - layout.Bounds().Top != 0f)
        {
            return 0f;
        }
        spr⃚ parent = layout.ᜧ();
        if (parent == null)
        {
            return 0f;
        }
        RectangleF bounds = layout.Bounds();
        PointF origin = parent.ᜂ(new PointF(bounds.Left, bounds.Top));
        return origin.Y - hwh.ᜂ();
    }

    private void BeginTable(HorizontalAlignmentEnum alignment, float leftIndent, float topMargin)
    {
        ParagraphFormatter table = new ParagraphFormatter();
        table.ᜇ().ᜀ(FormatAttributeEnum.HorizontalAlignment, alignment);
        // Only a positive indent is written, and a top margin only when it exceeds 1, so small
        // offsets produce no attribute.
        if (leftIndent > 0f)
        {
            table.ᜇ().ᜀ(FormatAttributeEnum.LeftMargin, leftIndent);
        }
        if (topMargin > 1f)
        {
            table.ᜇ().ᜀ(FormatAttributeEnum.TopMargin, topMargin);
        }
        hwh.ᜄ().ᜀ(table);
        containerStack.Push(hwh.ᜄ());
        hwh.ᜀ(table);
        tableState = TableCreationStatusType.Table;
    }

    private void EndTable()
    {
        hwh.ᜀ((Block)containerStack.Pop());
        tableState = TableCreationStatusType.None;
    }

    private void BeginRow(float height)
    {
        // The requested height passes through sprᴕ.Max together with hwh.ᜃ().ᜀ().Height; BeginCell
        // treats the width the same way.
        ContainerElement row = new ContainerElement(sprᴕ.Max(height, hwh.ᜃ().ᜀ().Height));
        hwh.ᜄ().ᜀ(row);
        containerStack.Push(hwh.ᜄ());
        hwh.ᜀ(row);
        tableState = TableCreationStatusType.Row;
    }

    private void EndRow()
    {
        hwh.ᜀ((Block)containerStack.Pop());
        tableState = TableCreationStatusType.Table;
    }

    private void BeginCell(float width, bool visible)
    {
        float cellWidth = sprᴕ.Max(width, hwh.ᜃ().ᜀ().Width);
        SpacedContainerNode cell = new SpacedContainerNode(cellWidth, visible);
        hwh.ᜄ().ᜀ(cell);
        containerStack.Push(hwh.ᜄ());
        hwh.ᜀ(cell);
        tableState = TableCreationStatusType.Cell;
    }

    private void EndCell()
    {
        hwh.ᜀ((Block)containerStack.Pop());
        tableState = TableCreationStatusType.Row;
    }

    /// <summary>
    /// A grid is regular when every subdivided child has the same cell count and its inner cell
    /// boundaries line up with the first child's within LineSegment.NearlyEquals. Outer layouts
    /// compare right-edge X values and others compare bottom-edge Y values. Children without
    /// subdivisions are accepted.
    /// </summary>
    private bool HasRegularGrid(LayoutElement layout)
    {
        bool aligned = true;
        int cellCount = -1;
        ArrayList boundaries = new ArrayList();
        for (int column = 0; column < layout.Start().ChildCount(); column++)
        {
            PageRegion columnRegion = layout.Start().ᜀ(column);
            if (cellCount == -1)
            {
                cellCount = columnRegion.ChildCount();
                for (int cell = 0; cell < columnRegion.ChildCount() - 1; cell++)
                {
                    float boundary = layout.Start().Outer()
                        ? columnRegion.ᜀ(cell).RightEdge().StartPoint().X
                        : columnRegion.ᜀ(cell).BottomEdge().StartPoint().Y;
                    boundaries.Add(boundary);
                }
            }
            else if (columnRegion.ChildCount() != 0 && cellCount != columnRegion.ChildCount())
            {
                // A later child with a different non-zero count fails at once. A mismatched
                // boundary only breaks the inner loop, and aligned remains false.
                return false;
            }
            else
            {
                for (int cell = 0; cell < columnRegion.ChildCount() - 1; cell++)
                {
                    float boundary = layout.Start().Outer()
                        ? columnRegion.ᜀ(cell).RightEdge().StartPoint().X
                        : columnRegion.ᜀ(cell).BottomEdge().StartPoint().Y;
                    if (!LineSegment.NearlyEquals(boundary, (float)boundaries[cell]))
                    {
                        aligned = false;
                        break;
                    }
                }
            }
        }

        if (!aligned)
        {
            return aligned;
        }

        // Any cell with subdivisions of its own rules out a grid, because grid cells go to
        // BuildCellContent, which rejects child regions.
        for (int column = 0; column < layout.Start().ChildCount(); column++)
        {
            PageRegion columnRegion = layout.Start().ᜀ(column);
            for (int cell = 0; cell < columnRegion.ChildCount(); cell++)
            {
                if (columnRegion.ᜀ(cell).ChildCount() != 0)
                {
                    aligned = false;
                    break;
                }
            }
        }
        return aligned;
    }

    private HorizontalAlignmentEnum GetAlignment(LayoutElement layout)
    {
        // Center is the default when there is no parent or the parent bounds are empty.
        HorizontalAlignmentEnum alignment = HorizontalAlignmentEnum.Center;
        if (layout.ᜧ() == null)
        {
            return alignment;
        }
        RectangleF parentBounds = layout.ᜧ().ᜇ();
        if (parentBounds.IsEmpty)
        {
            return alignment;
        }

        // Compares the left edges, right edges and centres of CanMove() against the parent bounds,
        // and the smallest gap chooses the alignment. For example, a layout spanning 10 to 110
        // inside a parent spanning 0 to 300 gives 10, 190 and 90, so Left.
        ArrayList distances = new ArrayList(3);
        distances.Add((double)Math.Abs(layout.CanMove().Left - parentBounds.Left));
        distances.Add((double)Math.Abs(layout.CanMove().Right - parentBounds.Right));
        distances.Add((double)Math.Abs(sprᴕ.RectangleCenter(layout.CanMove()).X - sprᴕ.RectangleCenter(parentBounds).X));
        int nearest;
        ArrayExtremes.MinWithIndex(distances, out nearest);
        switch (nearest)
        {
            case 0:
                return HorizontalAlignmentEnum.Left;
            case 1:
                return HorizontalAlignmentEnum.Right;
            case 2:
                return HorizontalAlignmentEnum.Center;
            default:
                throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15));
        }
    }

    private float GetLeftIndent(LayoutElement layout)
    {
        // Positive when the bounds start right of CanMove(); BeginTable ignores zero or negative
        // results.
        RectangleF bounds = layout.Bounds();
        return bounds.Left - layout.CanMove().Left;
    }
}
