/*
 * Turns a laid-out ElementGroup3 and its grid of CellInfo entries into nested FormattedContainer,
 * ParagraphMarker and CellElement2 groups, a table with rows and cells, added under
 * DocumentState's current group. IsLoneLegalSpecialIntectCreator is the entry point;
 * CreateTable(ElementGroup3) sends a group with an empty grid to CreateCellContent and any other
 * group to __CreateTable. __CreateTable lays out regular grids through CreateRows and irregular
 * ones by recursing into each cell's content. Each open call pushes the current group on mesh and
 * makes the new group current, and its matching close pops it back, so opens and closes must pair
 * in nesting order. tableCreationStatusType tracks the innermost open level, which decides whether
 * CreateCellContent wraps content in its own table.
 */
using System;
using System.Drawing;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Analysis;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class TableBuilder2 : ElementVisitor
{
    /// <summary>
    /// Innermost structure currently open: None, Table, Row or Cell. The open and close helpers set
    /// it, and CreateCellContent reads it to tell whether it is already inside a cell.
    /// </summary>
    private TableCreationStatusType tableCreationStatusType;
    /// <summary>
    /// Enclosing groups saved by CreateTable, CreateTableRow and CreateCell and restored by
    /// CloseTable, CreateTableEnd and CreateCellEnd; an unbalanced pop would restore the wrong
    /// current group.
    /// </summary>
    private readonly Stack mesh = new Stack();

    internal TableBuilder2(ElementVisitor spetialanalyzer, DocumentContext2 metaDocArgs)
        : base(spetialanalyzer, metaDocArgs)
    {
    }

    /// <summary>
    /// Builds a ContextWalker over the same context and passes it to the base as spetialanalyzer.
    /// </summary>
    internal TableBuilder2(DocumentContext2 metaDocArgs)
        : base(new ContextWalker(metaDocArgs), metaDocArgs)
    {
    }

    /// <summary>
    /// Resets the status first so a run left unfinished earlier cannot make CreateCellContent treat
    /// the new table as already inside a cell. A built table removes the source element from its
    /// parent; anything that is not an ElementGroup3, or whose build fails, goes to the base
    /// visitor instead.
    /// </summary>
    internal override bool IsLoneLegalSpecialIntectCreator(Element3 metaSpecial)
    {
        bool thisSpecialResult = false;
        ElementGroup3 metaTable = metaSpecial as ElementGroup3;
        tableCreationStatusType = TableCreationStatusType.None;

        if (metaTable != null)
        {
            thisSpecialResult = this.CreateTable(metaTable);
        }

        if (thisSpecialResult)
        {
            if (metaSpecial.GetParent() != null)
            {
                ElementVisitor.Detach(metaSpecial, DocumentState);
            }
        }
        else
        {
            thisSpecialResult = base.CreateElement(metaSpecial);
        }

        return thisSpecialResult;
    }

    private bool CreateTable(ElementGroup3 metaTable)
    {
        bool isSucced;
        // Nested content must be resolved before the grid is read, because the grid count chooses
        // the path below.
        metaTable.ResolveNested();
        if (metaTable.GetGrid().GetCount() == 0)
        {
            // With no grid cells the whole group becomes a single cell; at top level the status is
            // None, so CreateCellContent opens its own one-cell table.
            isSucced = CreateCellContent(metaTable);
        }
        else
        {
            isSucced = __CreateTable(metaTable);
        }

        return isSucced;
    }

    private bool __CreateTable(ElementGroup3 metaTable)
    {
        bool isSucced = true;
        // Opens the table container; CloseTable at the end pops it, so every path between must
        // leave only that container on the stack.
        CreateTable(GetHorizontalAlignment(metaTable), GetSpacingLeft(metaTable), GetSpacingBefore(metaTable));

        if (IsRegularGrid(metaTable))
        {
            isSucced = CreateRows(metaTable);
        }
        else if (metaTable.GetGrid().IsVertical())
        {
            // Irregular vertical grid: each grid cell becomes a row holding one cell, and that
            // cell's content is passed back through CreateTable, so it may hold a nested table.
            for (int i = 0; i < metaTable.GetGrid().GetCount(); i++)
            {
                CellInfo metaCell = metaTable.GetGrid().GetCell(i);
                CreateTableRow(metaCell.GetBounds().Height);
                CreateCell(metaCell.GetBounds().Width, metaCell.IsAutoFit());
                // The status is Cell here, so a grid-less nested group writes straight into this
                // cell instead of wrapping itself.
                isSucced &= CreateTable((ElementGroup3)metaCell.GetContent());
                CreateCellEnd();
                CreateTableEnd();
                if (!isSucced)
                {
                    break;
                }
            }
        }
        else
        {
            // Irregular horizontal grid: one row, sized to the first cell's height, with one cell
            // per grid cell.
            CreateTableRow(metaTable.GetGrid().GetCell(0).GetBounds().Height);
            for (int i = 0; i < metaTable.GetGrid().GetCount(); i++)
            {
                CellInfo metaCell = metaTable.GetGrid().GetCell(i);
                CreateCell(metaCell.GetBounds().Width, metaCell.IsAutoFit());
                isSucced &= CreateTable((ElementGroup3)metaCell.GetContent());
                CreateCellEnd();
                if (!isSucced)
                {
                    break;
                }
            }
            CreateTableEnd();
        }

        CloseTable();
        return isSucced;
    }

    private bool CreateRows(ElementGroup3 metaTable)
    {
        bool isSucced = true;
        if (!metaTable.GetGrid().IsVertical())
        {
            isSucced = CreateHorizontalRows(metaTable, isSucced);
        }
        else
        {
            isSucced = CreateVerticalRows(metaTable, isSucced);
        }

        return isSucced;
    }

    /// <summary>
    /// Each grid entry is one row. An entry without sub-cells fills the row with a single cell;
    /// otherwise each sub-cell becomes a cell. The first failure stops both loops after the row is
    /// closed.
    /// </summary>
    private bool CreateVerticalRows(ElementGroup3 metaTable, bool isSucced)
    {
        for (int i = 0; i < metaTable.GetGrid().GetCount(); i++)
        {
            CellInfo metaRows = metaTable.GetGrid().GetCell(i);
            CreateTableRow(metaRows.GetBounds().Height);
            if (metaRows.GetCount() == 0)
            {
                CreateCell(metaRows.GetBounds().Width, metaRows.IsAutoFit());
                isSucced &= CreateCellContent((ElementGroup3)metaRows.GetContent());
                CreateCellEnd();
            }
            else
            {
                for (int j = 0; j < metaRows.GetCount(); j++)
                {
                    CreateCell(metaRows.GetCell(j).GetBounds().Width, metaRows.GetCell(j).IsAutoFit());
                    isSucced &= CreateCellContent((ElementGroup3)metaRows.GetCell(j).GetContent());
                    CreateCellEnd();
                    if (!isSucced)
                    {
                        break;
                    }
                }
            }
            CreateTableEnd();
            if (!isSucced)
            {
                break;
            }
        }

        return isSucced;
    }

    private bool CreateHorizontalRows(ElementGroup3 metaTable, bool isSucced)
    {
        // Without sub-cells in the first column the grid is a single row of columns; otherwise
        // each column is split into stacked sub-cells and rows are formed across columns.
        if (metaTable.GetGrid().GetCell(0).GetCount() == 0)
        {
            CreateTableRow(metaTable.GetGrid().GetBounds().Height);
            float borrowedWidth = 0f;
            for (int i = 0; i < metaTable.GetGrid().GetCount(); i++)
            {
                float cellWidth;
                // Before the first cell, the gap between the table's left edge and the nearest
                // ElementGroup3 ancestor's left edge (or the root left margin if none) becomes a
                // leading autofit cell holding an empty paragraph. Gaps of 1 or less are skipped.
                if (i == 0)
                {
                    Element3 parent = metaTable.GetParent();
                    while (parent != null && !(parent is ElementGroup3))
                    {
                        parent = parent.GetParent();
                    }

                    float parentLeft;
                    if (parent != null)
                    {
                        parentLeft = parent.GetBounds().Left;
                    }
                    else
                    {
                        parentLeft = (float)DocumentState.GetRootGroup().GetStyleSheet().GetAttribute(FormatAttributeEnum.LeftMargin);
                    }

                    cellWidth = metaTable.GetBounds().Left - parentLeft;
                    if (cellWidth > 1f)
                    {
                        CreateCell(cellWidth, true);
                        DocumentState.GetCurrentGroup().Add(ElementVisitor.CreateEmptyParagraph());
                        CreateCellEnd();
                    }
                }

                CellInfo metaCell = metaTable.GetGrid().GetCell(i);
                cellWidth = metaCell.GetBounds().Width;
                // Content cells widen into the next spacer and spacers shrink by the same amount.
                // Content width 100 with a following 10-wide spacer: borrowedWidth = 9, so the
                // cell is 109 and the spacer 10 - 9 = 1. With a 3-wide spacer the default 4 is
                // kept, the cell is 104 and the spacer, being narrower than 4, becomes 1.
                if (metaCell.IsSpacer())
                {
                    if (borrowedWidth > cellWidth)
                    {
                        cellWidth = 1f;
                    }
                    else
                    {
                        cellWidth -= borrowedWidth;
                    }
                }
                else
                {
                    borrowedWidth = 4f;
                    if (i + 1 != metaTable.GetGrid().GetCount())
                    {
                        CellInfo nextCell = metaTable.GetGrid().GetCell(i + 1);
                        if (nextCell.IsSpacer() && nextCell.GetBounds().Width > borrowedWidth)
                        {
                            borrowedWidth = nextCell.GetBounds().Width - 1f;
                        }
                    }
                    cellWidth += borrowedWidth;
                }

                CreateCell(cellWidth, metaCell.IsAutoFit());
                isSucced &= CreateCellContent((ElementGroup3)metaCell.GetContent());
                CreateCellEnd();
                if (!isSucced)
                {
                    break;
                }
            }
            CreateTableEnd();
        }
        else
        {
            // The row count and each row height come from the first column only.
            for (int i = 0; i < metaTable.GetGrid().GetCell(0).GetCount(); i++)
            {
                CreateTableRow(metaTable.GetGrid().GetCell(0).GetCell(i).GetBounds().Height);
                for (int j = 0; j < metaTable.GetGrid().GetCount(); j++)
                {
                    CellInfo metaColumn = metaTable.GetGrid().GetCell(j);
                    // A column with fewer sub-cells than the current row index uses its own bounds
                    // and whole content for that row's cell.
                    if (i < metaColumn.GetCount())
                    {
                        CreateCell(metaColumn.GetCell(i).GetBounds().Width, metaColumn.GetCell(i).IsAutoFit());
                        isSucced &= CreateCellContent((ElementGroup3)metaColumn.GetCell(i).GetContent());
                    }
                    else
                    {
                        CreateCell(metaColumn.GetBounds().Width, metaColumn.IsAutoFit());
                        isSucced &= CreateCellContent((ElementGroup3)metaColumn.GetContent());
                    }
                    CreateCellEnd();
                    if (!isSucced)
                    {
                        break;
                    }
                }
                CreateTableEnd();
                if (!isSucced)
                {
                    break;
                }
            }
        }

        return isSucced;
    }

    /// <summary>
    /// Precondition: the group has no grid cells, otherwise ArgumentException. If no cell is open,
    /// the content is wrapped in a one-row, one-cell table sized to the grid bounds, and that
    /// wrapper is closed again at the end.
    /// </summary>
    private bool CreateCellContent(ElementGroup3 metaTable)
    {
        bool isSucced = false;
        bool isOwnCell = tableCreationStatusType != TableCreationStatusType.Cell;

        if (metaTable.GetGrid().GetCount() != 0)
        {
            throw new ArgumentException("");
        }

        if (isOwnCell)
        {
            CreateTable(GetHorizontalAlignment(metaTable), GetSpacingLeft(metaTable), GetSpacingBefore(metaTable));
            CreateTableRow(metaTable.GetGrid().GetBounds().Height);
            CreateCell(metaTable.GetGrid().GetBounds().Width, metaTable.GetGrid().IsAutoFit());
        }

        // An empty group counts as success and leaves the cell empty.
        if (metaTable.CountElements() == 0)
        {
            isSucced = true;
        }
        else
        {
            // The first item of the first child decides the mode: plain element cursors, or a
            // LayoutBuilder whose slots are visited.
            LayoutBuilder layoutBuilder = metaTable.GetChild(0).GetItem(0) as LayoutBuilder;
            if (layoutBuilder == null)
            {
                foreach (CellCursor cursor in metaTable)
                {
                    // Each element is passed to the base visitor; only the last call's result is
                    // kept.
                    isSucced = base.CreateElement(cursor.Current());
                }
            }
            else if (layoutBuilder.AllSlotsEmpty())
            {
                // A layout with only empty slots still gets an empty paragraph so the cell has
                // content.
                DocumentState.GetCurrentGroup().Add(ElementVisitor.CreateEmptyParagraph());
                isSucced = true;
            }
            else
            {
                // Cursors already handled are tracked so they are skipped if met again.
                ElementGroup2 processed = new ElementGroup2();
                foreach (CellCursor cursor in layoutBuilder)
                {
                    if (processed.Contains(cursor))
                    {
                        continue;
                    }

                    isSucced = base.CreateElement(cursor.Current());
                    if (!isSucced)
                    {
                        // When one slot fails, the layout is turned into an ElementSequence,
                        // ItemFactory.RemoveAll is given the layout and the processed set, and the
                        // sequence is set under this group and handed to the base visitor as a
                        // fallback.
                        ElementSequence sequence = ItemFactory.CreateSequence(layoutBuilder);
                        ItemFactory.RemoveAll(layoutBuilder, processed);
                        sequence.SetParent(metaTable);
                        isSucced = base.CreateElement(sequence);
                    }
                    processed.Add(cursor);
                }
            }
        }

        if (isOwnCell)
        {
            CreateCellEnd();
            CreateTableEnd();
            CloseTable();
        }

        return isSucced;
    }

    /// <summary>
    /// Top spacing is non-zero only for a table with a parent that is not an ElementGroup3 and
    /// whose content starts at its own top. It is the table's top-left mapped through the parent,
    /// minus the document's current Y offset.
    /// </summary>
    private float GetSpacingBefore(ElementGroup3 metaTable)
    {
        if (metaTable.GetParent() is ElementGroup3)
        {
            return 0;
        }

        RectangleF contentExtent = metaTable.GetContentBounds();
        if (contentExtent.Top - metaTable.GetBounds().Top != 0)
        {
            return 0;
        }

        if (metaTable.GetParent() == null)
        {
            return 0;
        }

        RectangleF metaElementExtent = metaTable.GetBounds();
        PointF point = metaTable.GetParent().TransformPoint(new PointF(metaElementExtent.Left, metaElementExtent.Top));
        return point.Y - DocumentState.GetOffsetY();
    }

    /// <summary>
    /// Offset of the outer bounds from the content bounds; a zero or negative result is ignored by
    /// CreateTable.
    /// </summary>
    private float GetSpacingLeft(ElementGroup3 metaTable)
    {
        RectangleF extent = metaTable.GetBounds();
        return extent.Left - metaTable.GetContentBounds().Left;
    }

    /// <summary>
    /// Picks whichever of the left edges, the right edges or the centres of content and parent lie
    /// closest. Parent 0..600 with content 50..250 gives distances 50, 350 and |150 - 300| = 150,
    /// so Left. Without a parent or with empty parent bounds it stays Center.
    /// </summary>
    private HorizontalAlignmentEnum GetHorizontalAlignment(ElementGroup3 metaTable)
    {
        HorizontalAlignmentEnum horizontalAlignmentEnum = HorizontalAlignmentEnum.Center;
        if (metaTable.GetParent() == null)
        {
            return horizontalAlignmentEnum;
        }

        RectangleF parentExtent = metaTable.GetParent().GetBounds();
        if (parentExtent.IsEmpty)
        {
            return horizontalAlignmentEnum;
        }

        RectangleF extent = metaTable.GetContentBounds();
        ArrayList distances = new ArrayList(3);
        distances.Add((double)Math.Abs(extent.Left - parentExtent.Left));
        distances.Add((double)Math.Abs(extent.Right - parentExtent.Right));
        distances.Add((double)Math.Abs(DrawingUtils.Center(extent).X - DrawingUtils.Center(parentExtent).X));

        int index;
        ListStatistics.FindMin(distances, out index);
        switch (index)
        {
            case 0:
                return HorizontalAlignmentEnum.Left;
            case 1:
                return HorizontalAlignmentEnum.Right;
            case 2:
                return HorizontalAlignmentEnum.Center;
            default:
                throw new ArgumentOutOfRangeException("");
        }
    }

    /// <summary>
    /// A grid is regular when every non-empty row has the same cell count as the first row, the
    /// inner borders match the first row's, and no cell has sub-cells of its own.
    /// </summary>
    private bool IsRegularGrid(ElementGroup3 metaTable)
    {
        bool isRegular = true;
        int cellCount = -1;
        ArrayList positions = new ArrayList();
        bool isVertical = metaTable.GetGrid().IsVertical();

        for (int i = 0; i < metaTable.GetGrid().GetCount(); i++)
        {
            CellInfo metaRows = metaTable.GetGrid().GetCell(i);
            if (cellCount == -1)
            {
                cellCount = metaRows.GetCount();
                // The last cell's border is not recorded, only those between cells: left X for
                // vertical grids, where cells sit side by side, and top Y for horizontal ones,
                // where they are stacked.
                for (int j = 0; j < metaRows.GetCount() - 1; j++)
                {
                    if (isVertical)
                    {
                        positions.Add(metaRows.GetCell(j).GetLeftBorder().StartPoint().X);
                    }
                    else
                    {
                        positions.Add(metaRows.GetCell(j).GetTopBorder().StartPoint().Y);
                    }
                }
            }
            else
            {
                // Rows without cells do not break regularity; they skip both the count check and
                // the border check.
                if (metaRows.GetCount() != 0 && cellCount != metaRows.GetCount())
                {
                    isRegular = false;
                    break;
                }

                for (int j = 0; j < metaRows.GetCount() - 1; j++)
                {
                    float position;
                    if (isVertical)
                    {
                        position = metaRows.GetCell(j).GetLeftBorder().StartPoint().X;
                    }
                    else
                    {
                        position = metaRows.GetCell(j).GetTopBorder().StartPoint().Y;
                    }

                    if (!LineSegment2.NearlyEqual(position, (float)positions[j]))
                    {
                        isRegular = false;
                        break;
                    }
                }
            }
        }

        if (isRegular)
        {
            // Cells that have their own sub-cells need more than one nesting level, which
            // CreateRows cannot express.
            for (int i = 0; i < metaTable.GetGrid().GetCount(); i++)
            {
                for (int j = 0; j < metaTable.GetGrid().GetCell(i).GetCount(); j++)
                {
                    if (metaTable.GetGrid().GetCell(i).GetCell(j).GetCount() != 0)
                    {
                        isRegular = false;
                        break;
                    }
                }
            }
        }

        return isRegular;
    }

    private void CreateTable(HorizontalAlignmentEnum horizontalAlignmentEnum, float lenth2Left, float lenth2Top)
    {
        FormattedContainer metaTable = new FormattedContainer();
        metaTable.GetStyleSheet().SetAttribute(FormatAttributeEnum.HorizontalAlignment, horizontalAlignmentEnum);
        // Left spacing is set only if positive and top spacing only if above 1, so smaller values
        // leave the style's defaults.
        if (lenth2Left > 0f)
        {
            metaTable.GetStyleSheet().SetAttribute(FormatAttributeEnum.LeftMargin, lenth2Left);
        }
        if (lenth2Top > 1f)
        {
            metaTable.GetStyleSheet().SetAttribute(FormatAttributeEnum.TopMargin, lenth2Top);
        }
        DocumentState.GetCurrentGroup().Add(metaTable);
        mesh.Push(DocumentState.GetCurrentGroup());
        DocumentState.SetCurrentGroup(metaTable);
        tableCreationStatusType = TableCreationStatusType.Table;
    }

    private void CloseTable()
    {
        DocumentState.SetCurrentGroup((ElementGroup)mesh.Pop());
        tableCreationStatusType = TableCreationStatusType.None;
    }

    private void CreateTableRow(float height)
    {
        // Row height is capped at the page height.
        ParagraphMarker metaRow = new ParagraphMarker(DrawingUtils.Min(height, DocumentState.GetRootGroup().GetPageSize().Height));
        DocumentState.GetCurrentGroup().Add(metaRow);
        mesh.Push(DocumentState.GetCurrentGroup());
        DocumentState.SetCurrentGroup(metaRow);
        tableCreationStatusType = TableCreationStatusType.Row;
    }

    /// <summary>
    /// Closes a row, not the table: it pops back to the table container and sets the status to
    /// Table.
    /// </summary>
    private void CreateTableEnd()
    {
        DocumentState.SetCurrentGroup((ElementGroup)mesh.Pop());
        tableCreationStatusType = TableCreationStatusType.Table;
    }

    private void CreateCell(float width, bool isAutoFit)
    {
        // Cell width is capped at the page width.
        float cellWidth = DrawingUtils.Min(width, DocumentState.GetRootGroup().GetPageSize().Width);
        CellElement2 metaCell;
        if (isAutoFit)
        {
            metaCell = new CellElement2(cellWidth, true);
        }
        else
        {
            metaCell = new CellElement2(cellWidth, false);
        }
        DocumentState.GetCurrentGroup().Add(metaCell);
        mesh.Push(DocumentState.GetCurrentGroup());
        DocumentState.SetCurrentGroup(metaCell);
        tableCreationStatusType = TableCreationStatusType.Cell;
    }

    /// <summary>
    /// Pops back to the enclosing row and sets the status to Row, so a following CreateCellContent
    /// in that row opens its own wrapper only after CreateTableEnd and CloseTable have run.
    /// </summary>
    private void CreateCellEnd()
    {
        DocumentState.SetCurrentGroup((ElementGroup)mesh.Pop());
        tableCreationStatusType = TableCreationStatusType.Row;
    }
}
