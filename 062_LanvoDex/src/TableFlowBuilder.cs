/*
 * Converts a grid region of the layout tree into nested table, row and cell format containers.
 * CanHandle sends GridRegion elements to BuildTable, which reflows the region and then emits
 * either a single cell or, through BuildGrid, a table whose rows and cells come from the source
 * grid's children. BeginTable, BeginRow and BeginCell each add a container to the context's
 * current applied style, save the previous style on styleStack and make the new container current.
 * The matching End methods restore it, so every Begin needs its End in reverse order. Cell content
 * goes to the base handler, and a false result stops any further rows and cells.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Analysis;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class TableFlowBuilder : ElementHandler
{
    /// <summary>
    /// Tracks the innermost open level (None, Table, Row or Cell). BuildCellContent reads it to
    /// decide whether its content already sits inside a cell or needs its own table, row and cell.
    /// </summary>
    private TableCreationStatusType creationStatus;
    /// <summary>
    /// Holds the applied style that was current before each Begin call, so each End call can
    /// restore the enclosing container; it only works while pushes and pops stay balanced.
    /// </summary>
    private readonly Stack styleStack;

    internal TableFlowBuilder(ElementHandler parent, LayoutContext context)
        : base(parent, context)
    {
        this.styleStack = new Stack();
    }

    /// <summary>
    /// Without a parent handler, this constructor supplies a DocumentWalker built on the same
    /// context as the base handler's parent.
    /// </summary>
    internal TableFlowBuilder(LayoutContext context)
        : base(new DocumentWalker(context), context)
    {
        this.styleStack = new Stack();
    }

    internal override bool CanHandle(LayoutElement element)
    {
        bool flag = false;
        GridRegion region = element as GridRegion;
        // Reset on every call, so a top-level grid always starts outside any cell and
        // BuildCellContent opens its own wrapper table.
        this.creationStatus = TableCreationStatusType.None;
        if (region != null)
        {
            flag = this.BuildTable(region);
        }
        // Baseline updating only runs when the table was built and the element sits under a
        // parent. Non-grid elements and failed builds fall through to the base handler.
        if (flag)
        {
            if (element.Parent() != null)
            {
                ElementHandler.UpdateBaseline(element, this.Context);
            }
            return flag;
        }
        return base.CanHandle(element);
    }

    private bool BuildTable(GridRegion region)
    {
        bool flag;
        // The region is reflowed before its source grid is inspected, because every later step
        // reads child counts and bounds from that grid.
        region.Reflow();
        // A source grid without children is one plain cell. Any children make it a grid that needs
        // rows and cells.
        if (region.Source().ChildCount() == 0)
        {
            flag = this.BuildCellContent(region);
        }
        else
        {
            flag = this.BuildGrid(region);
        }
        return flag;
    }

    private bool BuildGrid(GridRegion region)
    {
        bool flag = true;
        this.BeginTable(this.GetHorizontalAlignment(region), this.GetLeftIndent(region), this.GetTopMargin(region));
        // A regular grid is laid out as a flat table. Otherwise each child becomes a cell holding
        // a recursively built table, so irregular layouts turn into tables nested inside cells.
        if (this.IsRegularGrid(region))
        {
            flag = this.BuildTableBody(region);
        }
        else if (!region.Source().IsLeaf())
        {
            RectangleF rowBounds = region.Source().GetChild(0).Bounds();
            this.BeginRow(rowBounds.Height);
            int i = 0;
            while (i < region.Source().ChildCount())
            {
                RectangleF cellBounds = region.Source().GetChild(i).Bounds();
                this.BeginCell(cellBounds.Width, region.Source().GetChild(i).IsVisible());
                // The recursion runs while creationStatus is Cell, so a childless child puts its
                // content straight into this cell instead of opening another table.
                flag &= this.BuildTable((GridRegion)region.Source().GetChild(i).Owner());
                this.EndCell();
                if (!flag)
                {
                    break;
                }
                i++;
            }
            this.EndRow();
        }
        else
        {
            int j = 0;
            while (j < region.Source().ChildCount())
            {
                RectangleF rowBounds = region.Source().GetChild(j).Bounds();
                this.BeginRow(rowBounds.Height);
                RectangleF cellBounds = region.Source().GetChild(j).Bounds();
                this.BeginCell(cellBounds.Width, region.Source().GetChild(j).IsVisible());
                flag &= this.BuildTable((GridRegion)region.Source().GetChild(j).Owner());
                this.EndCell();
                this.EndRow();
                if (!flag)
                {
                    break;
                }
                j++;
            }
        }
        this.EndTable();
        return flag;
    }

    private bool BuildTableBody(GridRegion region)
    {
        bool flag = true;
        // A leaf source is read as rows of cells. A non-leaf source is read as columns that are
        // sliced into rows.
        if (!region.Source().IsLeaf())
        {
            flag = this.BuildNestedRows(region, flag);
        }
        else
        {
            flag = this.BuildLeafRows(region, flag);
        }
        return flag;
    }

    /// <summary>
    /// Each child of the source is a row, and each of its children is a cell. A row with no
    /// children becomes one cell as wide as the row. The row is closed before the loop stops on
    /// failure, so the container nesting stays balanced.
    /// </summary>
    private bool BuildLeafRows(GridRegion region, bool result)
    {
        int i = 0;
        while (i < region.Source().ChildCount())
        {
            RectangleF rowBounds = region.Source().GetChild(i).Bounds();
            this.BeginRow(rowBounds.Height);
            if (region.Source().GetChild(i).ChildCount() == 0)
            {
                RectangleF cellBounds = region.Source().GetChild(i).Bounds();
                this.BeginCell(cellBounds.Width, region.Source().GetChild(i).IsVisible());
                result &= this.BuildCellContent((GridRegion)region.Source().GetChild(i).Owner());
                this.EndCell();
            }
            else
            {
                int j = 0;
                while (j < region.Source().GetChild(i).ChildCount())
                {
                    RectangleF cellBounds = region.Source().GetChild(i).GetChild(j).Bounds();
                    this.BeginCell(cellBounds.Width, region.Source().GetChild(i).GetChild(j).IsVisible());
                    result &= this.BuildCellContent((GridRegion)region.Source().GetChild(i).GetChild(j).Owner());
                    this.EndCell();
                    if (!result)
                    {
                        break;
                    }
                    j++;
                }
            }
            this.EndRow();
            if (!result)
            {
                break;
            }
            i++;
        }
        return result;
    }

    private bool BuildNestedRows(GridRegion region, bool result)
    {
        // If the first column has no slices, the table is a single row as tall as the whole
        // source, with one cell per column.
        if (region.Source().GetChild(0).ChildCount() == 0)
        {
            RectangleF rowBounds = region.Source().Bounds();
            this.BeginRow(rowBounds.Height);
            float extra = 0f;
            int i = 0;
            while (i < region.Source().ChildCount())
            {
                // Before the first cell, a spacer cell is added when the region starts more than 1
                // unit to the right of the nearest enclosing GridRegion. Without such an ancestor,
                // the left margin from the top style stack is used instead.
                if (i == 0)
                {
                    LayoutElement parent = region.Parent();
                    while (parent != null && !(parent is GridRegion))
                    {
                        parent = parent.Parent();
                    }
                    float parentLeft;
                    if (parent != null)
                    {
                        RectangleF parentBounds = parent.Bounds();
                        parentLeft = parentBounds.Left;
                    }
                    else
                    {
                        parentLeft = (float)this.Context.TopStyleStack().Format().GetValue(FormatAttributeEnum.LeftMargin);
                    }
                    RectangleF regionBounds = region.Bounds();
                    float indent = regionBounds.Left - parentLeft;
                    if (indent > 1f)
                    {
                        this.BeginCell(indent, true);
                        // The spacer cell gets a default style, so it is not left empty.
                        this.Context.AppliedStyle().AddChild(ElementHandler.CreateDefaultStyle());
                        this.EndCell();
                    }
                }
                GridCell cell = region.Source().GetChild(i);
                RectangleF cellBounds = cell.Bounds();
                float width = cellBounds.Width;
                // Widths of unmarked and marked cells are traded. An unmarked cell gains extra,
                // which is 4, or the following marked cell's width minus 1 if that cell is wider
                // than 4. The next marked cell then loses the same amount, but never goes below 1.
                // Example: unmarked 50 followed by marked 10 gives extra 9, so the widths become
                // 59 and 1. Unmarked 50 followed by marked 3 gives 54, then 3 < 4, so the marked
                // cell gets width 1. A marked first cell keeps its width because extra starts at
                // 0.
                if (cell.IsMarked())
                {
                    if (extra > width)
                    {
                        width = 1f;
                    }
                    else
                    {
                        width -= extra;
                    }
                }
                else
                {
                    extra = 4f;
                    if (i + 1 != region.Source().ChildCount())
                    {
                        GridCell next = region.Source().GetChild(i + 1);
                        if (next.IsMarked() && next.Bounds().Width > extra)
                        {
                            RectangleF nextBounds = next.Bounds();
                            extra = nextBounds.Width - 1f;
                        }
                    }
                    width += extra;
                }
                this.BeginCell(width, cell.IsVisible());
                result &= this.BuildCellContent((GridRegion)cell.Owner());
                this.EndCell();
                if (!result)
                {
                    break;
                }
                i++;
            }
            this.EndRow();
        }
        else
        {
            int row = 0;
            while (row < region.Source().GetChild(0).ChildCount())
            {
                RectangleF rowBounds = region.Source().GetChild(0).GetChild(row).Bounds();
                this.BeginRow(rowBounds.Height);
                int column = 0;
                while (column < region.Source().ChildCount())
                {
                    if (row >= region.Source().GetChild(column).ChildCount())
                    {
                        RectangleF cellBounds = region.Source().GetChild(column).Bounds();
                        this.BeginCell(cellBounds.Width, region.Source().GetChild(column).IsVisible());
                        result &= this.BuildCellContent((GridRegion)region.Source().GetChild(column).Owner());
                    }
                    else
                    {
                        RectangleF cellBounds = region.Source().GetChild(column).GetChild(row).Bounds();
                        this.BeginCell(cellBounds.Width, region.Source().GetChild(column).GetChild(row).IsVisible());
                        result &= this.BuildCellContent((GridRegion)region.Source().GetChild(column).GetChild(row).Owner());
                    }
                    this.EndCell();
                    if (!result)
                    {
                        break;
                    }
                    column++;
                }
                this.EndRow();
                if (!result)
                {
                    break;
                }
                row++;
            }
        }
        return result;
    }

    private bool BuildCellContent(GridRegion region)
    {
        bool flag = false;
        // Inside an open cell, content is added directly. Otherwise the content is wrapped in a
        // one-row, one-cell table sized from the region's source bounds.
        bool openTable = this.creationStatus != TableCreationStatusType.Cell;
        // Only childless (leaf) regions may be passed here. BuildTable and the row builders only
        // call this method for such regions.
        if (region.Source().ChildCount() != 0)
        {
            throw new ArgumentException(PdfNamedAction.DecryptString("", 17));
        }
        if (openTable)
        {
            this.BeginTable(this.GetHorizontalAlignment(region), this.GetLeftIndent(region), this.GetTopMargin(region));
            RectangleF rowBounds = region.Source().Bounds();
            this.BeginRow(rowBounds.Height);
            RectangleF cellBounds = region.Source().Bounds();
            this.BeginCell(cellBounds.Width, region.Source().IsVisible());
        }
        // An empty region counts as success, so a blank cell does not stop the table from being
        // built.
        if (region.ElementCount() == 0)
        {
            flag = true;
        }
        else
        {
            // A RowGroup at the first item's first item switches processing to row-by-row
            // handling. Any other content is passed item by item to the base handler.
            RowGroup rows = ((ElementGroup2)region).GetItemAt(0).GetItemAt(0) as RowGroup;
            if (rows == null)
            {
                IEnumerator enumerator = region.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        LayoutItem item = (LayoutItem)enumerator.Current;
                        // The flag is overwritten on each pass, so only the last item's result is
                        // returned.
                        flag = base.CanHandle(item.Element());
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            else if (rows.IsEmpty())
            {
                // An empty row group still gets a default style child, so the cell has content.
                this.Context.AppliedStyle().AddChild(ElementHandler.CreateDefaultStyle());
                flag = true;
            }
            else
            {
                PageElementList handled = new PageElementList();
                IEnumerator enumerator = rows.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        LayoutItem item = (LayoutItem)enumerator.Current;
                        // Items that are already recorded in handled are skipped, so nothing is
                        // emitted twice.
                        if (handled.ContainsElement(item))
                        {
                            continue;
                        }
                        flag = base.CanHandle(item.Element());
                        if (!flag)
                        {
                            // When an item fails, a clone of the whole row group is handed to the
                            // base handler as one unit, parented to the region. WalkElements fills
                            // handled from the originals, so that later items of the group can be
                            // skipped.
                            ElementList2 clone = ElementTreeHelper.CloneTree(rows);
                            ElementTreeHelper.WalkElements(rows, handled);
                            clone.Parent((LayoutElement)region);
                            flag = base.CanHandle((LayoutElement)clone);
                        }
                        handled.AddElement(item);
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }
        // The wrapper is closed in reverse order (cell, row, table) only when this call opened it.
        if (openTable)
        {
            this.EndCell();
            this.EndRow();
            this.EndTable();
        }
        return flag;
    }

    private float GetTopMargin(GridRegion region)
    {
        float result;
        // A top margin is only computed for a region that is not nested in another GridRegion, has
        // a parent, and whose formatted content starts exactly at its top edge. In that case the
        // margin is the region's top corner mapped through the parent's ComputeOffset, minus the
        // context height.
        if (!(region.Parent() is GridRegion) && region.HasFormattedElements().Top - region.Bounds().Top == 0f && region.Parent() != null)
        {
            PointF pointF = region.Parent().ComputeOffset(new PointF(region.Bounds().Left, region.Bounds().Top));
            result = pointF.Y - this.Context.Height();
        }
        else
        {
            result = 0f;
        }
        return result;
    }

    private void BeginTable(HorizontalAlignmentEnum alignment, float leftMargin, float topMargin)
    {
        FormatApplier formatApplier = new FormatApplier();
        formatApplier.Format().SetValue(FormatAttributeEnum.HorizontalAlignment, alignment);
        // A left margin is only set when it is positive, and a top margin only when it is greater
        // than 1. Smaller values leave these attributes unset.
        if (leftMargin > 0f)
        {
            formatApplier.Format().SetValue(FormatAttributeEnum.LeftMargin, leftMargin);
        }
        if (topMargin > 1f)
        {
            formatApplier.Format().SetValue(FormatAttributeEnum.TopMargin, topMargin);
        }
        this.Context.AppliedStyle().AddChild(formatApplier);
        // The new container is added to the current style before that style is saved and replaced.
        // EndTable restores the saved style, and the container stays attached as its child.
        this.styleStack.Push(this.Context.AppliedStyle());
        this.Context.AppliedStyle(formatApplier);
        this.creationStatus = TableCreationStatusType.Table;
    }

    private void EndTable()
    {
        this.Context.AppliedStyle((ElementList3)this.styleStack.Pop());
        this.creationStatus = TableCreationStatusType.None;
    }

    private void BeginRow(float height)
    {
        SizeF sizeF = this.Context.TopStyleStack().AvailableSize();
        // The requested row height is passed to GeometryHelper.Max together with the height
        // available from the top style stack.
        FlowGroup flowGroup = new FlowGroup(GeometryHelper.Max(height, sizeF.Height));
        this.Context.AppliedStyle().AddChild(flowGroup);
        this.styleStack.Push(this.Context.AppliedStyle());
        this.Context.AppliedStyle(flowGroup);
        this.creationStatus = TableCreationStatusType.Row;
    }

    private void EndRow()
    {
        this.Context.AppliedStyle((ElementList3)this.styleStack.Pop());
        this.creationStatus = TableCreationStatusType.Table;
    }

    private void BeginCell(float width, bool visible)
    {
        SizeF sizeF = this.Context.TopStyleStack().AvailableSize();
        // The cell width is combined the same way with the available width. The visible flag goes
        // to the StyledContainer.
        float num = GeometryHelper.Max(width, sizeF.Width);
        StyledContainer cell = visible ? new StyledContainer(num, true) : new StyledContainer(num, false);
        this.Context.AppliedStyle().AddChild(cell);
        this.styleStack.Push(this.Context.AppliedStyle());
        this.Context.AppliedStyle(cell);
        this.creationStatus = TableCreationStatusType.Cell;
    }

    private void EndCell()
    {
        this.Context.AppliedStyle((ElementList3)this.styleStack.Pop());
        this.creationStatus = TableCreationStatusType.Row;
    }

    /// <summary>
    /// A grid is regular when every child with grandchildren has as many of them as the first
    /// child, and their inner boundaries line up. For a leaf source these are right-edge X
    /// positions, otherwise bottom-edge Y positions. Children without grandchildren pass this
    /// check.
    /// </summary>
    private bool IsRegularGrid(GridRegion region)
    {
        bool flag = true;
        int columnCount = -1;
        ArrayList positions = new ArrayList();
        int i = 0;
        while (i < region.Source().ChildCount())
        {
            // columnCount is -1 only on the first child, because ChildCount is never negative.
            // That child sets the reference count and records one boundary for each grandchild
            // except the last.
            if (columnCount == -1)
            {
                columnCount = region.Source().GetChild(i).ChildCount();
                int j = 0;
                while (j < region.Source().GetChild(i).ChildCount() - 1)
                {
                    if (region.Source().IsLeaf())
                    {
                        PointF point = region.Source().GetChild(i).GetChild(j).Right().StartPoint();
                        positions.Add(point.X);
                    }
                    else
                    {
                        PointF point = region.Source().GetChild(i).GetChild(j).Bottom().StartPoint();
                        positions.Add(point.Y);
                    }
                    j++;
                }
            }
            else
            {
                if (region.Source().GetChild(i).ChildCount() != 0 && columnCount != region.Source().GetChild(i).ChildCount())
                {
                    flag = false;
                    break;
                }
                int k = 0;
                while (k < region.Source().GetChild(i).ChildCount() - 1)
                {
                    float position;
                    if (region.Source().IsLeaf())
                    {
                        PointF point = region.Source().GetChild(i).GetChild(k).Right().StartPoint();
                        position = point.X;
                    }
                    else
                    {
                        PointF point = region.Source().GetChild(i).GetChild(k).Bottom().StartPoint();
                        position = point.Y;
                    }
                    // Boundaries are compared with a tolerance through LineSegment.AreNearlyEqual,
                    // not by exact equality. Because the counts already match, index k is always
                    // within positions.
                    if (!LineSegment.AreNearlyEqual(position, (float)positions[k]))
                    {
                        flag = false;
                        break;
                    }
                    k++;
                }
            }
            i++;
        }
        // Second pass: any grandchild that has children of its own makes the grid irregular,
        // because a flat table cannot hold it.
        if (flag)
        {
            int m = 0;
            while (m < region.Source().ChildCount())
            {
                int n = 0;
                while (n < region.Source().GetChild(m).ChildCount())
                {
                    if (region.Source().GetChild(m).GetChild(n).ChildCount() != 0)
                    {
                        flag = false;
                        break;
                    }
                    n++;
                }
                m++;
            }
        }
        return flag;
    }

    private HorizontalAlignmentEnum GetHorizontalAlignment(GridRegion region)
    {
        HorizontalAlignmentEnum result;
        // Without a parent, or when the parent's bounds are empty, the table is centred.
        if (region.Parent() == null || region.Parent().Bounds().IsEmpty)
        {
            result = HorizontalAlignmentEnum.Center;
        }
        else
        {
            // Three distances are measured between the formatted content and the parent bounds:
            // left edges, right edges and centres. The index of the smallest one picks Left, Right
            // or Center. Example: parent 0 to 600 and content 20 to 220 give 20, 380 and |120-300|
            // = 180, so the table is aligned Left.
            ArrayList arrayList = new ArrayList(3);
            ArrayList arrayList2 = arrayList;
            RectangleF rectangleF2 = region.HasFormattedElements();
            float left = rectangleF2.Left;
            RectangleF rectangleF3 = region.Parent().Bounds();
            arrayList2.Add((double)Math.Abs(left - rectangleF3.Left));
            ArrayList arrayList3 = arrayList;
            RectangleF rectangleF4 = region.HasFormattedElements();
            float right = rectangleF4.Right;
            RectangleF rectangleF5 = region.Parent().Bounds();
            arrayList3.Add((double)Math.Abs(right - rectangleF5.Right));
            ArrayList arrayList4 = arrayList;
            PointF pointF = GeometryHelper.GetCenter(region.HasFormattedElements());
            float x = pointF.X;
            PointF pointF2 = GeometryHelper.GetCenter(region.Parent().Bounds());
            arrayList4.Add((double)Math.Abs(x - pointF2.X));
            int num;
            StatisticsHelper.MinWithIndex(arrayList, out num);
            switch (num)
            {
                case 0:
                {
                    result = HorizontalAlignmentEnum.Left;
                    break;
                }
                case 1:
                {
                    result = HorizontalAlignmentEnum.Right;
                    break;
                }
                case 2:
                {
                    result = HorizontalAlignmentEnum.Center;
                    break;
                }
                default:
                {
                    throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("ᐕᐟᐓᐔᐑᐐᐘᐛᐞᐙ", 10));
                }
            }
        }
        return result;
    }

    /// <summary>
    /// The indent is the region's left edge minus its formatted content's left edge. Example:
    /// region left 72 and content left 60 give 12. BeginTable only applies positive results.
    /// </summary>
    private float GetLeftIndent(GridRegion region)
    {
        RectangleF rectangleF = region.Bounds();
        RectangleF rectangleF2 = region.HasFormattedElements();
        return rectangleF.Left - rectangleF2.Left;
    }
}
