/*
 * Keeps layout elements in a grid of rows and columns and works out the group's shared geometry
 * and style from them. Every metric property (Bounds, Location, Height, Position, FillRatio,
 * FontStyleValue) first calls Recalculate while the isDirty flag is set, and every mutation sets
 * that flag again through MarkDirty. The group is its own enumerator, so iteration moves a single
 * cursor held in the store. The layout queries save and restore that cursor so that a caller's
 * loop keeps its place. The adjacency searches walk neighbouring rows, or every row, and return
 * ElementRef handles that point back into the same store.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ElementGroup : LayoutElement, IElementList, IEnumerator, IEnumerable
{
    /// <summary>
    /// Set once in the static constructor, to -1 and positive infinity.
    /// </summary>
    private static int invalidIndex;
    private static float unbounded;

    /// <summary>
    /// True when the cached metrics below are stale; the property getters recompute them lazily.
    /// </summary>
    private bool isDirty;
    private FontStyle fontStyle;
    private PointF location;
    private float height;
    private PointF position;
    private float fillRatio;
    /// <summary>
    /// Cached result of GroupByDimension, reused and cleared on every call.
    /// </summary>
    private BlockList sortedBlocks;
    private ElementStore store;

    internal ElementGroup()
    {
        // Starting dirty makes the first metric read run Recalculate, even when no elements have
        // been added yet.
        isDirty = true;
        store = new ElementStore();
    }

    /// <summary>
    /// Adds the elements one by one through AddElement, so each one gets this group as its parent,
    /// and the group is marked dirty after each add.
    /// </summary>
    internal ElementGroup(ArrayList elements)
    {
        isDirty = true;
        store = new ElementStore();
        foreach (LayoutElement element in elements)
        {
            this.AddElement(element);
        }
    }

    /// <summary>
    /// Appends the element to the store, sets its parent to this group and invalidates the cached
    /// metrics. It always returns true; subclasses may override it.
    /// </summary>
    internal virtual bool AddElement(LayoutElement element)
    {
        store.Add(element);
        element.SetParent(this);
        this.MarkDirty();
        return true;
    }

    /// <summary>
    /// Walks the other group with its own enumerator, which resets and moves the other group's
    /// shared cursor.
    /// </summary>
    internal void AddAll(ElementGroup other)
    {
        foreach (ElementRef elementRef in other)
        {
            this.AddElement(elementRef.GetElement());
        }
    }

    /// <summary>
    /// Flattens the grid row by row, so the result follows row order and then column order. Empty
    /// rows add nothing.
    /// </summary>
    internal ArrayList CollectElements()
    {
        ArrayList arrayList = new ArrayList();
        for (int row = 0; row < this.store.GetRowCount(); ++row)
        {
            for (int column = 0; column < this.store.GetRow(row).Count; ++column)
                arrayList.Add(this.store.GetRow(row)[column]);
        }
        return arrayList;
    }

    /// <summary>
    /// Clearing fontStyle together with the flag means a stale style is never reported before
    /// Recalculate runs again.
    /// </summary>
    internal override void MarkDirty()
    {
        this.fontStyle = FontStyle.Undefined;
        this.isDirty = true;
        base.MarkDirty();
    }

    internal override void Render(DrawingSurface surface)
    {
        PointF end = new PointF(this.Position.X + 2f, this.Position.Y);
        LineSpan span = LineSpan.Between(this.Position, end);
        span.SetStyle(new LineStyle(Color.Highlight));
        surface.Draw(span);
        foreach (ElementRef elementRef in this)
        {
            elementRef.GetElement().Render(surface);
        }
    }

    /// <summary>
    /// The returned BlockList is the cached instance, so the next call clears it and refills it.
    /// Callers that still hold an earlier result will see it change. ElementCount counts rows,
    /// which makes the outer loop run over every row.
    /// </summary>
    internal BlockList GroupByDimension(PageElementSortDimensionEnum dimension, bool ascending)
    {
        if (this.sortedBlocks != null)
        {
            // Clearing before the re-sort leaves the reused list empty but set to the new
            // dimension and order before it is refilled.
            this.sortedBlocks.Clear();
            this.sortedBlocks.Sort(dimension, ascending);
        }
        else
            this.sortedBlocks = new BlockList(dimension, ascending);
        for (int row = 0; row < this.ElementCount; ++row)
        {
            for (int column = 0; column < this.store.GetRow(row).Count; ++column)
                this.sortedBlocks.Add(new ElementRef(row, column, this.store));
        }
        this.sortedBlocks.Sort(dimension, ascending);
        return this.sortedBlocks;
    }

    /// <summary>
    /// Adds the whole list to the store first and only then sets parents. Unlike AddElement, it
    /// marks the group dirty once for the batch.
    /// </summary>
    internal virtual void AppendElements(ArrayList elements)
    {
        this.store.AddRange(elements);
        foreach (LayoutElement element in elements)
        {
            element.SetParent(this);
        }
        this.MarkDirty();
    }

    /// <summary>
    /// Looks only at direct children and stops at the first one that is a LineBreak. Elements
    /// nested inside child groups are not inspected.
    /// </summary>
    internal bool ContainsTextBlock()
    {
        bool flag = false;
        foreach (ElementRef elementRef in this)
        {
            if (elementRef.GetElement() is LineBreak)
            {
                flag = true;
                break;
            }
        }
        return flag;
    }

    /// <summary>
    /// Only removes the element from the store and invalidates the metrics; the element's parent
    /// reference is left untouched.
    /// </summary>
    internal void RemoveElement(LayoutElement element)
    {
        this.store.Remove(element);
        this.MarkDirty();
    }

    /// <summary>
    /// Resets the shared store cursor that both MoveNext and the IElementList row and column
    /// stepping use.
    /// </summary>
    void IElementList.Reset()
    {
        this.store.ResetCursor();
    }

    public override void ClearAll()
    {
        store.ResetCursor();
    }

    bool IElementList.MoveNextRow()
    {
        return this.store.MoveNextRow();
    }

    bool IElementList.MoveNextColumn()
    {
        return this.store.MoveNextColumn();
    }

    /// <summary>
    /// Steps to the next column and, when the current row is used up, keeps moving to later rows
    /// until one yields a column. Empty rows are skipped this way, and the method returns false
    /// only after the last row.
    /// </summary>
    public override bool MoveNext()
    {
        bool flag = this.store.MoveNextColumn();
        while (!flag && this.store.MoveNextRow())
            flag = this.store.MoveNextColumn();
        return flag;
    }

    /// <summary>
    /// Returns this same object as an IElementList, so the view and every foreach over the group
    /// share one cursor.
    /// </summary>
    internal IElementList ResetView()
    {
        IElementList list = this;
        list.Reset();
        return list;
    }

    /// <summary>
    /// Calls Reset through IEnumerator and then hands back this same object, not a new enumerator.
    /// Two nested loops over one group would therefore move the same cursor.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        IEnumerator enumerator = this;
        enumerator.Reset();
        return enumerator;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((LayoutElement)this).GetEnumerator();
    }

    internal bool AnyNonEmpty()
    {
        return store.HasElements();
    }

    /// <summary>
    /// Keeps only elements whose bounds intersect the area and that also pass the containment test.
    /// </summary>
    internal BlockList LayoutWithin(RectangleF area)
    {
        return this.LayoutRegion(area, true);
    }

    /// <summary>
    /// Finds elements whose overlap with the area is more than 2 units in both width and height. It
    /// moves each one into a new ElementSet, where AddElement re-parents it, and removes it from
    /// this store. Resolve then prunes nested groups that were emptied and normalizes the store.
    /// </summary>
    internal ElementSet BuildElementSet(RectangleF area)
    {
        BlockList blocks = this.LayoutWithMarginRule(area, 2f, false) ?? new BlockList();
        ElementSet elementSet = new ElementSet();
        foreach (ElementRef elementRef in blocks)
        {
            ((ElementGroup)elementSet).AddElement(elementRef.GetElement());
            elementRef.Remove();
        }
        this.Resolve();
        return elementSet;
    }

    /// <summary>
    /// Returns null for an empty area, so callers need to handle null. The store cursor is saved
    /// before the foreach and restored afterwards, so any iteration already in progress on this
    /// group can continue.
    /// </summary>
    internal BlockList LayoutRegion(RectangleF area, bool requireContained)
    {
        if (area.IsEmpty)
            return null;
        BlockList blocks = new BlockList();
        this.store.SavePosition();
        foreach (ElementRef elementRef in this)
        {
            RectangleF intersection = RectangleF.Intersect(elementRef.GetElement().Bounds, area);
            if (!intersection.IsEmpty && (!requireContained || GeometryUtil.Contains(elementRef.GetElement().Bounds, area)))
                blocks.Add(elementRef);
        }
        this.store.RestorePosition();
        return blocks;
    }

    internal BlockList LayoutWithMargin(RectangleF area, float margin)
    {
        return this.LayoutWithMarginRule(area, margin, true);
    }

    /// <summary>
    /// Flattens matches recursively: a matching child group is replaced by its own matches for the
    /// same area and margin, and other matches are kept as they are.
    /// </summary>
    internal BlockList LayoutNested(RectangleF area, float margin)
    {
        BlockList result = new BlockList();
        BlockList blocks = this.LayoutWithMargin(area, margin) ?? new BlockList();
        foreach (ElementRef elementRef in blocks)
        {
            if (elementRef.GetElement() is ElementGroup)
                result.AddRange(((ElementGroup)elementRef.GetElement()).LayoutNested(area, margin));
            else
                result.Add(elementRef);
        }
        return result;
    }

    /// <summary>
    /// In strict mode margin is treated as a ratio (see IsSignificantOverlap). Otherwise it is an
    /// absolute size: an intersection of 3 by 4 with margin 2 is kept, and one of 3 by 1.5 is
    /// dropped. An empty area returns null.
    /// </summary>
    internal BlockList LayoutWithMarginRule(RectangleF area, float margin, bool strict)
    {
        if (area.IsEmpty)
            return null;
        BlockList blocks = new BlockList();
        this.store.SavePosition();
        foreach (ElementRef elementRef in this)
        {
            RectangleF intersection = RectangleF.Intersect(elementRef.GetElement().Bounds, area);
            if (!intersection.IsEmpty)
            {
                if (strict)
                {
                    if (!IsSignificantOverlap(elementRef, margin, intersection, area))
                        continue;
                }
                else if (!ExceedsMargin(margin, intersection))
                    continue;
                blocks.Add(elementRef);
            }
        }
        this.store.RestorePosition();
        return blocks;
    }

    /// <summary>
    /// Accepts the element when the intersection covers more than margin of the area; for example,
    /// 30 out of 100 with margin 0.25 gives 0.3 and passes. Otherwise it tries the two GeometryUtil
    /// ratio pairs, first with the element bounds before the area and then with the arguments
    /// swapped. Each pair passes only when its OverlapRatio equals exactly 1 and its CoverageRatio
    /// exceeds margin.
    /// </summary>
    private static bool IsSignificantOverlap(ElementRef elementRef, float margin, RectangleF intersection, RectangleF area)
    {
        if (GeometryUtil.Area(intersection) / GeometryUtil.Area(area) > margin)
            return true;
        if (GeometryUtil.OverlapRatio(elementRef.GetElement().Bounds, area) == 1f && GeometryUtil.CoverageRatio(elementRef.GetElement().Bounds, area) > margin)
            return true;
        if (GeometryUtil.OverlapRatio(area, elementRef.GetElement().Bounds) != 1f)
            return false;
        return GeometryUtil.CoverageRatio(area, elementRef.GetElement().Bounds) > margin;
    }

    /// <summary>
    /// Both sides must be strictly greater than margin; a side exactly equal to margin fails.
    /// </summary>
    private static bool ExceedsMargin(float margin, RectangleF rectangle)
    {
        return rectangle.Width > margin && rectangle.Height > margin;
    }

    /// <summary>
    /// Searches backward from the element's row and stops at the first row that has neighbours.
    /// Rows that are too far apart are skipped, not treated as the end of the search.
    /// </summary>
    internal BlockList FlowElement(ElementRef elementRef, float maxVertical, float maxHorizontal)
    {
        return this.FindAdjacent(elementRef.RowIndex(), elementRef.ColumnIndex(), maxVertical, maxHorizontal, false, true);
    }

    /// <summary>
    /// Like FlowElement, but the backward walk ends at the first row that is too far away.
    /// </summary>
    internal BlockList FlowElementBreak(ElementRef elementRef, float maxVertical, float maxHorizontal)
    {
        return this.FindAdjacent(elementRef.RowIndex(), elementRef.ColumnIndex(), maxVertical, maxHorizontal, false, true, true);
    }

    /// <summary>
    /// Searches forward and stops at the first row with neighbours. The forward walk ends at a
    /// distant row either way, so the stop-at-gap flag changes nothing here.
    /// </summary>
    internal BlockList FlowElementKeep(ElementRef elementRef, float maxVertical, float maxHorizontal)
    {
        return this.FindAdjacent(elementRef.RowIndex(), elementRef.ColumnIndex(), maxVertical, maxHorizontal, true, true, true);
    }

    internal BlockList FlowElementOpen(ElementRef elementRef, float maxVertical, float maxHorizontal)
    {
        return this.FindAdjacent(elementRef.RowIndex(), elementRef.ColumnIndex(), maxVertical, maxHorizontal, true, true);
    }

    /// <summary>
    /// Collects neighbours from every adjacent row after this one, then inserts the neighbours
    /// found in the element's own row. The element's own column is filtered out, because
    /// FindNeighbours does not exclude the source.
    /// </summary>
    internal BlockList SplitElement(ElementRef elementRef, float maxVertical, float maxHorizontal)
    {
        BlockList blocks = this.FindAdjacent(elementRef.RowIndex(), elementRef.ColumnIndex(), maxVertical, maxHorizontal, true, false);
        foreach (int column in this.FindNeighbours(elementRef.GetElement(), this.GetRow(elementRef.RowIndex()), maxHorizontal, maxVertical))
        {
            if (column != elementRef.ColumnIndex())
                blocks.Insert(new ElementRef(elementRef.RowIndex(), column, this.store));
        }
        return blocks;
    }

    /// <summary>
    /// Same as SplitElement, but the row search runs backward through every earlier row and skips
    /// rows that are too far away.
    /// </summary>
    internal BlockList SplitElementAt(ElementRef elementRef, float maxVertical, float maxHorizontal)
    {
        BlockList blocks = this.FindAdjacent(elementRef.RowIndex(), elementRef.ColumnIndex(), maxVertical, maxHorizontal, false, false);
        foreach (int column in this.FindNeighbours(elementRef.GetElement(), this.GetRow(elementRef.RowIndex()), maxHorizontal, maxVertical))
        {
            if (column != elementRef.ColumnIndex())
                blocks.Insert(new ElementRef(elementRef.RowIndex(), column, this.store));
        }
        return blocks;
    }

    /// <summary>
    /// Both Tight and Loose collect every match across all rows. They differ only in the left-side
    /// restriction described in FindInRows.
    /// </summary>
    internal BlockList FlowElementTight(ElementRef elementRef, float maxVertical, float maxHorizontal)
    {
        return this.FindInRows(elementRef.RowIndex(), elementRef.ColumnIndex(), maxVertical, maxHorizontal, true, false);
    }

    internal BlockList FlowElementLoose(ElementRef elementRef, float maxVertical, float maxHorizontal)
    {
        return this.FindInRows(elementRef.RowIndex(), elementRef.ColumnIndex(), maxVertical, maxHorizontal, false, false);
    }

    /// <summary>
    /// Resolves nested groups depth first and removes any group left with no elements. It then
    /// returns the result of the store's Normalize. It calls the base MarkDirty, not this class's
    /// override, so isDirty and fontStyle are not reset here.
    /// </summary>
    internal virtual bool Resolve()
    {
        foreach (ElementRef elementRef in this)
        {
            if (elementRef.GetElement() is ElementGroup)
            {
                ElementGroup group = (ElementGroup)elementRef.GetElement();
                group.Resolve();
                if (group.TotalCount == 0)
                    elementRef.Remove();
            }
        }
        base.MarkDirty();
        return this.store.Normalize();
    }

    internal ElementRef CreateRef(int row, int column)
    {
        return new ElementRef(row, column, this.store);
    }

    internal void ResetStore()
    {
        this.store.Clear();
    }

    /// <summary>
    /// Returns true when no row holds any element, including when there are no rows at all. It
    /// returns false as soon as it finds one non-empty row.
    /// </summary>
    internal bool HasNoEmptyRows()
    {
        bool flag = true;
        for (int row = 0; row < this.store.GetRowCount(); ++row)
        {
            if (this.GetRow(row).Count != 0)
            {
                flag = false;
                break;
            }
        }
        return flag;
    }

    internal void DetachElement(LayoutElement element)
    {
        this.store.Detach(element);
    }

    /// <summary>
    /// Refreshes the store and then asks the parent group, if there is one, to detach this group
    /// from its store. Recalculate calls it before recomputing.
    /// </summary>
    private void DetachFromParent()
    {
        this.store.Refresh();
        if (this.GetParent() == null)
            return;
        ((ElementGroup)this.GetParent()).DetachElement(this);
    }

    /// <summary>
    /// Takes the first element's style and returns Mixed as soon as any other element differs. An
    /// empty sequence gives Undefined.
    /// </summary>
    internal static FontStyle GetCommonFontStyle(IEnumerable refs)
    {
        FontStyle style = FontStyle.Undefined;
        bool first = true;
        foreach (ElementRef elementRef in refs)
        {
            if (first)
            {
                style = elementRef.GetElement().FontStyleValue;
                first = false;
            }
            if (style != elementRef.GetElement().FontStyleValue)
            {
                style = FontStyle.Mixed;
                break;
            }
        }
        return style;
    }

    /// <summary>
    /// Plain arithmetic mean of the element locations. With no elements, 0/0 gives NaN for both
    /// coordinates; Recalculate only calls it when some row is non-empty.
    /// </summary>
    internal static PointF AverageLocation(IEnumerable refs)
    {
        float sumX = 0.0f;
        float sumY = 0.0f;
        float count = 0.0f;
        foreach (ElementRef elementRef in refs)
        {
            LayoutElement element = elementRef.GetElement();
            sumX += element.Location.X;
            sumY += element.Location.Y;
            ++count;
        }
        return new PointF(sumX / count, sumY / count);
    }

    /// <summary>
    /// Mean of the element heights. An empty sequence gives NaN, because the float total is divided
    /// by a zero count.
    /// </summary>
    internal static float AverageHeight(IEnumerable refs)
    {
        float total = 0.0f;
        int count = 0;
        foreach (ElementRef elementRef in refs)
        {
            LayoutElement element = elementRef.GetElement();
            total += element.Height;
            ++count;
        }
        return total / count;
    }

    /// <summary>
    /// Images count their full bounds area, and other elements count their area weighted by their
    /// own FillRatio. For example, a 10 by 10 image (100) plus a 20 by 5 text with ratio 0.5 (50),
    /// over a 10 by 30 frame (300), gives 0.5. A zero-area frame returns 0 instead of dividing.
    /// </summary>
    internal static float ComputeFillRatio(IEnumerable refs, float width, float height)
    {
        float total = 0.0f;
        foreach (ElementRef elementRef in refs)
        {
            LayoutElement element = elementRef.GetElement();
            if (element is ImageElement)
                total += element.Bounds.Width * element.Bounds.Height;
            else
                total += element.FillRatio * element.Bounds.Width * element.Bounds.Height;
        }
        return width * height != 0.0f ? total / (width * height) : 0.0f;
    }

    /// <summary>
    /// Scans every row and column except the source. Space elements are skipped but do not end the
    /// scan. When toTheLeft is set, a row is abandoned at the first candidate whose right edge
    /// passes the source's right edge. When it is not set, candidates must start at or to the right
    /// of the source's left edge.
    /// </summary>
    private BlockList FindInRows(int row, int column, float maxVertical, float maxHorizontal, bool toTheLeft, bool stopAtFirst)
    {
        BlockList blocks = new BlockList();
        LayoutElement source = this.GetRow(row).GetElement(column);
        for (int rowIndex = 0; rowIndex < this.ElementCount; ++rowIndex)
        {
            bool scanning = this.store.GetRow(rowIndex).Count != 0;
            int columnIndex = 0;
            while (scanning)
            {
                if (rowIndex != row || columnIndex != column)
                {
                    LayoutElement candidate = this.GetRow(rowIndex).GetElement(columnIndex);
                    if (!(candidate is SpaceElement))
                    {
                        scanning = !toTheLeft || candidate.Bounds.Right <= source.Bounds.Right;
                        if (scanning)
                        {
                            // The horizontal check uses a strict less-than, while the vertical
                            // check below allows a gap exactly equal to maxVertical.
                            bool horizontallyNear = GeometryUtil.OverlapsVertically(source, candidate) || GeometryUtil.HorizontalGap(source, candidate) < maxHorizontal;
                            bool verticallyNear = GeometryUtil.OverlapsHorizontally(source, candidate) || GeometryUtil.VerticalGap(source, candidate) <= maxVertical;
                            bool inOrder = toTheLeft || candidate.Bounds.Left >= source.Bounds.Left;
                            if (horizontallyNear && verticallyNear && inOrder)
                            {
                                blocks.Add(new ElementRef(rowIndex, columnIndex, this.store));
                                if (stopAtFirst)
                                    return blocks;
                            }
                        }
                    }
                }
                // Ends the row once the last column has been visited or the left-side test has
                // failed; both conditions are needed to leave the while loop.
                scanning = scanning && columnIndex + 1 < this.store.GetRow(rowIndex).Count;
                ++columnIndex;
            }
        }
        return blocks;
    }

    private BlockList FindAdjacent(int row, int column, float maxVertical, float maxHorizontal, bool forward, bool stopAtFirst)
    {
        return this.FindAdjacent(row, column, maxVertical, maxHorizontal, forward, stopAtFirst, false);
    }

    /// <summary>
    /// Walks rows outward from the source row and skips rows that are empty or have empty bounds. A
    /// row counts as adjacent when its vertical gap is within maxVertical or it overlaps
    /// horizontally. A forward walk always stops at the first row that is not adjacent. A backward
    /// walk stops there only when stopAtGap is set.
    /// </summary>
    private BlockList FindAdjacent(int row, int column, float maxVertical, float maxHorizontal, bool forward, bool stopAtFirst, bool stopAtGap)
    {
        BlockList blocks = new BlockList();
        LayoutElement source = this.GetRow(row).GetElement(column);
        int index = row;
        ElementRow sourceRow = this.GetRow(row);
        while (true)
        {
            if (forward)
            {
                ++index;
                if (index >= this.ElementCount)
                    break;
            }
            else
            {
                --index;
                if (index < 0)
                    break;
            }
            ElementRow candidateRow = this.GetRow(index);
            if (candidateRow.Count == 0 || candidateRow.Bounds.IsEmpty)
                continue;
            bool adjacent = GeometryUtil.VerticalGap(sourceRow, candidateRow) <= maxVertical
                || GeometryUtil.OverlapsHorizontally((LayoutElement)sourceRow, (LayoutElement)candidateRow);
            if (!adjacent)
            {
                if (forward || stopAtGap)
                    break;
                continue;
            }
            ArrayList columns = this.FindNeighbours(source, candidateRow, maxHorizontal, maxVertical);
            // An adjacent row with no qualifying neighbour does not count toward stopAtFirst; the
            // walk moves on to the next row.
            if (columns.Count == 0)
                continue;
            foreach (int found in columns)
            {
                blocks.Add(new ElementRef(index, found, this.store));
            }
            if (stopAtFirst)
                break;
        }
        return blocks;
    }

    /// <summary>
    /// Returns column indexes in the row, not elements. Space elements are excluded. A candidate
    /// needs a vertical gap below maxVertical and either vertical overlap or a horizontal gap below
    /// maxHorizontal. The source itself can appear in the result when it lies in the same row.
    /// </summary>
    private ArrayList FindNeighbours(LayoutElement source, ElementRow row, float maxHorizontal, float maxVertical)
    {
        ArrayList arrayList = new ArrayList();
        for (int index = 0; index < row.Count; ++index)
        {
            LayoutElement candidate = row.GetElement(index);
            if (!(candidate is SpaceElement)
                && GeometryUtil.VerticalGap(source, candidate) < maxVertical
                && (GeometryUtil.OverlapsVertically(source, candidate) || GeometryUtil.HorizontalGap(source, candidate) < maxHorizontal))
            {
                arrayList.Add(index);
            }
        }
        return arrayList;
    }

    /// <summary>
    /// Clearing isDirty first stops the metric getters used below, such as Bounds in
    /// UpdateFillRatio, from calling Recalculate again. The cursor is saved and restored because
    /// the Update helpers enumerate this group through the shared cursor.
    /// </summary>
    private void Recalculate()
    {
        this.isDirty = false;
        if (this.HasNoEmptyRows())
        {
            this.location = new PointF();
            this.height = 0.0f;
            this.position = new PointF();
            this.fillRatio = 0.0f;
            this.fontStyle = FontStyle.Undefined;
        }
        else
        {
            this.store.SavePosition();
            this.DetachFromParent();
            this.UpdateLocation();
            this.UpdateHeight();
            this.UpdatePosition();
            this.UpdateFillRatio();
            this.UpdateFontStyle();
            this.store.RestorePosition();
        }
    }

    private void UpdateLocation()
    {
        this.location = AverageLocation((IEnumerable)this);
    }

    private void UpdateHeight()
    {
        this.height = AverageHeight((IEnumerable)this);
    }

    /// <summary>
    /// Takes the Position of the first element in the first non-empty row. It throws when every row
    /// is empty, a case Recalculate handles before it gets here.
    /// </summary>
    private void UpdatePosition()
    {
        int row = 0;
        while (row < this.store.GetRowCount() && this.store.GetRow(row).Count == 0)
            ++row;
        if (row == this.store.GetRowCount())
            throw new InvalidOperationException(PdfNamedAction.b("\x65F6\x1E09\x8F34\x5106\x931A", 18));
        this.position = ((LayoutElement)store.GetRow(row)[0]).Position;
    }

    private void UpdateFillRatio()
    {
        this.fillRatio = ComputeFillRatio((IEnumerable)this, this.Bounds.Width, this.Bounds.Height);
    }

    private void UpdateFontStyle()
    {
        this.fontStyle = GetCommonFontStyle((IEnumerable)this);
    }

    /// <summary>
    /// Number of rows, not elements; TotalCount gives the element count.
    /// </summary>
    internal int ElementCount
    {
        get { return this.store.GetRowCount(); }
    }

    /// <summary>
    /// Wraps the store's row in a new ElementRow on each call.
    /// </summary>
    internal ElementRow GetRow(int index)
    {
        return new ElementRow(this.store.GetRow(index));
    }

    /// <summary>
    /// Replaces the stored row with the elements collected from the given row. It does not mark the
    /// group dirty.
    /// </summary>
    internal void SetRow(int index, ElementRow row)
    {
        this.store.SetRow(index, row.CollectElements());
    }

    /// <summary>
    /// Recalculation runs for its other cached fields; the rectangle itself always comes from the
    /// store.
    /// </summary>
    internal override RectangleF Bounds
    {
        get
        {
            if (this.isDirty)
                this.Recalculate();
            return this.store.GetBounds();
        }
    }

    /// <summary>
    /// Concatenates the element texts row by row and appends a fixed separator after each row,
    /// including the last one and empty rows.
    /// </summary>
    internal override string Text
    {
        get
        {
            StringBuilder builder = new StringBuilder();
            for (int row = 0; row < this.store.GetRowCount(); ++row)
            {
                foreach (LayoutElement element in this.store.GetRow(row))
                    builder.Append(element.Text);
                builder.Append(PdfNamedAction.b("\x3ECD", 13));
            }
            return builder.ToString();
        }
    }

    internal override PointF Location
    {
        get
        {
            if (this.isDirty)
                this.Recalculate();
            return this.location;
        }
    }

    internal override float Height
    {
        get
        {
            if (this.isDirty)
                this.Recalculate();
            return this.height;
        }
    }

    internal override PointF Position
    {
        get
        {
            if (this.isDirty)
                this.Recalculate();
            return this.position;
        }
        // The setter only overwrites the field. While the group is still dirty, the next get
        // recalculates and replaces this value.
        set
        {
            this.position = value;
        }
    }

    internal override float FillRatio
    {
        get
        {
            if (this.isDirty)
                this.Recalculate();
            return this.fillRatio;
        }
    }

    internal override FontStyle FontStyleValue
    {
        get
        {
            if (this.isDirty)
                this.Recalculate();
            return this.fontStyle;
        }
    }

    internal double Scale
    {
        get { return this.store.GetScale(); }
    }

    ElementRef IElementList.CurrentRef
    {
        get { return store.GetCurrent(); }
    }

    public override object Current
    {
        get { return store.GetCurrent(); }
    }

    /// <summary>
    /// Sums the element counts of all rows. Resolve uses it to decide whether a nested group is
    /// empty.
    /// </summary>
    internal int TotalCount
    {
        get
        {
            int total = 0;
            for (int row = 0; row < store.GetRowCount(); ++row)
                total += store.GetRow(row).Count;
            return total;
        }
    }

    internal override bool IsContainer
    {
        get { return true; }
    }

    /// <summary>
    /// Starts at negative infinity and returns 0 when there are no rows. Each comparison uses the
    /// absolute value of a row's MaxHeight, but the value stored is the row's signed MaxHeight.
    /// </summary>
    internal override float MaxHeight
    {
        get
        {
            float max = float.NegativeInfinity;
            for (int row = 0; row < this.ElementCount; ++row)
            {
                if (max < Math.Abs(this.GetRow(row).MaxHeight))
                    max = this.GetRow(row).MaxHeight;
            }
            if (max == float.NegativeInfinity)
                return 0.0f;
            return max;
        }
    }

    /// <summary>
    /// Returns an empty key when no row has elements. Otherwise it starts from the key of the first
    /// element in the first non-empty row and replaces it with a fixed marker string as soon as any
    /// element's key differs.
    /// </summary>
    internal override string Key
    {
        get
        {
            string key = "";
            if (this.HasNoEmptyRows())
                return key;
            int first = 0;
            while (this.GetRow(first).Count == 0)
                ++first;
            key = this.GetRow(first).GetElement(0).Key;
            foreach (ElementRef elementRef in this)
            {
                if (elementRef.GetElement().Key != key)
                {
                    key = PdfNamedAction.b("\x255F\x2058\x6C67\x6E65\x5D63\x8E37\x4A7B\x8E54\x587F", 8);
                    break;
                }
            }
            return key;
        }
    }

    /// <summary>
    /// Averages per-row ratios over all rows, empty rows included. Ratios 0.6 and 0.2 plus an empty
    /// row with ratio 0 give 0.8 / 3. When every row is empty the result is 0, which also avoids
    /// dividing by a zero row count.
    /// </summary>
    internal override float Ratio
    {
        get
        {
            float total = 0.0f;
            for (int row = 0; row < this.ElementCount; ++row)
                total += this.GetRow(row).Ratio;
            return this.HasNoEmptyRows() ? 0.0f : total / this.ElementCount;
        }
    }

    internal override bool IsValid
    {
        get { return true; }
    }

    static ElementGroup()
    {
        invalidIndex = -1;
        unbounded = float.PositiveInfinity;
    }
}
