/*
 * Holds page layout items in rows of an element store and acts as one layout item itself. Adding
 * or removing items marks the group dirty, and the geometry and style getters recompute their
 * cached values on the next read. The group is its own enumerator: enumerating it resets the
 * store's shared cursor and walks the items, so code that must keep an outer walk intact saves and
 * restores the cursor around its own walk. The selection methods filter items by overlap with a
 * rectangle, or by alignment and distance to an anchor item in nearby rows, and return
 * ElementSelection objects that point back into the store.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

internal class ElementGroup : ILayoutItem, IElementCursor, IEnumerator, IEnumerable
{
    /// <summary>
    /// Set in the static constructor to -1 and positive infinity.
    /// </summary>
    private static int s_undefinedIndex;
    private static float s_undefinedDistance;

    /// <summary>
    /// True until Recalculate runs. Set by Invalidate and by both constructors, so the first read
    /// of any cached getter triggers a full recalculation.
    /// </summary>
    private bool _isDirty;
    private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle _fontStyle;
    private PointF _centroid;
    private float _averageHeight;
    private PointF _position;
    private float _fillRatio;
    /// <summary>
    /// Reused by SortElements, so every call returns the same instance and replaces what an earlier
    /// caller got.
    /// </summary>
    private ElementSelection _sortedSelection;
    private ElementStore _store;

    internal ElementGroup()
    {
        this._isDirty = true;
        this._store = new ElementStore();
    }

    /// <summary>
    /// Items go through AddElement one at a time, so each gets this group as parent and each
    /// addition invalidates the group again.
    /// </summary>
    internal ElementGroup(ArrayList items)
    {
        this._isDirty = true;
        this._store = new ElementStore();
        foreach (ILayoutItem item in items)
        {
            this.AddElement(item);
        }
    }

    /// <summary>
    /// Stores the item, makes this group its parent, then clears the cached values. This
    /// implementation returns true in every case.
    /// </summary>
    internal virtual bool AddElement(ILayoutItem item)
    {
        this._store.Add(item);
        item.SetParent(this);
        this.Invalidate();
        return true;
    }

    /// <summary>
    /// Enumerating the source group resets that group's cursor. The items are re-parented to this
    /// group but stay in the source store.
    /// </summary>
    internal void AppendGroup(ElementGroup group)
    {
        foreach (Element element in group)
        {
            this.AddElement(element.GetItem());
        }
    }

    /// <summary>
    /// Returns the raw stored items in row-major order, row 0 first, not Element wrappers.
    /// </summary>
    internal ArrayList FlattenElements()
    {
        ArrayList result = new ArrayList();
        for (int row = 0; row < this._store.RowCount(); row++)
        {
            for (int column = 0; column < this._store.GetRow(row).Count; column++)
            {
                result.Add(this._store.GetRow(row)[column]);
            }
        }
        return result;
    }

    /// <summary>
    /// Resets the cached font style at once and leaves the other cached values to be rebuilt lazily
    /// on the next getter read.
    /// </summary>
    internal override void Invalidate()
    {
        this._fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        this._isDirty = true;
        base.Invalidate();
    }

    /// <summary>
    /// Draws a 2-unit horizontal marker line starting at the group's Position, then renders each
    /// child in enumeration order.
    /// </summary>
    internal override void Render(DrawingContext context)
    {
        PointF end = new PointF(this.Position.X + 2f, this.Position.Y);
        LineElement marker = LineElement.Create(this.Position, end);
        marker.SetStyle(new StyleValue(Color.Marker));
        context.Draw((IDrawable)marker);
        foreach (Element element in this)
        {
            element.GetItem().Render(context);
        }
    }

    internal ElementSelection SortElements(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum dimension, bool ascending)
    {
        // On reuse the old entries are cleared before refilling. Without that, a second call would
        // hold every element twice.
        if (this._sortedSelection != null)
        {
            this._sortedSelection.Clear();
            this._sortedSelection.Sort(dimension, ascending);
        }
        else
        {
            this._sortedSelection = new ElementSelection(dimension, ascending);
        }
        // Wraps every row/column slot as an Element that refers back to the store, then sorts them
        // all at once.
        for (int row = 0; row < this.ChildCount; row++)
        {
            for (int column = 0; column < this._store.GetRow(row).Count; column++)
            {
                this._sortedSelection.Add(new Element(row, column, this._store));
            }
        }
        this._sortedSelection.Sort(dimension, ascending);
        return this._sortedSelection;
    }

    /// <summary>
    /// Adds the whole list to the store before setting parents and invalidates only once. Compare
    /// AddElement, which invalidates per item.
    /// </summary>
    internal virtual void AddElements(ArrayList items)
    {
        this._store.AddRange(items);
        foreach (ILayoutItem item in items)
        {
            item.SetParent(this);
        }
        this.Invalidate();
    }

    /// <summary>
    /// True as soon as any direct child is an ILayoutBox. Nested groups are not searched.
    /// </summary>
    internal bool HasSpecialChild()
    {
        bool found = false;
        foreach (Element element in this)
        {
            if (element.GetItem() is ILayoutBox)
            {
                found = true;
                break;
            }
        }
        return found;
    }

    /// <summary>
    /// Removes the item from the store only. Its parent reference is left as it was.
    /// </summary>
    internal void RemoveElement(ILayoutItem item)
    {
        this._store.Remove(item);
        this.Invalidate();
    }

    void IElementCursor.ResetCursor()
    {
        this._store.ResetCursor();
    }

    public override void ClearLayout()
    {
        this._store.ResetCursor();
    }

    bool IElementCursor.HasMoreRows()
    {
        return this._store.HasMoreRows();
    }

    bool IElementCursor.MoveNextElement()
    {
        return this._store.MoveNext();
    }

    /// <summary>
    /// Moves the cursor forward. If a move fails while the store still reports more rows, it tries
    /// again, so empty rows are skipped. Returns false only when no row remains.
    /// </summary>
    public override bool ReadNextElement()
    {
        bool moved = this._store.MoveNext();
        while (!moved && this._store.HasMoreRows())
        {
            moved = this._store.MoveNext();
        }
        return moved;
    }

    /// <summary>
    /// Resets the shared store cursor and returns this group as the cursor, so the caller starts
    /// from the first element.
    /// </summary>
    internal IElementCursor Rewind()
    {
        IElementCursor cursor = this;
        cursor.ResetCursor();
        return cursor;
    }

    /// <summary>
    /// Returns this object after Reset. Every enumeration of a group therefore shares one cursor,
    /// and nested foreach loops over the same group interfere with each other.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        IEnumerator enumerator = this;
        enumerator.Reset();
        return enumerator;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((ILayoutItem)this).GetEnumerator();
    }

    internal bool HasElements()
    {
        return this._store.HasElements();
    }

    internal ElementSelection SelectInRect(RectangleF area)
    {
        return this.SelectIntersecting(area, true);
    }

    /// <summary>
    /// Uses the size test with threshold 2: an element is taken only if its intersection with area
    /// is wider than 2 and taller than 2. For example, a 3x1 overlap is skipped. Taken items move
    /// into a new FlowElementGroup and are removed here, then Arrange tidies the remaining rows.
    /// </summary>
    internal FlowElementGroup CollectInRect(RectangleF area)
    {
        ElementSelection selection = this.SelectMatching(area, 2f, false);
        FlowElementGroup group = new FlowElementGroup();
        foreach (Element element in selection)
        {
            ((ElementGroup)group).AddElement(element.GetItem());
            element.Remove();
        }
        this.Arrange();
        return group;
    }

    /// <summary>
    /// Returns null for an empty rectangle. Otherwise it returns every element whose bounds meet
    /// area, and with requireInside set only those that the geometry helper reports as inside it.
    /// </summary>
    internal ElementSelection SelectIntersecting(RectangleF area, bool requireInside)
    {
        if (area.IsEmpty)
        {
            return null;
        }
        ElementSelection result = new ElementSelection();
        // Saved and restored around the foreach so that a caller in the middle of walking this
        // group keeps its position.
        this._store.SaveCursor();
        foreach (Element element in this)
        {
            RectangleF overlap = RectangleF.Intersect(element.GetItem().Bounds, area);
            if (overlap.IsEmpty)
            {
                continue;
            }
            if (!requireInside || GeometryHelper.IsInside(element.GetItem().Bounds, area))
            {
                result.Add(element);
            }
        }
        this._store.RestoreCursor();
        return result;
    }

    internal ElementSelection SelectWithinMargin(RectangleF area, float margin)
    {
        return this.SelectMatching(area, margin, true);
    }

    /// <summary>
    /// Recurses into nested groups so the result holds only leaf elements. A matching nested group
    /// is replaced by its own matching children.
    /// </summary>
    internal ElementSelection SelectWithTolerance(RectangleF area, float margin)
    {
        ElementSelection result = new ElementSelection();
        ElementSelection selection = this.SelectWithinMargin(area, margin);
        foreach (Element element in selection)
        {
            if (element.GetItem() is ElementGroup)
            {
                result.AddRange(((ElementGroup)element.GetItem()).SelectWithTolerance(area, margin));
                continue;
            }
            result.Add(element);
        }
        return result;
    }

    /// <summary>
    /// Returns null for an empty area. Elements that do not touch area are always skipped. The rest
    /// are tested either by overlap share (byOverlap) or by intersection size.
    /// </summary>
    internal ElementSelection SelectMatching(RectangleF area, float threshold, bool byOverlap)
    {
        if (area.IsEmpty)
        {
            return null;
        }
        ElementSelection result = new ElementSelection();
        this._store.SaveCursor();
        foreach (Element element in this)
        {
            RectangleF overlap = RectangleF.Intersect(element.GetItem().Bounds, area);
            if (overlap.IsEmpty)
            {
                continue;
            }
            bool matches = byOverlap
                ? IsSignificantOverlap(element, threshold, overlap, area)
                : ExceedsSize(threshold, overlap);
            if (matches)
            {
                result.Add(element);
            }
        }
        this._store.RestoreCursor();
        return result;
    }

    /// <summary>
    /// Passes if the intersection covers more than threshold of area. For example, a 100-unit area
    /// with 30 units of overlap passes at threshold 0.25, since 0.3 &gt; 0.25. Failing that, it
    /// tries the helper's overlap and coverage ratios first with the element bounds against area,
    /// then with area against the element bounds. Each of these requires an overlap ratio of
    /// exactly 1 and a coverage ratio above threshold.
    /// </summary>
    private static bool IsSignificantOverlap(Element element, float threshold, RectangleF overlap, RectangleF area)
    {
        if (GeometryHelper.Area(overlap) / GeometryHelper.Area(area) > threshold)
        {
            return true;
        }
        if (GeometryHelper.OverlapRatio(element.GetItem().Bounds, area) == 1f && GeometryHelper.CoverageRatio(element.GetItem().Bounds, area) > threshold)
        {
            return true;
        }
        if (GeometryHelper.OverlapRatio(area, element.GetItem().Bounds) != 1f)
        {
            return false;
        }
        return GeometryHelper.CoverageRatio(area, element.GetItem().Bounds) > threshold;
    }

    /// <summary>
    /// Both sides must exceed threshold. A width above threshold with a height equal to it fails.
    /// </summary>
    private static bool ExceedsSize(float threshold, RectangleF bounds)
    {
        if (bounds.Width > threshold)
        {
            return bounds.Height > threshold;
        }
        return false;
    }

    /// <summary>
    /// Walks backward (toward row 0), stops at the first row that gives matches, and skips rows
    /// that are not aligned instead of stopping there.
    /// </summary>
    internal ElementSelection SelectNonOverlapping(Element anchor, float primaryTolerance, float secondaryTolerance)
    {
        bool forward = false;
        bool firstOnly = true;
        return this.CollectAdjacent(anchor.Row(), anchor.Column(), primaryTolerance, secondaryTolerance, forward, firstOnly);
    }

    /// <summary>
    /// Same backward, first-row-only walk as SelectNonOverlapping, but the walk ends at the first
    /// row that is not aligned with the anchor's row.
    /// </summary>
    internal ElementSelection SelectNonOverlappingAll(Element anchor, float primaryTolerance, float secondaryTolerance)
    {
        bool forward = false;
        bool firstOnly = true;
        return this.CollectAdjacent(anchor.Row(), anchor.Column(), primaryTolerance, secondaryTolerance, forward, firstOnly, true);
    }

    /// <summary>
    /// Walks forward and stops at the first row with matches. A forward walk always ends at a row
    /// that is not aligned, whatever the stop flag says.
    /// </summary>
    internal ElementSelection SelectOverlapping(Element anchor, float primaryTolerance, float secondaryTolerance)
    {
        bool forward = true;
        bool firstOnly = true;
        return this.CollectAdjacent(anchor.Row(), anchor.Column(), primaryTolerance, secondaryTolerance, forward, firstOnly, true);
    }

    internal ElementSelection SelectContained(Element anchor, float primaryTolerance, float secondaryTolerance)
    {
        bool forward = true;
        bool firstOnly = true;
        return this.CollectAdjacent(anchor.Row(), anchor.Column(), primaryTolerance, secondaryTolerance, forward, firstOnly);
    }

    /// <summary>
    /// Collects matches from every aligned row after the anchor, then inserts nearby items from the
    /// anchor's own row, skipping the anchor itself.
    /// </summary>
    internal ElementSelection SelectByColumns(Element anchor, float primaryTolerance, float secondaryTolerance)
    {
        bool forward = true;
        bool firstOnly = false;
        ElementSelection result = this.CollectAdjacent(anchor.Row(), anchor.Column(), primaryTolerance, secondaryTolerance, forward, firstOnly);
        ArrayList indices = this.FindNearbyIndices(anchor.GetItem(), this[anchor.Row()], secondaryTolerance, primaryTolerance);
        foreach (int index in indices)
        {
            if (index == anchor.Column())
            {
                continue;
            }
            result.Insert(new Element(anchor.Row(), index, this._store));
        }
        return result;
    }

    /// <summary>
    /// Same as SelectByColumns but walks backward toward row 0. Rows that are not aligned are
    /// skipped, not treated as an end.
    /// </summary>
    internal ElementSelection SelectByRows(Element anchor, float primaryTolerance, float secondaryTolerance)
    {
        bool forward = false;
        bool firstOnly = false;
        ElementSelection result = this.CollectAdjacent(anchor.Row(), anchor.Column(), primaryTolerance, secondaryTolerance, forward, firstOnly);
        ArrayList indices = this.FindNearbyIndices(anchor.GetItem(), this[anchor.Row()], secondaryTolerance, primaryTolerance);
        foreach (int index in indices)
        {
            if (index == anchor.Column())
            {
                continue;
            }
            result.Insert(new Element(anchor.Row(), index, this._store));
        }
        return result;
    }

    internal ElementSelection SelectRowsStrict(Element anchor, float primaryTolerance, float secondaryTolerance)
    {
        bool alignRight = true;
        bool firstOnly = false;
        ElementSelection result = this.CollectAligned(anchor.Row(), anchor.Column(), primaryTolerance, secondaryTolerance, alignRight, firstOnly);
        return result;
    }

    internal ElementSelection SelectColumnsStrict(Element anchor, float primaryTolerance, float secondaryTolerance)
    {
        bool alignRight = false;
        bool firstOnly = false;
        ElementSelection result = this.CollectAligned(anchor.Row(), anchor.Column(), primaryTolerance, secondaryTolerance, alignRight, firstOnly);
        return result;
    }

    /// <summary>
    /// Arranges nested groups first so that their entry counts are current. A nested group left
    /// with no entries is removed from this group. Then the base invalidation runs and the store's
    /// own Arrange result is returned.
    /// </summary>
    internal virtual bool Arrange()
    {
        foreach (Element element in this)
        {
            if (element.GetItem() is ElementGroup)
            {
                ElementGroup group = (ElementGroup)element.GetItem();
                group.Arrange();
                if (group.NestedElementCount == 0)
                {
                    element.Remove();
                }
            }
        }
        base.Invalidate();
        return this._store.Arrange();
    }

    internal Element CreateEntry(int row, int column)
    {
        return new Element(row, column, this._store);
    }

    internal void Flush()
    {
        this._store.Flush();
    }

    /// <summary>
    /// True when the store has no rows or every row has zero items.
    /// </summary>
    internal bool AllChildrenEmpty()
    {
        bool allEmpty = true;
        for (int row = 0; row < this._store.RowCount(); row++)
        {
            if (this[row].Count() != 0)
            {
                allEmpty = false;
                break;
            }
        }
        return allEmpty;
    }

    internal void InsertElement(ILayoutItem item)
    {
        this._store.Insert(item);
    }

    /// <summary>
    /// Compacts this group's store, then hands this group to the parent group's InsertElement. The
    /// parent must be an ElementGroup for the cast to hold.
    /// </summary>
    private void RefreshInParent()
    {
        this._store.Compact();
        if (this.Parent != null)
        {
            ((ElementGroup)this.Parent).InsertElement(this);
        }
    }

    /// <summary>
    /// Undefined for an empty sequence. Otherwise it is the first item's style if all items match,
    /// and Mixed from the first item that differs.
    /// </summary>
    internal static LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle ComputeFontStyle(IEnumerable elements)
    {
        LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        bool first = true;
        foreach (Element element in elements)
        {
            if (first)
            {
                style = element.GetItem().FontStyle;
                first = false;
                continue;
            }
            if (style != element.GetItem().FontStyle)
            {
                style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
                break;
            }
        }
        return style;
    }

    /// <summary>
    /// Unweighted mean of the items' centroids. An empty sequence gives 0/0, which is NaN in float
    /// arithmetic.
    /// </summary>
    internal static PointF ComputeCentroid(IEnumerable elements)
    {
        float sumX = 0f;
        float sumY = 0f;
        float count = 0f;
        foreach (Element element in elements)
        {
            ILayoutItem item = element.GetItem();
            sumX += item.Centroid.X;
            sumY += item.Centroid.Y;
            count += 1f;
        }
        return new PointF(sumX / count, sumY / count);
    }

    /// <summary>
    /// Mean of item heights. With no items this is a float division by an int zero, which yields
    /// NaN.
    /// </summary>
    internal static float ComputeAverageHeight(IEnumerable elements)
    {
        float total = 0f;
        int count = 0;
        foreach (Element element in elements)
        {
            ILayoutItem item = element.GetItem();
            total += item.Height;
            count++;
        }
        return total / count;
    }

    /// <summary>
    /// A SolidElement counts its full bounds area. Other items count their area times their own
    /// FillRatio. For example, a 10x2 solid item and a 10x2 item with fill 0.5 in a 10x4 group give
    /// (20 + 10) / 40 = 0.75. A zero group area returns 0.
    /// </summary>
    internal static float ComputeFillRatio(IEnumerable elements, float width, float height)
    {
        float filled = 0f;
        foreach (Element element in elements)
        {
            ILayoutItem item = element.GetItem();
            if (!(item is SolidElement))
            {
                filled = filled + item.FillRatio * item.Bounds.Width * item.Bounds.Height;
                continue;
            }
            filled = filled + item.Bounds.Width * item.Bounds.Height;
        }
        if (width * height != 0f)
        {
            return filled / (width * height);
        }
        return 0f;
    }

    /// <summary>
    /// Scans every row from 0, skipping the anchor and blank items, and keeps candidates the helper
    /// reports as aligned with the anchor. The two tolerances play no part here.
    /// </summary>
    private ElementSelection CollectAligned(int row, int column, float primaryTolerance, float secondaryTolerance, bool alignRight, bool firstOnly)
    {
        ElementSelection result = new ElementSelection();
        ILayoutItem anchor = this[row].GetItem(column);
        bool found = false;
        for (int currentRow = 0; currentRow < this.ChildCount; currentRow++)
        {
            bool more = this._store.GetRow(currentRow).Count != 0;
            int currentColumn = 0;
            while (more)
            {
                if (currentRow == row && currentColumn == column)
                {
                    // Moves past the anchor slot. The row continues only if another column exists.
                    more = currentColumn + 1 < this._store.GetRow(currentRow).Count;
                    currentColumn++;
                    continue;
                }
                ILayoutItem candidate = this[currentRow].GetItem(currentColumn);
                if (!(candidate is BlankElement))
                {
                    // With alignRight, the scan of a row ends at the first candidate whose right
                    // edge goes past the anchor's right edge.
                    more = !alignRight || candidate.Bounds.Right <= anchor.Bounds.Right;
                    if (more)
                    {
                        bool aligned = GeometryHelper.IsAligned(anchor, candidate);
                        // Without alignRight, a candidate also needs its left edge at or right of
                        // the anchor's left edge.
                        bool inRange = alignRight || candidate.Bounds.Left >= anchor.Bounds.Left;
                        if (aligned && inRange)
                        {
                            result.Add(new Element(currentRow, currentColumn, this._store));
                            found = true;
                            if (firstOnly)
                            {
                                break;
                            }
                        }
                    }
                }
                more = more && currentColumn + 1 < this._store.GetRow(currentRow).Count;
                currentColumn++;
            }
            // The inner break leaves only the current row, so this return stops the scan of later
            // rows in firstOnly mode.
            if (found && firstOnly)
            {
                return result;
            }
        }
        return result;
    }

    private ElementSelection CollectAdjacent(int row, int column, float primaryTolerance, float secondaryTolerance, bool forward, bool firstOnly)
    {
        return this.CollectAdjacent(row, column, primaryTolerance, secondaryTolerance, forward, firstOnly, false);
    }

    /// <summary>
    /// Steps row by row away from the anchor's row, down when forward and up otherwise, and skips
    /// rows with no items or empty bounds. Each aligned row adds the indices that FindNearbyIndices
    /// returns. Rows with no nearby items do not stop the walk. With firstOnly set, the walk stops
    /// after the first row that added anything.
    /// </summary>
    private ElementSelection CollectAdjacent(int row, int column, float primaryTolerance, float secondaryTolerance, bool forward, bool firstOnly, bool stopAtMisalignment)
    {
        ElementSelection result = new ElementSelection();
        ILayoutItem anchor = this[row].GetItem(column);
        int currentRow = row;
        ElementRow anchorRow = this[row];
        while (true)
        {
            if (forward)
            {
                currentRow++;
                if (currentRow >= this.ChildCount)
                {
                    break;
                }
            }
            else
            {
                currentRow--;
                if (currentRow < 0)
                {
                    break;
                }
            }
            ElementRow current = this[currentRow];
            if (current.Count() == 0)
            {
                continue;
            }
            RectangleF bounds = current.GetBounds();
            if (bounds.IsEmpty)
            {
                continue;
            }
            if (!GeometryHelper.RowsAligned(anchorRow, current))
            {
                if (forward || stopAtMisalignment)
                {
                    break;
                }
                continue;
            }
            // Argument order matters: secondaryTolerance becomes the horizontal limit and
            // primaryTolerance the vertical limit.
            ArrayList indices = this.FindNearbyIndices(anchor, current, secondaryTolerance, primaryTolerance);
            if (indices.Count == 0)
            {
                continue;
            }
            foreach (int index in indices)
            {
                result.Add(new Element(currentRow, index, this._store));
            }
            if (firstOnly)
            {
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Blank items are ignored. A candidate must lie vertically within verticalLimit, and must also
    /// overlap the anchor or lie horizontally within horizontalLimit. Both comparisons are strict,
    /// and a NaN gap fails them.
    /// </summary>
    private ArrayList FindNearbyIndices(ILayoutItem anchor, ElementRow row, float horizontalLimit, float verticalLimit)
    {
        ArrayList result = new ArrayList();
        for (int index = 0; index < row.Count(); index++)
        {
            ILayoutItem candidate = row.GetItem(index);
            if (candidate is BlankElement)
            {
                continue;
            }
            if (!(GeometryHelper.VerticalGap(anchor, candidate) < verticalLimit))
            {
                continue;
            }
            if (GeometryHelper.Overlaps(anchor, candidate) || GeometryHelper.HorizontalGap(anchor, candidate) < horizontalLimit)
            {
                result.Add(index);
            }
        }
        return result;
    }

    /// <summary>
    /// The flag is cleared first because UpdateFillRatio reads Bounds, and Bounds would otherwise
    /// call Recalculate again without end. The cursor is saved because the Update steps enumerate
    /// this group.
    /// </summary>
    private void Recalculate()
    {
        this._isDirty = false;
        if (!this.AllChildrenEmpty())
        {
            this._store.SaveCursor();
            this.RefreshInParent();
            this.UpdateCentroid();
            this.UpdateHeight();
            this.UpdatePosition();
            this.UpdateFillRatio();
            this.UpdateFontStyle();
            this._store.RestoreCursor();
        }
        else
        {
            // An all-empty group gets zero or Undefined values instead of running the averages,
            // which would divide by zero.
            this._centroid = default(PointF);
            this._averageHeight = 0f;
            this._position = default(PointF);
            this._fillRatio = 0f;
            this._fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
    }

    private void UpdateCentroid()
    {
        this._centroid = ComputeCentroid((IEnumerable)this);
    }

    private void UpdateHeight()
    {
        this._averageHeight = ComputeAverageHeight((IEnumerable)this);
    }

    /// <summary>
    /// Position is the Position of the first item in the first row. It throws when that row is
    /// missing or empty, which Recalculate avoids only when row 0 holds an item.
    /// </summary>
    private void UpdatePosition()
    {
        if (this._store.RowCount() != 0 && this._store.GetRow(0).Count != 0)
        {
            this._position = ((ILayoutItem)this._store.GetRow(0)[0]).Position;
        }
        else
        {
            throw new InvalidOperationException("");
        }
    }

    private void UpdateFillRatio()
    {
        this._fillRatio = ComputeFillRatio((IEnumerable)this, this.Bounds.Width, this.Bounds.Height);
    }

    private void UpdateFontStyle()
    {
        this._fontStyle = ComputeFontStyle((IEnumerable)this);
    }

    internal int ChildCount
    {
        get
        {
            return this._store.RowCount();
        }
    }

    /// <summary>
    /// Each read wraps the store's row in a new ElementRow. Assigning a row replaces the stored
    /// list with the row's ArrayList form.
    /// </summary>
    internal ElementRow this[int index]
    {
        get
        {
            return new ElementRow(this._store.GetRow(index));
        }
        set
        {
            this._store.SetRow(index, value.ToArrayList());
        }
    }

    /// <summary>
    /// Reading Bounds may trigger Recalculate for the other cached values, but the bounds
    /// themselves are computed from the store on every read. Assignments are ignored.
    /// </summary>
    internal override RectangleF Bounds
    {
        get
        {
            if (this._isDirty)
            {
                this.Recalculate();
            }
            return this._store.ComputeBounds();
        }
        set
        {
        }
    }

    /// <summary>
    /// Concatenates the item texts of each row and ends every row, the last included, with CRLF.
    /// </summary>
    internal override string CombinedText
    {
        get
        {
            StringBuilder builder = new StringBuilder();
            for (int row = 0; row < this._store.RowCount(); row++)
            {
                foreach (ILayoutItem item in this._store.GetRow(row))
                {
                    builder.Append(item.CombinedText);
                }
                builder.Append("\r\n");
            }
            return builder.ToString();
        }
    }

    /// <summary>
    /// Takes the first item of row 0, so the store must hold at least one item there.
    /// </summary>
    internal override RectangleF FirstBounds
    {
        get
        {
            ArrayList firstRow = this._store.GetRow(0);
            return (firstRow[0] as ILayoutItem).FirstBounds;
        }
    }

    internal override PointF Centroid
    {
        get
        {
            if (this._isDirty)
            {
                this.Recalculate();
            }
            return this._centroid;
        }
    }

    internal override float Height
    {
        get
        {
            if (this._isDirty)
            {
                this.Recalculate();
            }
            return this._averageHeight;
        }
    }

    /// <summary>
    /// An assigned Position lasts only until the next invalidation, when Recalculate overwrites it
    /// from the first item.
    /// </summary>
    internal override PointF Position
    {
        get
        {
            if (this._isDirty)
            {
                this.Recalculate();
            }
            return this._position;
        }
        set
        {
            this._position = value;
        }
    }

    internal override float FillRatio
    {
        get
        {
            if (this._isDirty)
            {
                this.Recalculate();
            }
            return this._fillRatio;
        }
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyle
    {
        get
        {
            if (this._isDirty)
            {
                this.Recalculate();
            }
            return this._fontStyle;
        }
    }

    internal double TotalMagnitude
    {
        get
        {
            return this._store.TotalMagnitude();
        }
    }

    Element IElementCursor.CurrentElement
    {
        get
        {
            return this._store.CurrentElement();
        }
    }

    public override object CurrentItem
    {
        get
        {
            return this._store.CurrentElement();
        }
    }

    /// <summary>
    /// Counts the items in this group's rows only, without descending into nested groups. Arrange
    /// uses a zero count to drop empty nested groups.
    /// </summary>
    internal int NestedElementCount
    {
        get
        {
            int total = 0;
            for (int row = 0; row < this._store.RowCount(); row++)
            {
                total += this._store.GetRow(row).Count;
            }
            return total;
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
    /// Compares rows by absolute width but records the row's own width. A group with no rows
    /// returns 0 instead of negative infinity.
    /// </summary>
    internal override float LargestChildWidth
    {
        get
        {
            float largest = float.NegativeInfinity;
            for (int row = 0; row < this.ChildCount; row++)
            {
                if (!(largest < Math.Abs(this[row].GetWidth())))
                {
                    continue;
                }
                largest = this[row].GetWidth();
            }
            if (largest == float.NegativeInfinity)
            {
                return 0f;
            }
            return largest;
        }
    }

    /// <summary>
    /// The shared Text when every item's text equals the first item's. On the first difference, or
    /// for an all-empty group, the result is the initial empty text.
    /// </summary>
    internal override string Text
    {
        get
        {
            string text = "";
            if (!this.AllChildrenEmpty())
            {
                text = this[0].GetItem(0).Text;
                foreach (Element element in this)
                {
                    string itemText = element.GetItem().Text;
                    if (text != itemText)
                    {
                        text = "";
                        break;
                    }
                }
            }
            return text;
        }
    }

    /// <summary>
    /// Mean of the per-row average sizes, divided by the number of rows, empty rows included. For
    /// example, rows averaging 4 and 6 give 5. It returns 0 when every row is empty.
    /// </summary>
    internal override float AverageChildSize
    {
        get
        {
            float total = 0f;
            for (int row = 0; row < this.ChildCount; row++)
            {
                total += this[row].GetAverageSize();
            }
            if (!this.AllChildrenEmpty())
            {
                return total / this.ChildCount;
            }
            return 0f;
        }
    }

    internal override bool IsVisible
    {
        get
        {
            return true;
        }
    }

    static ElementGroup()
    {
        s_undefinedIndex = -1;
        s_undefinedDistance = float.PositiveInfinity;
    }
}
