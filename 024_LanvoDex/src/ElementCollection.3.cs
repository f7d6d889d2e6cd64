/*
 * Holds layout elements in a row-and-column ElementStore, and is itself a LayoutElement, so
 * collections can nest inside one another. Enumeration runs on the store's single cursor:
 * GetEnumerator resets that cursor and returns this same object, so the selection and
 * recalculation code saves and restores the cursor position around its own loops. Selection
 * methods pick cells either by how much they overlap a rectangle or by how near they are to a base
 * cell in the rows above, the rows below, the same row, or to the left or right. Position, Height,
 * Anchor, Width and FontStyle are cached and only rebuilt by Recalculate when MarkDirty has set
 * the invalidated flag. CommitLayout commits the store, working down through nested collections
 * first and removing any that end up with no elements.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ElementCollection : LayoutElement, IElementCursor, IEnumerator, IEnumerable
{
    internal static int InvalidIndex = -1;

    internal static float UnboundedSize = float.PositiveInfinity;

    /// <summary>
    /// Set by the constructors and by MarkDirty. Every cached getter checks it and calls
    /// Recalculate first; Recalculate clears it before doing any work.
    /// </summary>
    private bool IsInvalidated_;

    /// <summary>
    /// Cached result of ComputeFontStyle. MarkDirty also resets it to Undefined at once.
    /// </summary>
    private FontStyle FontStyle_;

    /// <summary>
    /// Cached mean of the children's Position values, returned by Position.
    /// </summary>
    private PointF MaterialCenter_;

    /// <summary>
    /// Cached mean of the children's Height values, returned by Height.
    /// </summary>
    private float AverageHeight_;

    /// <summary>
    /// Cached anchor of the first element in the first non-empty row. The Anchor setter can also
    /// write it directly.
    /// </summary>
    private PointF MaterialPosition_;

    /// <summary>
    /// Cached result of ComputeFillRatio, returned by the Width property.
    /// </summary>
    private float FillRatio_;

    /// <summary>
    /// Kept between calls to SortElements so that the same selection object is cleared and filled
    /// again instead of being replaced.
    /// </summary>
    private ElementSelection Current_;

    private ElementStore Elements_;

    /// <summary>
    /// Starts invalidated, so the first read of any cached property runs Recalculate.
    /// </summary>
    internal ElementCollection()
    {
        this.IsInvalidated_ = true;
        this.Elements_ = new ElementStore();
    }

    /// <summary>
    /// Each element goes through AddElement, so each one gets this collection as its Parent and
    /// marks the collection dirty.
    /// </summary>
    internal ElementCollection(ArrayList theElements)
    {
        this.IsInvalidated_ = true;
        this.Elements_ = new ElementStore();
        foreach (LayoutElement element in theElements)
        {
            AddElement(element);
        }
    }

    /// <summary>
    /// Sets the element's Parent to this collection and invalidates the cached values. In this
    /// class it always returns true.
    /// </summary>
    internal virtual bool AddElement(LayoutElement element)
    {
        Elements_.Add(element);
        element.Parent = this;
        MarkDirty();
        return true;
    }

    /// <summary>
    /// Enumerating the source collection resets that collection's cursor. The elements are added
    /// here but are not removed from the source.
    /// </summary>
    internal void AppendCollection(ElementCollection container)
    {
        foreach (ElementCell e in container)
            AddElement(e.GetElement());
    }

    /// <summary>
    /// Builds a new flat list in row order and then column order. It holds the same element
    /// references as the store.
    /// </summary>
    internal ArrayList CopyElements()
    {
        var result = new ArrayList();

        for (int l = 0; l < this.Elements_.RowCount(); l++)
        {
            for (int e = 0; e < this.Elements_.GetRow(l).Count; e++)
            {
                result.Add(this.Elements_.GetRow(l)[e]);
            }
        }

        return result;
    }

    /// <summary>
    /// The font style is reset right away, while the other cached values wait for the next getter
    /// to call Recalculate.
    /// </summary>
    internal override void MarkDirty()
    {
        FontStyle_ = FontStyle.Undefined;

        this.IsInvalidated_ = true;

        base.MarkDirty();
    }

    /// <summary>
    /// Reading Anchor may trigger Recalculate. The marker is a 2-unit segment running right from
    /// the anchor, drawn before the children, which are then rendered in cursor order.
    /// </summary>
    internal override void Render(RenderContext context)
    {
        PointF end = new PointF(this.Anchor.X + 2f, this.Anchor.Y);
        ElementKey marker = ElementKey.FromPoints(this.Anchor, end);
        marker.SetFill(new FillStyle(ArgbColor.Red));
        context.Draw(marker);

        foreach (ElementCell cell in this)
        {
            cell.GetElement().Render(context);
        }
    }

    /// <summary>
    /// When a selection already exists, it is cleared and its sort settings are reapplied;
    /// otherwise a new one is made with those settings. Either way, every element is then added as
    /// a cell and the whole selection is sorted.
    /// </summary>
    internal ElementSelection SortElements(PageElementSortDimensionEnum containerType, bool useCenter)
    {
        if (this.Current_ != null)
        {
            this.Current_.Clear();
            this.Current_.Sort(containerType, useCenter);
        }
        else
        {
            this.Current_ = new ElementSelection(containerType, useCenter);
        }

        // ElementCount is the number of rows, so this loop visits each row and the inner loop
        // visits that row's columns.
        for (int theRowIndex = 0; theRowIndex < ElementCount; theRowIndex++)
        {
            for (int theColumnIndex = 0; theColumnIndex < this.Elements_.GetRow(theRowIndex).Count; theColumnIndex++)
            {
                this.Current_.Add(new ElementCell(theRowIndex, theColumnIndex, this.Elements_));
            }
        }

        this.Current_.Sort(containerType, useCenter);

        return this.Current_;
    }

    /// <summary>
    /// The whole list goes to the store in one call. Parents are then set, and the collection is
    /// marked dirty once instead of once per element.
    /// </summary>
    internal virtual void AddRange(ArrayList elementList)
    {
        this.Elements_.AddRange(elementList);
        foreach (LayoutElement element in elementList)
        {
            element.Parent = this;
        }
        MarkDirty();
    }

    /// <summary>
    /// Only direct children are checked; nested collections are not searched. The foreach restarts
    /// this collection's cursor.
    /// </summary>
    internal bool HasBlockElements()
    {
        foreach (ElementCell c in this)
        {
            if (c.GetElement() is ElementBox)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Unlike AddElement, this does not set the element's Parent.
    /// </summary>
    internal void AppendElement(LayoutElement element)
    {
        Elements_.Append(element);
        MarkDirty();
    }

    #region IEnumerator

    void IElementCursor.MoveFront()
    {
        Elements_.MoveFront();
    }

    public override void Reset()
    {
        Elements_.MoveFront();
    }

    void IEnumerator.Reset()
    {
        Reset();
    }

    bool IElementCursor.MoveNextRow()
    {
        return Elements_.MoveNextRow();
    }

    bool IElementCursor.MoveNextColumn()
    {
        return Elements_.MoveNextColumn();
    }

    /// <summary>
    /// Tries the next column in the current row first. If that fails, it keeps moving to later rows
    /// until one of them yields a column, which skips empty rows. It returns false once MoveNextRow
    /// reports that no rows are left.
    /// </summary>
    public override bool AdvanceElement()
    {
        bool moved = Elements_.MoveNextColumn();
        while (!moved && Elements_.MoveNextRow())
        {
            moved = Elements_.MoveNextColumn();
        }
        return moved;
    }

    /// <summary>
    /// Returns this collection, with its shared cursor moved to the front, not an independent
    /// cursor.
    /// </summary>
    internal IElementCursor GetCursor()
    {
        IElementCursor cursor = this;
        cursor.MoveFront();
        return cursor;
    }

    #endregion

    #region IEnumerable

    /// <summary>
    /// The enumerator is the collection itself, so two nested loops over the same collection would
    /// share one position.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        IEnumerator iter = this as IEnumerator;
        iter.Reset();
        return iter;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    #endregion

    internal bool HasElements()
    {
        return Elements_.HasElements();
    }

    /// <summary>
    /// Keeps only elements that both intersect the rectangle and pass Geometry.IsMostlyInside
    /// against it.
    /// </summary>
    internal ElementSelection SelectWithin(RectangleF rect)
    {
        return SelectInRect(rect, true);
    }

    /// <summary>
    /// Non-strict selection with 2 as the minimum width and height of the intersection. Matching
    /// elements move into a new ElementCollection3, their cells are removed, and CommitLayout then
    /// commits this collection's store. An empty rectangle yields an empty result because the null
    /// is replaced.
    /// </summary>
    internal ElementCollection3 CollectOverlapping(RectangleF outerRect)
    {
        var pair = SelectByArea(outerRect, 2f, false) ?? new ElementSelection();

        ElementCollection3 result = new ElementCollection3();

        foreach (ElementCell ele in pair)
        {
            result.AddElement(ele.GetElement());
            ele.Remove();
        }

        CommitLayout();
        return result;
    }

    /// <summary>
    /// Returns null, not an empty selection, for an empty rectangle. The cursor position is saved
    /// first and restored at the end, because the foreach below resets it.
    /// </summary>
    internal ElementSelection SelectInRect(RectangleF theRectangle, bool theEnsureContainElements)
    {
        if (theRectangle.IsEmpty)
        {
            return null;
        }

        ElementSelection result = new ElementSelection();

        this.Elements_.SavePosition();

        foreach (ElementCell ctrl in this)
        {
            // RectangleF.Intersect returns an empty rectangle when the two rectangles do not
            // overlap. RectangleF.IsEmpty is also true for a zero width or height, so rectangles
            // that only share an edge are skipped.
            RectangleF interSetRect = RectangleF.Intersect(ctrl.GetElement().Bounds, theRectangle);

            if (interSetRect.IsEmpty)
            {
                continue;
            }

            if (theEnsureContainElements)
            {
                if (!Geometry.IsMostlyInside(ctrl.GetElement().Bounds, theRectangle))
                {
                    continue;
                }
            }

            result.Add(ctrl);
        }

        this.Elements_.RestorePosition();
        return result;
    }

    /// <summary>
    /// Uses the strict test in Compute, where overlayRatio acts as an area ratio.
    /// </summary>
    internal ElementSelection SelectWithMargin(RectangleF rect, float overlayRatio)
    {
        return SelectByArea(rect, overlayRatio, true);
    }

    /// <summary>
    /// Replaces every nested collection with its own recursive matches, tested against the same
    /// rectangle and ratio. The result holds only non-collection cells, and those from nested
    /// collections point into the nested stores.
    /// </summary>
    internal ElementSelection SelectRecursive(RectangleF rect, float overlayRatio)
    {
        ElementSelection result = new ElementSelection();

        ElementSelection pair = SelectWithMargin(rect, overlayRatio) ?? new ElementSelection();

        foreach (ElementCell ele in pair)
        {
            if (ele.GetElement() is ElementCollection)
            {
                result.AddRange((ele.GetElement() as ElementCollection).SelectRecursive(rect, overlayRatio));
            }
            else
                result.Add(ele);
        }
        return result;
    }

    /// <summary>
    /// Returns null for an empty rectangle. Non-empty intersections go to Compute when isStrict is
    /// true, and otherwise to GetRatio, where overlayRatio is a length.
    /// </summary>
    internal ElementSelection SelectByArea(RectangleF theRectangle, float overlayRatio, bool isStrict)
    {
        if (theRectangle.IsEmpty)
        {
            return null;
        }

        ElementSelection result = new ElementSelection();

        this.Elements_.SavePosition();

        foreach (ElementCell ctrl in this)
        {
            RectangleF interSetRect = RectangleF.Intersect(ctrl.GetElement().Bounds, theRectangle);

            if (interSetRect.IsEmpty)
            {
                continue;
            }

            if (isStrict)
            {
                if (Compute(ctrl, overlayRatio, interSetRect, theRectangle))
                {
                    result.Add(ctrl);
                }
            }
            else
            {
                if (GetRatio(overlayRatio, interSetRect))
                {
                    result.Add(ctrl);
                }
            }
        }

        this.Elements_.RestorePosition();
        return result;
    }

    /// <summary>
    /// Here outerRect is the intersection and boundsBox is the query rectangle. The first test
    /// accepts when the intersection covers more than overlayRatio of the query area: a 6x10
    /// intersection of a 10x10 query gives 0.6, which passes with 0.5. Failing that, it accepts
    /// when Geometry.CoverageRatio is exactly 1 in either direction and the matching OverlapRatio
    /// exceeds overlayRatio.
    /// </summary>
    private static bool Compute(ElementCell element, float overlayRatio, RectangleF outerRect, RectangleF boundsBox)
    {
        if (Geometry.Area(outerRect) / Geometry.Area(boundsBox) > overlayRatio)
        {
            return true;
        }

        if (Geometry.CoverageRatio(element.GetElement().Bounds, boundsBox) == 1f
            && Geometry.OverlapRatio(element.GetElement().Bounds, boundsBox) > overlayRatio)
        {
            return true;
        }

        if (Geometry.CoverageRatio(boundsBox, element.GetElement().Bounds) != 1f)
        {
            return false;
        }

        return Geometry.OverlapRatio(boundsBox, element.GetElement().Bounds) > overlayRatio;
    }

    /// <summary>
    /// Compares overlayRatio as an absolute length against both sides of the intersection, and both
    /// must be strictly larger. With 2, a 3x1.5 intersection fails.
    /// </summary>
    private static bool GetRatio(float overlayRatio, RectangleF rect)
    {
        if (rect.Width > overlayRatio)
        {
            return rect.Height > overlayRatio;
        }
        else
            return false;
    }

    /// <summary>
    /// Looks upward and stops at the first row with near elements. Rows that do not overlap the
    /// base row are skipped, not treated as a stop.
    /// </summary>
    internal ElementSelection LayoutNormal(ElementCell baseElement, float horizontalMargin, float verticalMargin)
    {
        bool isDownward = false;

        bool firstMatchOnly = true;

        return SelectRows(baseElement.RowIndex(), baseElement.ColumnIndex(), horizontalMargin, verticalMargin,
                          isDownward, firstMatchOnly);
    }

    /// <summary>
    /// Looks upward and stops at the first row with near elements, but ends the search at the first
    /// row that does not overlap the base row.
    /// </summary>
    internal ElementSelection LayoutWrapped(ElementCell baseElement, float horizontalMargin, float verticalMargin)
    {
        bool isDownward = false;

        bool firstMatchOnly = true;

        return SelectRows(baseElement.RowIndex(), baseElement.ColumnIndex(), horizontalMargin, verticalMargin,
                          isDownward, firstMatchOnly, true);
    }

    /// <summary>
    /// Looks downward and stops at the first matching row. Going down always ends at the first
    /// non-overlapping row.
    /// </summary>
    internal ElementSelection LayoutJustified(ElementCell baseElement, float horizontalMargin, float verticalMargin)
    {
        bool isDownward = true;

        bool firstMatchOnly = true;

        return SelectRows(baseElement.RowIndex(), baseElement.ColumnIndex(), horizontalMargin, verticalMargin,
                          isDownward, firstMatchOnly, true);
    }

    /// <summary>
    /// Same settings as LayoutJustified but without stopAtGap. Going down still breaks at the first
    /// non-overlapping row, so the result is the same.
    /// </summary>
    internal ElementSelection LayoutCentered(ElementCell baseElement, float horizontalMargin, float verticalMargin)
    {
        bool isDownward = true;

        bool firstMatchOnly = true;

        return SelectRows(baseElement.RowIndex(), baseElement.ColumnIndex(), horizontalMargin, verticalMargin,
                          isDownward, firstMatchOnly);
    }

    /// <summary>
    /// Collects near cells from every overlapping row below, up to the first gap. It then adds near
    /// cells from the base cell's own row, leaving out the base cell itself.
    /// </summary>
    internal ElementSelection LayoutColumns(ElementCell baseElement, float horizontalMargin, float verticalMargin)
    {
        bool isDownward = true;

        bool firstMatchOnly = false;

        ElementSelection result = SelectRows(baseElement.RowIndex(), baseElement.ColumnIndex(), horizontalMargin,
                                             verticalMargin, isDownward, firstMatchOnly);

        ArrayList columnIndexLst = FindNearIndexes(baseElement.GetElement(), GetElement(baseElement.RowIndex()),
                                                   verticalMargin, horizontalMargin);

        foreach (int columnIndex in columnIndexLst)
        {
            if (columnIndex == baseElement.ColumnIndex())
            {
                continue;
            }

            result.Include(new ElementCell(baseElement.RowIndex(), columnIndex, this.Elements_));
        }

        return result;
    }

    /// <summary>
    /// Collects near cells from every overlapping row above, skipping rows that do not overlap. It
    /// then adds near cells from the base row, leaving out the base cell itself.
    /// </summary>
    internal ElementSelection LayoutPlain(ElementCell baseElement, float horizontalMargin, float verticalMargin)
    {
        bool isDownward = false;

        bool firstMatchOnly = false;

        ElementSelection result = SelectRows(baseElement.RowIndex(), baseElement.ColumnIndex(), horizontalMargin,
                                             verticalMargin, isDownward, firstMatchOnly);

        ArrayList columnIndexLst = FindNearIndexes(baseElement.GetElement(), GetElement(baseElement.RowIndex()),
                                                   verticalMargin, horizontalMargin);

        foreach (int columnIndex in columnIndexLst)
        {
            if (columnIndex == baseElement.ColumnIndex())
            {
                continue;
            }

            result.Include(new ElementCell(baseElement.RowIndex(), columnIndex, this.Elements_));
        }

        return result;
    }

    /// <summary>
    /// Scans all rows for cells aligned with the base element. In each row it stops at the first
    /// element whose right edge passes the base element's right edge.
    /// </summary>
    internal ElementSelection LayoutLeft(ElementCell baseElement, float horizontalMargin, float verticalMargin)
    {
        bool toLeft = true;

        bool firstOnly = false;

        ElementSelection result = SelectAdjacent(baseElement.RowIndex(), baseElement.ColumnIndex(), horizontalMargin,
                                                 verticalMargin, toLeft, firstOnly);
        return result;
    }

    /// <summary>
    /// Scans all rows for cells aligned with the base element whose left edge is not left of the
    /// base element's left edge.
    /// </summary>
    internal ElementSelection LayoutRight(ElementCell baseElement, float horizontalMargin, float verticalMargin)
    {
        bool toLeft = false;

        bool firstOnly = false;

        ElementSelection result = SelectAdjacent(baseElement.RowIndex(), baseElement.ColumnIndex(), horizontalMargin,
                                                 verticalMargin, toLeft, firstOnly);
        return result;
    }

    /// <summary>
    /// Nested collections are committed first, so their counts reflect their own removals before an
    /// empty one is removed here. Only the base MarkDirty is called, so this collection's own flag
    /// and cached font style are not reset. The result is whatever the store's Commit returns.
    /// </summary>
    internal virtual bool CommitLayout()
    {
        foreach (ElementCell cell in this)
        {
            if (cell.GetElement() is ElementCollection)
            {
                ElementCollection inner = (ElementCollection)cell.GetElement();
                inner.CommitLayout();

                if (inner.TotalCount == 0)
                {
                    cell.Remove();
                }
            }
        }

        base.MarkDirty();
        return this.Elements_.Commit();
    }

    /// <summary>
    /// The cell addresses this collection's store by row and column.
    /// </summary>
    internal ElementCell CreateCell(int rowIndex, int columnIndex)
    {
        return new ElementCell(rowIndex, columnIndex, this.Elements_);
    }

    internal void Flush()
    {
        this.Elements_.Flush();
    }

    /// <summary>
    /// Returns true when every row is empty, including when there are no rows. It returns false as
    /// soon as any row holds an element.
    /// </summary>
    internal bool AllElementsSized()
    {
        bool allEmpty = true;

        for (int theRowIndex = 0; theRowIndex < this.Elements_.RowCount(); theRowIndex++)
        {
            if (GetElement(theRowIndex).ElementCount() == 0)
            {
                continue;
            }

            allEmpty = false;
            break;
        }

        return allEmpty;
    }

    /// <summary>
    /// Removes the element from the store only; it does not mark the collection dirty or clear the
    /// element's Parent.
    /// </summary>
    internal void RemoveElement(LayoutElement element)
    {
        this.Elements_.Remove(element);
    }

    /// <summary>
    /// Refreshes the store, then removes this collection from its parent's store. The cast requires
    /// a non-null Parent to be an ElementCollection.
    /// </summary>
    private void NotifyParent()
    {
        this.Elements_.Refresh();

        if (Parent != null)
        {
            ((ElementCollection)Parent).RemoveElement(this);
        }
    }

    /// <summary>
    /// Takes the first cell's style and returns Mixed at the first cell that differs. For Bold,
    /// Bold, Italic the result is Mixed; for no cells it is Undefined.
    /// </summary>
    internal static FontStyle ComputeFontStyle(IEnumerable cells)
    {
        FontStyle style = FontStyle.Undefined;
        bool isFirst = true;

        foreach (ElementCell cell in cells)
        {
            if (isFirst)
            {
                style = cell.GetElement().FontStyle;
                isFirst = false;
            }

            if (style != cell.GetElement().FontStyle)
            {
                style = FontStyle.Mixed;
                break;
            }
        }

        return style;
    }

    /// <summary>
    /// A plain mean of the positions. With no cells, float division gives NaN. Recalculate only
    /// calls it when at least one element exists.
    /// </summary>
    internal static PointF ComputeCentroid(IEnumerable cells)
    {
        float sumX = 0f;
        float sumY = 0f;
        float count = 0f;

        foreach (ElementCell cell in cells)
        {
            LayoutElement element = cell.GetElement();
            sumX += element.Position.X;
            sumY += element.Position.Y;
            count++;
        }

        return new PointF(sumX / count, sumY / count);
    }

    /// <summary>
    /// The mean of the element heights; empty input gives NaN from the float division 0/0.
    /// </summary>
    internal static float ComputeAverageHeight(IEnumerable cells)
    {
        float sum = 0f;
        int count = 0;

        foreach (ElementCell cell in cells)
        {
            LayoutElement element = cell.GetElement();
            sum += element.Height;
            count++;
        }

        return sum / count;
    }

    /// <summary>
    /// A FlowContainer adds its bounds area; any other element adds its bounds area multiplied by
    /// its own Width. The sum is divided by width*height, or 0 is returned when that product is 0.
    /// For example, one 5x4 FlowContainer in a 10x10 box gives 20/100 = 0.2.
    /// </summary>
    internal static float ComputeFillRatio(IEnumerable cells, float width, float height)
    {
        float filled = 0f;

        foreach (ElementCell cell in cells)
        {
            LayoutElement element = cell.GetElement();

            if (element is FlowContainer)
            {
                filled += element.Bounds.Width * element.Bounds.Height;
            }
            else
            {
                filled += element.Width * element.Bounds.Width * element.Bounds.Height;
            }
        }

        if (width * height == 0f)
        {
            return 0f;
        }

        return filled / (width * height);
    }

    /// <summary>
    /// Visits every row and column except the base cell and EmptyCursor entries. When firstOnly is
    /// true, it returns at the first accepted cell.
    /// </summary>
    private ElementSelection SelectAdjacent(int rowIndex, int columnIndex, float horizontalMargin, float verticalMargin,
                                            bool toLeft, bool firstOnly)
    {
        ElementSelection result = new ElementSelection();

        LayoutElement baseElement = GetElement(rowIndex).GetElement(columnIndex);

        for (int theRowIndex = 0; theRowIndex < ElementCount; theRowIndex++)
        {
            bool hasMore = this.Elements_.GetRow(theRowIndex).Count != 0;
            int theColumnIndex = 0;

            while (hasMore)
            {
                // The base cell is skipped, and the scan moves on only if the row has another
                // column.
                if (rowIndex == theRowIndex && columnIndex == theColumnIndex)
                {
                    hasMore = theColumnIndex + 1 < this.Elements_.GetRow(theRowIndex).Count;
                    theColumnIndex++;
                    continue;
                }

                LayoutElement element = GetElement(theRowIndex).GetElement(theColumnIndex);

                if (!(element is EmptyCursor))
                {
                    if (toLeft)
                    {
                        // When looking left, an element reaching past the base element's right
                        // edge sets hasMore to false, which ends the scan of this row.
                        hasMore = element.Bounds.Right <= baseElement.Bounds.Right;
                    }
                    else
                    {
                        hasMore = true;
                    }

                    if (hasMore)
                    {
                        bool isAligned = Geometry.AreAligned(baseElement, element);
                        bool isOnSide = toLeft || element.Bounds.Left >= baseElement.Bounds.Left;

                        if (isAligned && isOnSide)
                        {
                            result.Add(new ElementCell(theRowIndex, theColumnIndex, this.Elements_));

                            if (firstOnly)
                            {
                                return result;
                            }
                        }
                    }
                }

                // Keeps the scan going only while the row still has a next column. This also ends
                // the row after a left-side stop.
                hasMore = hasMore && theColumnIndex + 1 < this.Elements_.GetRow(theRowIndex).Count;
                theColumnIndex++;
            }
        }

        return result;
    }

    private ElementSelection SelectRows(int rowIndex, int columnIndex, float horizontalMargin, float verticalMargin,
                                        bool isDownward, bool firstMatchOnly)
    {
        return SelectRows(rowIndex, columnIndex, horizontalMargin, verticalMargin, isDownward, firstMatchOnly, false);
    }

    /// <summary>
    /// Steps one row at a time from the base row, down or up, until it runs past either end. Empty
    /// rows and rows with empty bounds are skipped. A row that does not overlap the base row ends
    /// the search when going down or when stopAtGap is set, and is skipped otherwise. For a base in
    /// row 3 going up with firstMatchOnly, row 2 is checked first; if it has no near columns, row 1
    /// is checked, and so on.
    /// </summary>
    private ElementSelection SelectRows(int rowIndex, int columnIndex, float horizontalMargin, float verticalMargin,
                                        bool isDownward, bool firstMatchOnly, bool stopAtGap)
    {
        ElementSelection result = new ElementSelection();

        LayoutElement baseElement = GetElement(rowIndex).GetElement(columnIndex);

        int theRowIndex = rowIndex;

        // The base row is wrapped once and compared against each candidate row with
        // Geometry.RowsOverlap.
        ElementList baseRow = GetElement(rowIndex);

        while (true)
        {
            if (isDownward)
            {
                theRowIndex++;
                if (theRowIndex >= ElementCount)
                {
                    break;
                }
            }
            else
            {
                theRowIndex--;
                if (theRowIndex < 0)
                {
                    break;
                }
            }

            ElementList row = GetElement(theRowIndex);

            if (row.ElementCount() == 0)
            {
                continue;
            }

            if (row.Bounds.IsEmpty)
            {
                continue;
            }

            if (!Geometry.RowsOverlap(baseRow, row))
            {
                if (isDownward || stopAtGap)
                {
                    break;
                }
                continue;
            }

            ArrayList columnIndexLst = FindNearIndexes(baseElement, row, verticalMargin, horizontalMargin);

            if (columnIndexLst.Count == 0)
            {
                continue;
            }

            foreach (int theColumnIndex in columnIndexLst)
            {
                result.Add(new ElementCell(theRowIndex, theColumnIndex, this.Elements_));
            }

            // Stops after the first row that contributes any cells.
            if (firstMatchOnly)
            {
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns matching column indexes in ascending order. An element must be horizontally closer
    /// than horizontalMargin, and then either overlap the base element or lie vertically closer
    /// than verticalMargin.
    /// </summary>
    private ArrayList FindNearIndexes(LayoutElement baseElement, ElementList row, float verticalMargin, float horizontalMargin)
    {
        ArrayList result = new ArrayList();

        for (int theColumnIndex = 0; theColumnIndex < row.ElementCount(); theColumnIndex++)
        {
            LayoutElement element = row.GetElement(theColumnIndex);

            if (element is EmptyCursor)
            {
                continue;
            }

            // Because the test is negated, a NaN distance is rejected as well.
            if (!(Geometry.HorizontalDistance(baseElement, element) < horizontalMargin))
            {
                continue;
            }

            if (Geometry.Overlaps(baseElement, element))
            {
                result.Add(theColumnIndex);
                continue;
            }

            if (Geometry.VerticalDistance(baseElement, element) < verticalMargin)
            {
                result.Add(theColumnIndex);
            }
        }

        return result;
    }

    /// <summary>
    /// The flag is cleared first, so the Bounds read inside UpdateFillRatio does not call
    /// Recalculate again. The cursor is saved because each Compute helper enumerates this
    /// collection. With no elements, every cached value goes back to its default.
    /// </summary>
    private void Recalculate()
    {
        this.IsInvalidated_ = false;

        if (!AllElementsSized())
        {
            this.Elements_.SavePosition();
            NotifyParent();
            UpdateCentroid();
            UpdateAverageHeight();
            UpdateAnchor();
            UpdateFillRatio();
            UpdateFontStyle();
            this.Elements_.RestorePosition();
            return;
        }

        this.MaterialCenter_ = default(PointF);
        this.AverageHeight_ = 0f;
        this.MaterialPosition_ = default(PointF);
        this.FillRatio_ = 0f;
        this.FontStyle_ = FontStyle.Undefined;
    }

    private void UpdateCentroid()
    {
        this.MaterialCenter_ = ComputeCentroid(this);
    }

    private void UpdateAverageHeight()
    {
        this.AverageHeight_ = ComputeAverageHeight(this);
    }

    /// <summary>
    /// Finds the first non-empty row and takes the anchor of its first element. It throws only when
    /// every row is empty, which Recalculate rules out before calling it.
    /// </summary>
    private void UpdateAnchor()
    {
        int theRowIndex = 0;
        while (theRowIndex < this.Elements_.RowCount() && this.Elements_.GetRow(theRowIndex).Count == 0)
        {
            theRowIndex++;
        }
        if (theRowIndex == this.Elements_.RowCount())
        {
            throw new InvalidOperationException("The collection contains no elements.");
        }

        this.MaterialPosition_ = ((LayoutElement)this.Elements_.GetRow(theRowIndex)[0]).Anchor;
    }

    private void UpdateFillRatio()
    {
        this.FillRatio_ = ComputeFillRatio(this, Bounds.Width, Bounds.Height);
    }

    private void UpdateFontStyle()
    {
        this.FontStyle_ = ComputeFontStyle(this);
    }

    #region Visual Element methods

    /// <summary>
    /// Counts rows, not elements; TotalCount gives the element count.
    /// </summary>
    internal int ElementCount
    {
        get
        {
            return this.Elements_.RowCount();
        }
    }

    /// <summary>
    /// Each call wraps the stored row in a new ElementList.
    /// </summary>
    internal ElementList GetElement(int index)
    {
        return new ElementList(this.Elements_.GetRow(index));
    }

    /// <summary>
    /// Replaces the whole row at that index with the list form of the given row.
    /// </summary>
    internal void SetElement(int index, ElementList row)
    {
        this.Elements_.SetRow(index, row.ToArrayList());
    }

    /// <summary>
    /// Reading Bounds can run Recalculate first. The rectangle itself comes from the store.
    /// </summary>
    internal override RectangleF Bounds
    {
        get
        {
            if (this.IsInvalidated_)
                Recalculate();

            return this.Elements_.GetBounds();
        }
        set
        {
        }
    }

    /// <summary>
    /// Joins each row's element content and adds a newline after every row, including empty rows
    /// and the last one. Rows "a","b" and "c" give "ab\nc\n".
    /// </summary>
    internal override string Content
    {
        get
        {
            StringBuilder strBuilder = new StringBuilder();
            for (int l = 0; l < this.Elements_.RowCount(); l++)
            {
                foreach (LayoutElement iteratorColumnVE in this.Elements_.GetRow(l))
                {
                    strBuilder.Append(iteratorColumnVE.Content);
                }

                strBuilder.Append("\n");
            }

            return strBuilder.ToString();
        }
    }

    /// <summary>
    /// Requires row 0 to exist and to hold at least one element, because it indexes element 0
    /// directly.
    /// </summary>
    internal override RectangleF FirstBounds
    {
        get
        {
            ArrayList elements = Elements_.GetRow(0);
            return (elements[0] as LayoutElement).FirstBounds;
        }
    }

    /// <summary>
    /// Returns the cached centroid from ComputeCentroid, rebuilding it first if the collection is
    /// invalidated.
    /// </summary>
    internal override PointF Position
    {
        get
        {
            if (IsInvalidated_)
            {
                Recalculate();
            }
            return this.MaterialCenter_;
        }
    }

    internal override float Height
    {
        get
        {
            if (IsInvalidated_)
                Recalculate();
            return AverageHeight_;
        }
    }

    internal override PointF Anchor
    {
        get
        {
            if (IsInvalidated_)
                Recalculate();

            return MaterialPosition_;
        }
        // Writes the cache without clearing the flag. If the collection is still invalidated, the
        // next read runs Recalculate and replaces this value.
        set
        {
            MaterialPosition_ = value;
        }
    }

    /// <summary>
    /// Returns the cached fill ratio from ComputeFillRatio, not a length taken from Bounds.
    /// </summary>
    internal override float Width
    {
        get
        {
            if (IsInvalidated_)
                Recalculate();

            return FillRatio_;
        }
    }

    internal override FontStyle FontStyle
    {
        get
        {
            if (IsInvalidated_)
                Recalculate();

            return this.FontStyle_;
        }
    }

    internal double Weight
    {
        get
        {
            return this.Elements_.GetWeight();
        }
    }

    /// <summary>
    /// Both this and Current return the store cursor's current cell.
    /// </summary>
    ElementCell IElementCursor.CurrentCell
    {
        get
        {
            return this.Elements_.CurrentCell();
        }
    }

    public override object Current
    {
        get
        {
            return this.Elements_.CurrentCell();
        }
    }

    internal int TotalCount
    {
        get
        {
            int count = 0;

            for (int theRowIndex = 0; theRowIndex < this.Elements_.RowCount(); theRowIndex++)
            {
                count += this.Elements_.GetRow(theRowIndex).Count;
            }

            return count;
        }
    }

    internal override bool IsContainer
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Each row's MaxWidth is compared by absolute value with the current result, but the stored
    /// result keeps its sign. With no rows the result stays at negative infinity and 0 is returned.
    /// </summary>
    internal override float MaxWidth
    {
        get
        {
            float maxWidth = float.NegativeInfinity;

            for (int theRowIndex = 0; theRowIndex < ElementCount; theRowIndex++)
            {
                if (maxWidth < Math.Abs(GetElement(theRowIndex).MaxWidth))
                {
                    maxWidth = GetElement(theRowIndex).MaxWidth;
                }
            }

            if (maxWidth == float.NegativeInfinity)
            {
                return 0f;
            }

            return maxWidth;
        }
    }

    /// <summary>
    /// Returns an empty string when there are no elements. Otherwise it returns the first element's
    /// Label, or "Mixed" as soon as any element's Label differs. The while loop ends because at
    /// least one row is known to be non-empty.
    /// </summary>
    internal override string Label
    {
        get
        {
            string baseObjectID = "";

            if (AllElementsSized())
            {
                return baseObjectID;
            }

            int theRowIndex = 0;
            while (GetElement(theRowIndex).ElementCount() == 0)
            {
                theRowIndex++;
            }
            baseObjectID = GetElement(theRowIndex).GetElement(0).Label;

            foreach (ElementCell item in this)
            {
                if (baseObjectID != item.GetElement().Label)
                {
                    baseObjectID = "Mixed";
                    break;
                }
            }

            return baseObjectID;
        }
    }

    /// <summary>
    /// Adds up each row's AverageWidth and divides by the number of rows, empty rows included. Two
    /// rows averaging 4 and 6 give 5. With no elements it returns 0.
    /// </summary>
    internal override float AverageWidth
    {
        get
        {
            float width = 0.0f;

            for (int theRowIndex = 0; theRowIndex < ElementCount; theRowIndex++)
            {
                width += GetElement(theRowIndex).AverageWidth;
            }

            if (AllElementsSized())
            {
                return 0.0f;
            }

            return width / ElementCount;
        }
    }

    internal override bool IsVisible
    {
        get
        {
            return true;
        }
    }

    #endregion
}
