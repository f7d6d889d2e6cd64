/*
 * Turns a layout element that is split into a tree of cells into nested table, row and cell
 * formats in the flow model, and falls back to the base converter for any other element or when
 * that conversion fails. Matches calls ConvertTable, which handles a leaf region as a single cell
 * and a split region through CreateTables. CreateTables emits a flat grid when the cells line up,
 * or otherwise one nested table per child region. Leaf content goes back through base.Matches. All
 * emitting goes through formatInfo's current format and a stack of saved formats, so every Push or
 * CreateCell must be matched by its Pop in reverse order.
 */
#region Namespace Imports

using System;
using System.Collections;
using System.Drawing;

using LanvoDex.General.Paper.Word.ToFlowDoucment.Analysis;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
#endregion

internal class TableFlowConverter : ConvertTagToModel
{
    /// <summary>
    /// The nesting level set by the most recent push or pop. Each pop sets a fixed level rather
    /// than restoring a saved one, and PushStackByCell reads it to decide whether it is already
    /// inside a cell.
    /// </summary>
    private TableCreationStatusType tableCreationStatus;

    /// <summary>
    /// Holds the format that was current before each PushTable, PushRow or CreateCell, so the
    /// matching pop can make it current again.
    /// </summary>
    private readonly Stack tempHtmlCurrentElement = new Stack();

    #region Constructor

    internal TableFlowConverter(ConvertTagToModel pParent, ActionContext2 pHTMLElement)
        : base(pParent, pHTMLElement)
    {

    }

    /// <summary>
    /// Uses an ElementAdapter around the element as the parent converter.
    /// </summary>
    internal TableFlowConverter(ActionContext2 pHTMLElement)
        : base(new ElementAdapter(pHTMLElement), pHTMLElement)
    {

    }
    #endregion

    internal override bool Matches(LayoutElement pParentElement)
    {
        bool blnResult = false;

        var tagTable = pParentElement as LayoutElementWrapper;

        // Cleared first so that a status left over from an earlier element cannot stop
        // PushStackByCell from opening its own table.
        tableCreationStatus = TableCreationStatusType.None;

        if (tagTable != null)
        {
            blnResult = ConvertTable(tagTable);
        }

        if (blnResult)
        {
            // ApplyBottomEdge runs only after a successful table conversion, and only for an
            // element that has a parent.
            if (pParentElement.Parent() != null)
            {
                ApplyBottomEdge(pParentElement, formatInfo);
            }
        }
        else
        {
            // Anything that is not a wrapper, or a wrapper whose table conversion failed, gets the
            // base converter's handling.
            blnResult = base.Matches(pParentElement);
        }

        return blnResult;
    }

    private bool ConvertTable(LayoutElementWrapper pTagTable)
    {
        bool blnResult;

        // Prepare runs before RootCell is read, because the cell tree is inspected straight after.
        pTagTable.Prepare();

        // A root cell with no children is a single undivided region, so its content goes into one
        // cell.
        if (pTagTable.RootCell().ChildCount() == 0)
        {
            blnResult = PushStackByCell(pTagTable);
        }
        else
        {
            blnResult = CreateTables(pTagTable);
        }

        return blnResult;
    }

    private bool CreateTables(LayoutElementWrapper pTagTable)
    {
        bool boolResult = true;

        // The outer table is pushed before any branch so that all three layouts nest inside it,
        // and PopTable at the end closes it whichever branch ran.
        PushTable(GetHorizontalAlignment(pTagTable), GetLeftMargin(pTagTable), GetTopOffset(pTagTable));

        Cell rootCell = pTagTable.RootCell();

        if (IsRegularGrid(pTagTable))
        {
            boolResult = CreateRowAndCell(pTagTable);
        }
        else if (rootCell.IsVisible())
        {
            for (int index = 0; index < rootCell.ChildCount(); index++)
            {
                Cell row = rootCell.GetChild(index);
                PushRow(row.Bounds().Height);
                CreateCell(row.Bounds().Width, row.IsEnabled());
                boolResult &= ConvertTable((LayoutElementWrapper)row.Owner());
                _PopCell();
                PopRow();

                if (!boolResult)
                {
                    break;
                }
            }
        }
        else
        {
            // Otherwise the children are side-by-side columns in one row. The row takes the first
            // column's height.
            PushRow(rootCell.GetChild(0).Bounds().Height);

            for (int index = 0; index < rootCell.ChildCount(); index++)
            {
                Cell column = rootCell.GetChild(index);
                CreateCell(column.Bounds().Width, column.IsEnabled());
                boolResult &= ConvertTable((LayoutElementWrapper)column.Owner());
                _PopCell();

                if (!boolResult)
                {
                    break;
                }
            }

            PopRow();
        }

        PopTable();

        return boolResult;
    }

    private bool CreateRowAndCell(LayoutElementWrapper pTagTable)
    {
        bool boolResult = true;

        // A visible root lays its children out as rows, which matches IsRegularGrid comparing X
        // boundaries. A hidden root lays them out as columns, so the grid has to be emitted
        // transposed.
        if (!pTagTable.RootCell().IsVisible())
        {
            boolResult = PushStackByColumn(pTagTable, boolResult);
        }
        else
        {
            boolResult = PushStack(pTagTable, boolResult);
        }

        return boolResult;
    }

    private bool PushStack(LayoutElementWrapper pBlock, bool blnResult)
    {
        Cell rootCell = pBlock.RootCell();

        for (int i = 0; i < rootCell.ChildCount(); i++)
        {
            Cell row = rootCell.GetChild(i);
            PushRow(row.Bounds().Height);

            // A row without children becomes one cell spanning the row's width.
            if (row.ChildCount() == 0)
            {
                CreateCell(row.Bounds().Width, row.IsEnabled());
                blnResult &= PushStackByCell((LayoutElementWrapper)row.Owner());
                _PopCell();
            }
            else
            {
                for (int j = 0; j < row.ChildCount(); j++)
                {
                    Cell cell = row.GetChild(j);
                    CreateCell(cell.Bounds().Width, cell.IsEnabled());
                    blnResult &= PushStackByCell((LayoutElementWrapper)cell.Owner());
                    _PopCell();

                    // A failure stops the cell loop. The row is still popped before the outer loop
                    // also stops, so the format stack stays balanced.
                    if (!blnResult)
                    {
                        break;
                    }
                }
            }

            PopRow();

            if (!blnResult)
            {
                break;
            }
        }

        return blnResult;
    }

    private bool PushStackByColumn(LayoutElementWrapper pBlock, bool blnResult)
    {
        Cell rootCell = pBlock.RootCell();

        // When the first column is subdivided, output rows are built by taking the cell at the
        // same index from each column. A column with fewer children than the first contributes
        // itself whole to every row past its own end.
        if (rootCell.GetChild(0).ChildCount() != 0)
        {
            // The number of rows comes from the first column only.
            for (int rowIndex = 0; rowIndex < rootCell.GetChild(0).ChildCount(); rowIndex++)
            {
                PushRow(rootCell.GetChild(0).GetChild(rowIndex).Bounds().Height);

                for (int columnIndex = 0; columnIndex < rootCell.ChildCount(); columnIndex++)
                {
                    Cell column = rootCell.GetChild(columnIndex);
                    Cell cell = rowIndex < column.ChildCount() ? column.GetChild(rowIndex) : column;
                    CreateCell(cell.Bounds().Width, cell.IsEnabled());
                    blnResult &= PushStackByCell((LayoutElementWrapper)cell.Owner());
                    _PopCell();

                    if (!blnResult)
                    {
                        break;
                    }
                }

                PopRow();

                if (!blnResult)
                {
                    break;
                }
            }

            return blnResult;
        }

        // Columns that are not subdivided produce a single row of the root's height.
        PushRow(rootCell.Bounds().Height);

        float overlap = 0f;

        for (int index = 0; index < rootCell.ChildCount(); index++)
        {
            if (index == 0)
            {
                LayoutElement parent = pBlock.Parent();

                // The indent is measured against the nearest ancestor that is a wrapper. When
                // there is none, the page's left margin is used instead.
                while (parent != null && !(parent is LayoutElementWrapper))
                {
                    parent = parent.Parent();
                }

                float parentLeft = parent != null
                    ? parent.Bounds().Left
                    : (float)formatInfo.PageFormat().Attributes().GetValue(FormatAttributeEnum.LeftMargin);

                float indent = pBlock.Bounds().Left - parentLeft;

                // An indent of more than 1 is filled by a leading spacer cell with the default
                // style, which shifts the real columns right.
                if (indent > 1f)
                {
                    CreateCell(indent, true);
                    formatInfo.CurrentFormat().AddChild(CreateDefaultStyle());
                    _PopCell();
                }
            }

            Cell column = rootCell.GetChild(index);
            float width = column.Bounds().Width;

            // Widths are traded between neighbours. An unmarked column grows by overlap, and the
            // marked column after it shrinks by the same amount. For example, an unmarked column
            // of 100 followed by a marked one of 30 gives overlap 29, so the widths become 129 and
            // 1.
            if (column.IsMarked())
            {
                // If overlap exceeds the marked width, the width is clamped to 1. For example, a
                // width of 3 against the default overlap of 4 becomes 1. A marked first column
                // sees overlap 0 and keeps its width.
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
                // The default widening is 4. It is replaced by the next column's width minus 1
                // only when the next column is marked and wider than 4. Overlap is not reset
                // afterwards, so consecutive marked columns each shrink by the same amount.
                overlap = 4f;

                if (index + 1 != rootCell.ChildCount())
                {
                    Cell next = rootCell.GetChild(index + 1);

                    if (next.IsMarked() && next.Bounds().Width > overlap)
                    {
                        overlap = next.Bounds().Width - 1f;
                    }
                }

                width += overlap;
            }

            CreateCell(width, column.IsEnabled());
            blnResult &= PushStackByCell((LayoutElementWrapper)column.Owner());
            _PopCell();

            if (!blnResult)
            {
                break;
            }
        }

        PopRow();

        return blnResult;
    }

    private bool PushStackByCell(LayoutElementWrapper tagTablePart)
    {
        bool boolResult = false;
        // Inside a cell that has already been opened, for example by PushStack or CreateTables,
        // content goes straight into that cell. Otherwise a table with one row and one cell is
        // wrapped around it.
        bool openTable = tableCreationStatus != TableCreationStatusType.Cell;

        // Only leaf regions are accepted. A region that still has child cells throws an
        // ArgumentException.
        if (tagTablePart.RootCell().ChildCount() != 0)
        {
            throw new ArgumentException("");
        }

        if (openTable)
        {
            PushTable(GetHorizontalAlignment(tagTablePart), GetLeftMargin(tagTablePart), GetTopOffset(tagTablePart));
            PushRow(tagTablePart.RootCell().Bounds().Height);
            CreateCell(tagTablePart.RootCell().Bounds().Width, tagTablePart.RootCell().IsEnabled());
        }

        // A region with no elements still yields its cell and counts as success.
        if (tagTablePart.ElementCount() == 0)
        {
            boolResult = true;
        }
        else
        {
            // The first child's first child decides the strategy. A LayoutBuilder there means the
            // region holds row content that can be grouped into a block.
            var tagTableRow = tagTablePart.GetChild(0).GetChild(0) as LayoutBuilder;

            if (tagTableRow == null)
            {
                // Each element is converted in turn. Only the last element's result is returned.
                foreach (Cursor tagTableCell in tagTablePart)
                {
                    boolResult = base.Matches(tagTableCell.Element());
                }
            }
            else if (tagTableRow.IsBlank())
            {
                formatInfo.CurrentFormat().AddChild(CreateDefaultStyle());
                boolResult = true;
            }
            else
            {
                // This list holds the cursors already handled. It includes every element collected
                // into a fallback block, so those elements are not converted a second time.
                var bjaPoint = new ElementList();

                foreach (Cursor tagTableCell in tagTableRow)
                {
                    if (bjaPoint.Contains(tagTableCell))
                    {
                        continue;
                    }

                    boolResult = base.Matches(tagTableCell.Element());

                    // When an element cannot be converted alone, the whole row is gathered into
                    // one block whose source is this region, and that block is converted instead.
                    if (!boolResult)
                    {
                        var cellFormat = BlockFactory.CreateBlock(tagTableRow);
                        BlockFactory.CollectElements(tagTableRow, bjaPoint);
                        cellFormat.SetSource(tagTablePart);
                        boolResult = base.Matches(cellFormat);
                    }

                    bjaPoint.Add(tagTableCell);
                }
            }
        }

        // Closing in reverse order of opening, cell then row then table, restores the format that
        // was current before this call.
        if (openTable)
        {
            _PopCell();
            PopRow();
            PopTable();
        }

        return boolResult;
    }

    private float GetTopOffset(LayoutElementWrapper tagTablePartment)
    {
        float FixedHeight = 0f;

        // An offset is computed only for a region whose parent is not a wrapper and whose outer
        // and inner tops coincide. The null check comes before ToPagePoint is called on the
        // parent.
        if (!(tagTablePartment.Parent() is LayoutElementWrapper)
            && tagTablePartment.OuterBounds().Top - tagTablePartment.Bounds().Top == 0f
            && tagTablePartment.Parent() != null)
        {
            var getPoint = tagTablePartment.Parent().ToPagePoint(
                new PointF(tagTablePartment.Bounds().Left, tagTablePartment.Bounds().Top));
            // The offset is the distance on the page from the current flow position down to the
            // region's top.
            FixedHeight = getPoint.Y - formatInfo.CurrentTop();
        }

        return FixedHeight;
    }

    private void PushTable(HorizontalAlignmentEnum FixedValue, float CellLeftMargin, float InaccuracyHorizontal)
    {
        var f = new FormatApplier();
        f.Attributes().SetValue(FormatAttributeEnum.HorizontalAlignment, FixedValue);

        // The left margin is set only when positive. The top margin is set only when the offset
        // exceeds 1, so offsets between 0 and 1 are dropped.
        if (CellLeftMargin > 0)
        {
            f.Attributes().SetValue(FormatAttributeEnum.LeftMargin, CellLeftMargin);
        }

        if (InaccuracyHorizontal > 1)
        {
            f.Attributes().SetValue(FormatAttributeEnum.TopMargin, InaccuracyHorizontal);
        }

        // The new format is attached as a child before it becomes current, and the previous
        // current format is saved so PopTable can restore it.
        formatInfo.CurrentFormat().AddChild(f);
        tempHtmlCurrentElement.Push(formatInfo.CurrentFormat());
        formatInfo.SetCurrentFormat(f);
        tableCreationStatus = TableCreationStatusType.Table;
    }

    private void PopTable()
    {
        formatInfo.SetCurrentFormat((FormatBase)tempHtmlCurrentElement.Pop());
        tableCreationStatus = TableCreationStatusType.None;
    }

    private void PushRow(float listMaxWidth)
    {
        // Heights are normalized against the page height. CreateCell normalizes widths against the
        // page width.
        var createRow = new Row(MathHelper2.Normalize(listMaxWidth, formatInfo.PageFormat().Size().Height));
        formatInfo.CurrentFormat().AddChild(createRow);
        tempHtmlCurrentElement.Push(formatInfo.CurrentFormat());
        formatInfo.SetCurrentFormat(createRow);
        tableCreationStatus = TableCreationStatusType.Row;
    }

    private void PopRow()
    {
        formatInfo.SetCurrentFormat((FormatBase)tempHtmlCurrentElement.Pop());
        tableCreationStatus = TableCreationStatusType.Table;
    }

    /// <summary>
    /// The flag is passed through to the SpacingGroup as its second argument.
    /// </summary>
    private void CreateCell(float FixedValue, bool flag)
    {
        float width = MathHelper2.Normalize(FixedValue, formatInfo.PageFormat().Size().Width);

        SpacingGroup createCell;

        if (flag)
        {
            createCell = new SpacingGroup(width, true);
        }
        else
        {
            createCell = new SpacingGroup(width, false);
        }

        formatInfo.CurrentFormat().AddChild(createCell);
        tempHtmlCurrentElement.Push(formatInfo.CurrentFormat());
        formatInfo.SetCurrentFormat(createCell);
        tableCreationStatus = TableCreationStatusType.Cell;
    }

    private void _PopCell()
    {
        formatInfo.SetCurrentFormat((FormatBase)tempHtmlCurrentElement.Pop());
        tableCreationStatus = TableCreationStatusType.Row;
    }

    /// <summary>
    /// The check fails when rows that have cells differ in cell count, or when their inner
    /// boundaries are not nearly equal. For example, boundaries at 100 and 200 in the first row
    /// must be matched in every later row. A row with no children is skipped, and the first row
    /// sets the reference. Boundaries are right-edge X for a visible root and bottom-edge Y
    /// otherwise. The last cell is excluded because it has no inner boundary.
    /// </summary>
    private bool IsRegularGrid(LayoutElementWrapper pRow)
    {
        var boolResult = true;
        int tempNumberStyle = -1;
        var columnWitdhArray = new ArrayList();

        Cell rootCell = pRow.RootCell();

        for (int index2 = 0; index2 < rootCell.ChildCount(); index2++)
        {
            Cell row = rootCell.GetChild(index2);

            if (tempNumberStyle == -1)
            {
                tempNumberStyle = row.ChildCount();

                for (int index1 = 0; index1 < row.ChildCount() - 1; index1++)
                {
                    if (rootCell.IsVisible())
                    {
                        columnWitdhArray.Add(row.GetChild(index1).RightEdge().Start().X);
                    }
                    else
                    {
                        columnWitdhArray.Add(row.GetChild(index1).BottomEdge().Start().Y);
                    }
                }
            }
            else if (row.ChildCount() != 0 && tempNumberStyle != row.ChildCount())
            {
                boolResult = false;
                break;
            }
            else
            {
                for (int index1 = 0; index1 < row.ChildCount() - 1; index1++)
                {
                    float IndexWidthValue;

                    if (rootCell.IsVisible())
                    {
                        IndexWidthValue = row.GetChild(index1).RightEdge().Start().X;
                    }
                    else
                    {
                        IndexWidthValue = row.GetChild(index1).BottomEdge().Start().Y;
                    }

                    if (!LineSegment.AreNearlyEqual(IndexWidthValue, (float)columnWitdhArray[index1]))
                    {
                        boolResult = false;
                        break;
                    }
                }
            }
        }

        // A grid also fails if any of its cells is subdivided, since the grid path only handles
        // leaf cells.
        if (boolResult)
        {
            for (int index2 = 0; index2 < rootCell.ChildCount(); index2++)
            {
                for (int index1 = 0; index1 < rootCell.GetChild(index2).ChildCount(); index1++)
                {
                    if (rootCell.GetChild(index2).GetChild(index1).ChildCount() != 0)
                    {
                        boolResult = false;
                        break;
                    }
                }
            }
        }

        return boolResult;
    }

    private HorizontalAlignmentEnum GetHorizontalAlignment(LayoutElementWrapper pRow)
    {
        HorizontalAlignmentEnum xResult = HorizontalAlignmentEnum.Center;
        RectangleF temp;
        int index;

        // Without a parent, or with empty parent bounds, the alignment stays Center.
        if (pRow.Parent() != null)
        {
            temp = pRow.Parent().Bounds();

            if (!temp.IsEmpty)
            {
                // Alignment goes to whichever of the left-edge, right-edge and centre distances is
                // smallest. For example, a parent spanning 0 to 600 and a table spanning 10 to 300
                // give 10, 300 and 145, so the result is Left.
                var TempArrary = new ArrayList(3);
                TempArrary.Add((double)Math.Abs(pRow.OuterBounds().Left - pRow.Parent().Bounds().Left));
                TempArrary.Add((double)Math.Abs(pRow.OuterBounds().Right - pRow.Parent().Bounds().Right));
                TempArrary.Add((double)Math.Abs(MathHelper2.Center(pRow.OuterBounds()).X - MathHelper2.Center(pRow.Parent().Bounds()).X));

                MiscHelp.MinIndex(TempArrary, out index);

                switch (index)
                {
                    case 0:
                        xResult = HorizontalAlignmentEnum.Left;
                        break;
                    case 1:
                        xResult = HorizontalAlignmentEnum.Right;
                        break;
                    case 2:
                        xResult = HorizontalAlignmentEnum.Center;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("");
                }
            }
        }

        return xResult;
    }

    private float GetLeftMargin(LayoutElementWrapper tagTablePart)
    {
        var pdfCellBounds = tagTablePart.Bounds();
        var tagTablePartBounds = tagTablePart.OuterBounds();

        // Gives the gap between the outer and inner left edges. PushTable ignores the result when
        // it is 0 or negative.
        return (pdfCellBounds.Left - tagTablePartBounds.Left);
    }
}
