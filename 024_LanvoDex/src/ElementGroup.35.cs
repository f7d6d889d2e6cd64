/*
 * Treats a set of page elements as one element by keeping them in rows inside an ElementStore and
 * deriving its own bounds, centroid, weight, anchor, fill ratio and style from them. Those derived
 * values are cached and recomputed lazily by Recalculate whenever isDirty is set, and every
 * mutation calls Invalidate to set it. The group is its own enumerator: foreach over it resets and
 * walks the store's shared row/item cursor. Methods that enumerate while a caller may already be
 * enumerating save and restore that cursor with PushCursor/PopCursor. Selection, layout and
 * neighbour searches return ElementPosition values that address cells by row and column in the
 * same store.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

/// <summary>
/// Row and column indices handed out in ElementPosition values point into the live store, so they
/// become stale once rows are added, removed, normalized or compacted.
/// </summary>
internal class ElementGroup : Element, IElementCursor, IEnumerator, IEnumerable
{
    /// <summary>
    /// Sentinel values assigned in the static constructor: -1 and positive infinity.
    /// </summary>
    private static int noIndex;
    private static float noLimit;

    /// <summary>
    /// True when the cached centroid, weight, anchor, fill ratio and style must be rebuilt before
    /// the next read. It starts true, so the first read of any of them triggers Recalculate.
    /// </summary>
    private bool isDirty;
    private FontStyle style;
    private PointF centroid;
    private float weight;
    private PointF anchor;
    private float fillRatio;
    /// <summary>
    /// Cached result of Sort. It is reused across calls, so every call returns the same instance.
    /// </summary>
    private ElementCollection sorted;
    private ElementStore store;

    internal ElementGroup()
    {
        this.isDirty = true;
        this.store = new ElementStore();
    }

    /// <summary>
    /// Each element goes through Add, so its parent is set and the group is invalidated once per
    /// element.
    /// </summary>
    internal ElementGroup(ArrayList elements)
    {
        this.isDirty = true;
        this.store = new ElementStore();
        foreach (Element element in elements)
        {
            this.Add(element);
        }
    }

    /// <summary>
    /// Always returns true. The parent link is set and the caches are invalidated after the store
    /// holds the element, so a later read recalculates with it included.
    /// </summary>
    internal virtual bool Add(Element element)
    {
        this.store.Add(element);
        element.SetParent(this);
        this.Invalidate();
        return true;
    }

    /// <summary>
    /// Enumerates the other group, which resets and advances that group's own cursor.
    /// </summary>
    internal void AddAll(ElementGroup group)
    {
        foreach (ElementPosition position in group)
        {
            this.Add(position.Element);
        }
    }

    /// <summary>
    /// Copies the elements row by row, left to right. Nested groups are added as single entries and
    /// are not expanded.
    /// </summary>
    internal ArrayList Flatten()
    {
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < this.store.RowCount; i++)
        {
            for (int j = 0; j < this.store.GetRow(i).Count; j++)
            {
                arrayList.Add(this.store.GetRow(i)[j]);
            }
        }
        return arrayList;
    }

    /// <summary>
    /// Clearing style here as well as setting isDirty means a stale style is never returned even
    /// before Recalculate runs.
    /// </summary>
    internal override void Invalidate()
    {
        this.style = FontStyle.Undefined;
        this.isDirty = true;
        base.Invalidate();
    }

    /// <summary>
    /// Reading Anchor may trigger Recalculate. The marker is a red segment running 2 units right
    /// from the anchor, for example from (10,5) to (12,5). It is drawn before the children, so the
    /// children render over it.
    /// </summary>
    internal override void Render(RenderTarget target)
    {
        PointF start = this.Anchor;
        PointF location = new PointF(start.X + 2f, this.Anchor.Y);
        TextSegment segment = TextSegment.Create(this.Anchor, location);
        segment.SetStyle(new ElementStyle(ColorRgb.Red));
        target.Draw(segment);
        foreach (ElementPosition position in this)
        {
            position.Element.Render(target);
        }
    }

    /// <summary>
    /// When the cached collection already exists, it is reset and re-sorted before new positions
    /// for every cell are added, and then it is sorted again. A caller keeping an earlier result
    /// will see it change on the next call.
    /// </summary>
    internal ElementCollection Sort(PageElementSortDimensionEnum dimension, bool ascending)
    {
        if (this.sorted != null)
        {
            this.sorted.Reset();
            this.sorted.Sort(dimension, ascending);
        }
        else
        {
            this.sorted = new ElementCollection(dimension, ascending);
        }
        for (int i = 0; i < this.ChildCount; i++)
        {
            for (int j = 0; j < this.store.GetRow(i).Count; j++)
            {
                this.sorted.Add(new ElementPosition(i, j, this.store));
            }
        }
        this.sorted.Sort(dimension, ascending);
        return this.sorted;
    }

    /// <summary>
    /// The elements are stored first, then each one gets its parent. The group is invalidated once
    /// for the whole batch rather than once per element.
    /// </summary>
    internal virtual void AddRange(ArrayList elements)
    {
        this.store.AddRange(elements);
        foreach (Element element in elements)
        {
            element.SetParent(this);
        }
        this.Invalidate();
    }

    /// <summary>
    /// Only direct children are tested, and the scan stops at the first ITextElement. A nested
    /// group counts only if it implements that interface itself.
    /// </summary>
    internal bool ContainsTextElement()
    {
        bool result = false;
        foreach (ElementPosition position in this)
        {
            if (position.Element is ITextElement)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// The cached values are invalidated so the next read reflects the removal.
    /// </summary>
    internal void Remove(Element element)
    {
        this.store.Remove(element);
        this.Invalidate();
    }

    void IElementCursor.Reset()
    {
        this.store.Reset();
    }

    /// <summary>
    /// Delegates to the store's Reset, the same call used by the explicit cursor Reset.
    /// </summary>
    public override void Clear()
    {
        this.store.Reset();
    }

    bool IElementCursor.MoveNextRow()
    {
        return this.store.MoveNextRow();
    }

    bool IElementCursor.MoveNextItem()
    {
        return this.store.MoveNextItem();
    }

    /// <summary>
    /// Tries the next item in the current row. When the row is exhausted, it moves row by row until
    /// one yields an item, so empty rows are skipped. It returns false only after the last row.
    /// </summary>
    public override bool AdvanceCursor()
    {
        bool moved = this.store.MoveNextItem();
        while (!moved && this.store.MoveNextRow())
        {
            moved = this.store.MoveNextItem();
        }
        return moved;
    }

    /// <summary>
    /// The returned cursor is the group itself, so it shares position with any foreach running over
    /// this group.
    /// </summary>
    internal IElementCursor ResetCursor()
    {
        IElementCursor cursor = this;
        cursor.Reset();
        return cursor;
    }

    /// <summary>
    /// Returns this rather than a new enumerator, after resetting it. Two enumerations of the same
    /// group share a single position, which is why the selection methods bracket their loops with
    /// PushCursor/PopCursor.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        IEnumerator enumerator = this;
        enumerator.Reset();
        return enumerator;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    internal bool IsPopulated()
    {
        return this.store.IsPopulated();
    }

    internal ElementCollection SelectIntersecting(RectangleF area)
    {
        return this.SelectIntersectingElements(area, true);
    }

    /// <summary>
    /// Takes every element whose overlap with the area is wider and taller than 2 (the non-coverage
    /// test). Each one is moved into the new layout and removed from this group. Nested groups left
    /// empty are then pruned. For example, an overlap of 3 by 1.5 is not taken.
    /// </summary>
    internal ElementCollection3 ToSpanLayout(RectangleF area)
    {
        // A null result (empty area) is replaced by an empty collection, so the loop simply does
        // nothing.
        ElementCollection selection = this.SelectWithTolerance(area, 2f, false) ?? new ElementCollection();
        ElementCollection3 layout = new ElementCollection3();
        foreach (ElementPosition position in selection)
        {
            layout.Add(position.Element);
            position.Remove();
        }
        this.PruneEmptyGroups();
        return layout;
    }

    /// <summary>
    /// Returns null for an empty area rather than an empty collection, so callers must handle both.
    /// An element qualifies when its bounds and the area have a non-empty RectangleF intersection.
    /// With checkIntersection it must also pass Geometry.Intersects.
    /// </summary>
    internal ElementCollection SelectIntersectingElements(RectangleF area, bool checkIntersection)
    {
        ElementCollection result;
        if (area.IsEmpty)
        {
            result = null;
        }
        else
        {
            ElementCollection collection = new ElementCollection();
            // Saves the shared cursor, because the foreach below resets it and a caller may be in
            // the middle of enumerating this group.
            this.store.PushCursor();
            foreach (ElementPosition position in this)
            {
                RectangleF rectangleF = RectangleF.Intersect(position.Element.Bounds, area);
                if (!rectangleF.IsEmpty)
                {
                    if (!checkIntersection || Geometry.Intersects(position.Element.Bounds, area))
                    {
                        collection.Add(position);
                    }
                }
            }
            this.store.PopCursor();
            result = collection;
        }
        return result;
    }

    internal ElementCollection SelectWithTolerance(RectangleF area, float tolerance)
    {
        return this.SelectWithTolerance(area, tolerance, true);
    }

    /// <summary>
    /// Recurses into nested groups that pass the tolerance test and collects their qualifying leaf
    /// positions. The nested group itself is never added, so the result holds only non-group
    /// elements.
    /// </summary>
    internal ElementCollection SelectCovering(RectangleF area, float tolerance)
    {
        ElementCollection collection = new ElementCollection();
        ElementCollection selection = this.SelectWithTolerance(area, tolerance) ?? new ElementCollection();
        foreach (ElementPosition position in selection)
        {
            if (position.Element is ElementGroup)
            {
                collection.AddRange((position.Element as ElementGroup).SelectCovering(area, tolerance));
            }
            else
            {
                collection.Add(position);
            }
        }
        return collection;
    }

    /// <summary>
    /// Returns null for an empty area. useCoverage picks the area-based IsSignificantOverlap test.
    /// Otherwise ExceedsTolerance requires the overlap to be strictly wider and taller than
    /// tolerance.
    /// </summary>
    internal ElementCollection SelectWithTolerance(RectangleF area, float tolerance, bool useCoverage)
    {
        ElementCollection result;
        if (area.IsEmpty)
        {
            result = null;
        }
        else
        {
            ElementCollection collection = new ElementCollection();
            this.store.PushCursor();
            foreach (ElementPosition position in this)
            {
                RectangleF rectangleF = RectangleF.Intersect(position.Element.Bounds, area);
                if (!rectangleF.IsEmpty)
                {
                    if (useCoverage
                        ? ElementGroup.IsSignificantOverlap(position, tolerance, rectangleF, area)
                        : ElementGroup.ExceedsTolerance(tolerance, rectangleF))
                    {
                        collection.Add(position);
                    }
                }
            }
            this.store.PopCursor();
            result = collection;
        }
        return result;
    }

    /// <summary>
    /// The first test compares the overlap's area with the query area's. For example, a 5x4 overlap
    /// in a 10x10 area gives 0.2, which passes for tolerance 0.1. The other two tests apply
    /// Geometry.Containment and Geometry.Coverage in both argument orders, and each needs
    /// Containment to be exactly 1 and Coverage above tolerance.
    /// </summary>
    private static bool IsSignificantOverlap(ElementPosition position, float tolerance, RectangleF overlap, RectangleF area)
    {
        if (Geometry.Area(overlap) / Geometry.Area(area) > tolerance)
        {
            return true;
        }
        RectangleF bounds = position.Element.Bounds;
        if (Geometry.Containment(bounds, area) == 1f && Geometry.Coverage(bounds, area) > tolerance)
        {
            return true;
        }
        if (Geometry.Containment(area, bounds) != 1f)
        {
            return false;
        }
        return Geometry.Coverage(area, bounds) > tolerance;
    }

    /// <summary>
    /// Both dimensions must strictly exceed tolerance. For example, with tolerance 2, an overlap of
    /// 2 by 10 fails.
    /// </summary>
    private static bool ExceedsTolerance(float tolerance, RectangleF overlap)
    {
        return overlap.Width > tolerance && overlap.Height > tolerance;
    }

    /// <summary>
    /// The Layout methods differ only in the flags they pass. Horizontal and Vertical search
    /// earlier rows and stop at the first row with neighbours. Vertical also stops at the first
    /// non-overlapping row.
    /// </summary>
    internal ElementCollection LayoutHorizontal(ElementPosition position, float verticalTolerance, float horizontalTolerance)
    {
        bool forward = false;
        bool stopAtFirstMatch = true;
        return this.CollectFromAdjacentRows(position.Row, position.Column, verticalTolerance, horizontalTolerance, forward, stopAtFirstMatch);
    }

    internal ElementCollection LayoutVertical(ElementPosition position, float verticalTolerance, float horizontalTolerance)
    {
        bool forward = false;
        bool stopAtFirstMatch = true;
        return this.CollectFromAdjacentRows(position.Row, position.Column, verticalTolerance, horizontalTolerance, forward, stopAtFirstMatch, true);
    }

    /// <summary>
    /// Centered and Justified search later rows and stop at the first row with neighbours. Forward
    /// searches always stop at the first row that does not overlap the origin's row.
    /// </summary>
    internal ElementCollection LayoutCentered(ElementPosition position, float verticalTolerance, float horizontalTolerance)
    {
        bool forward = true;
        bool stopAtFirstMatch = true;
        return this.CollectFromAdjacentRows(position.Row, position.Column, verticalTolerance, horizontalTolerance, forward, stopAtFirstMatch, true);
    }

    internal ElementCollection LayoutJustified(ElementPosition position, float verticalTolerance, float horizontalTolerance)
    {
        bool forward = true;
        bool stopAtFirstMatch = true;
        return this.CollectFromAdjacentRows(position.Row, position.Column, verticalTolerance, horizontalTolerance, forward, stopAtFirstMatch);
    }

    /// <summary>
    /// Collects neighbours from every later overlapping row, then prepends neighbours found in the
    /// origin's own row. The origin's own column is excluded, because FindNeighbours would
    /// otherwise match the origin itself.
    /// </summary>
    internal ElementCollection LayoutWrapped(ElementPosition position, float verticalTolerance, float horizontalTolerance)
    {
        bool forward = true;
        bool stopAtFirstMatch = false;
        ElementCollection collection = this.CollectFromAdjacentRows(position.Row, position.Column, verticalTolerance, horizontalTolerance, forward, stopAtFirstMatch);
        ArrayList arrayList = this.FindNeighbours(position.Element, this[position.Row], horizontalTolerance, verticalTolerance);
        foreach (int index in arrayList)
        {
            if (index != position.Column)
            {
                collection.Prepend(new ElementPosition(position.Row, index, this.store));
            }
        }
        return collection;
    }

    /// <summary>
    /// Same as LayoutWrapped but searches earlier rows. Backward searches without stopAtMisaligned
    /// skip non-overlapping rows instead of stopping at them.
    /// </summary>
    internal ElementCollection LayoutFlow(ElementPosition position, float verticalTolerance, float horizontalTolerance)
    {
        bool forward = false;
        bool stopAtFirstMatch = false;
        ElementCollection collection = this.CollectFromAdjacentRows(position.Row, position.Column, verticalTolerance, horizontalTolerance, forward, stopAtFirstMatch);
        ArrayList arrayList = this.FindNeighbours(position.Element, this[position.Row], horizontalTolerance, verticalTolerance);
        foreach (int index in arrayList)
        {
            if (index != position.Column)
            {
                collection.Prepend(new ElementPosition(position.Row, index, this.store));
            }
        }
        return collection;
    }

    /// <summary>
    /// With limitToRightEdge, each row's scan ends at the first non-spacer candidate whose right
    /// edge passes the origin's right edge.
    /// </summary>
    internal ElementCollection LayoutAlignedStart(ElementPosition position, float verticalTolerance, float horizontalTolerance)
    {
        bool limitToRightEdge = true;
        bool stopAtFirstMatch = false;
        return this.FindAlignedElements(position.Row, position.Column, verticalTolerance, horizontalTolerance, limitToRightEdge, stopAtFirstMatch);
    }

    /// <summary>
    /// Without the right-edge limit, every row is scanned fully and candidates must instead start
    /// at or after the origin's left edge.
    /// </summary>
    internal ElementCollection LayoutCompact(ElementPosition position, float verticalTolerance, float horizontalTolerance)
    {
        bool limitToRightEdge = false;
        bool stopAtFirstMatch = false;
        return this.FindAlignedElements(position.Row, position.Column, verticalTolerance, horizontalTolerance, limitToRightEdge, stopAtFirstMatch);
    }

    /// <summary>
    /// Depth first: each nested group is pruned before its own element count is checked, so a group
    /// that holds only empty groups is removed too. Removal happens through the position during
    /// enumeration. The result is whatever the store's Normalize returns.
    /// </summary>
    internal virtual bool PruneEmptyGroups()
    {
        foreach (ElementPosition position in this)
        {
            if (position.Element is ElementGroup)
            {
                ElementGroup group = (ElementGroup)position.Element;
                group.PruneEmptyGroups();
                if (group.NestedCount == 0)
                {
                    position.Remove();
                }
            }
        }
        base.Invalidate();
        return this.store.Normalize();
    }

    internal ElementPosition CreatePlacement(int row, int column)
    {
        return new ElementPosition(row, column, this.store);
    }

    internal void Compact()
    {
        this.store.Compact();
    }

    /// <summary>
    /// Returns true when no row holds any element, including when there are no rows at all, not
    /// when just one row is empty.
    /// </summary>
    internal bool HasEmptyChild()
    {
        bool result = true;
        for (int i = 0; i < this.store.RowCount; i++)
        {
            if (this[i].Count != 0)
            {
                result = false;
                break;
            }
        }
        return result;
    }

    internal void Append(Element element)
    {
        this.store.Append(element);
    }

    /// <summary>
    /// Rebuilds the store's row structure and then appends this group to its parent, which is cast
    /// to ElementGroup.
    /// </summary>
    private void Restructure()
    {
        this.store.Restructure();
        if (this.Parent != null)
        {
            (this.Parent as ElementGroup).Append(this);
        }
    }

    /// <summary>
    /// The first element's style is taken. Any later difference yields Mixed and stops the scan,
    /// and an empty sequence yields Undefined. For example, Bold, Bold, Italic gives Mixed.
    /// </summary>
    internal static FontStyle ResolveFontStyle(IEnumerable positions)
    {
        FontStyle fontStyle = FontStyle.Undefined;
        bool flag = true;
        foreach (ElementPosition position in positions)
        {
            if (!flag && fontStyle != position.Element.Style)
            {
                fontStyle = FontStyle.Mixed;
                break;
            }
            fontStyle = position.Element.Style;
            flag = false;
        }
        return fontStyle;
    }

    /// <summary>
    /// Averages the element centroids. For example, (0,0) and (4,2) give (2,1). An empty sequence
    /// divides 0 by 0, giving NaN coordinates.
    /// </summary>
    internal static PointF AverageCenter(IEnumerable positions)
    {
        float num = 0f;
        float num2 = 0f;
        float num3 = 0f;
        foreach (ElementPosition position in positions)
        {
            Element element = position.Element;
            num += element.Centroid.X;
            num2 += element.Centroid.Y;
            num3 += 1f;
        }
        return new PointF(num / num3, num2 / num3);
    }

    /// <summary>
    /// Mean of the element weights. An empty sequence gives NaN.
    /// </summary>
    internal static float AverageExtent(IEnumerable positions)
    {
        float num = 0f;
        float num2 = 0f;
        foreach (ElementPosition position in positions)
        {
            Element element = position.Element;
            num += element.Weight;
            num2 += 1f;
        }
        return num / num2;
    }

    /// <summary>
    /// Images count their full bounds area, while other elements count only their FillRatio share.
    /// For example, two 10x10 text elements with fill 0.5 give 100, which over a 20x10 region is
    /// 0.5. A zero-area region returns 0 rather than dividing.
    /// </summary>
    internal static float CoverageRatio(IEnumerable positions, float width, float height)
    {
        float num = 0f;
        foreach (ElementPosition position in positions)
        {
            Element element = position.Element;
            if (element is IImageElement)
            {
                num += element.Bounds.Width * element.Bounds.Height;
            }
            else
            {
                num += element.FillRatio * element.Bounds.Width * element.Bounds.Height;
            }
        }
        if (width * height != 0f)
        {
            return num / (width * height);
        }
        return 0f;
    }

    /// <summary>
    /// Scans every row in order and skips the origin cell and spacer elements. more controls
    /// whether the current row continues. It is recomputed after each candidate so the loop leaves
    /// the row at its last column or when the right-edge limit fails.
    /// </summary>
    private ElementCollection FindAlignedElements(int row, int column, float verticalTolerance, float horizontalTolerance, bool limitToRightEdge, bool stopAtFirstMatch)
    {
        ElementCollection collection = new ElementCollection();
        Element origin = this[row].ElementAt(column);
        for (int i = 0; i < this.ChildCount; i++)
        {
            bool more = this.store.GetRow(i).Count != 0;
            int j = 0;
            while (more)
            {
                // The origin is skipped without testing, but the row continues only if there is
                // another column.
                if (i == row && j == column)
                {
                    more = j + 1 < this.store.GetRow(i).Count;
                    j++;
                    continue;
                }
                Element candidate = this[i].ElementAt(j);
                if (!(candidate is SpacerElement))
                {
                    more = !limitToRightEdge || candidate.Bounds.Right <= origin.Bounds.Right;
                    if (more)
                    {
                        bool aligned = Geometry.IsAligned(origin, candidate);
                        // When the right-edge limit is off, candidates must start at or right of
                        // the origin's left edge. When it is on, this test always passes.
                        bool afterStart = limitToRightEdge || candidate.Bounds.Left >= origin.Bounds.Left;
                        if (aligned && afterStart)
                        {
                            collection.Add(new ElementPosition(i, j, this.store));
                            if (stopAtFirstMatch)
                            {
                                return collection;
                            }
                        }
                    }
                }
                more = more && j + 1 < this.store.GetRow(i).Count;
                j++;
            }
        }
        return collection;
    }

    private ElementCollection CollectFromAdjacentRows(int row, int column, float verticalTolerance, float horizontalTolerance, bool forward, bool stopAtFirstMatch)
    {
        return this.CollectFromAdjacentRows(row, column, verticalTolerance, horizontalTolerance, forward, stopAtFirstMatch, false);
    }

    /// <summary>
    /// Walks rows one step at a time away from the origin's row, up when forward is false and down
    /// when it is true. Empty rows and rows with empty bounds are skipped without ending the walk.
    /// </summary>
    private ElementCollection CollectFromAdjacentRows(int row, int column, float verticalTolerance, float horizontalTolerance, bool forward, bool stopAtFirstMatch, bool stopAtMisaligned)
    {
        ElementCollection collection = new ElementCollection();
        Element origin = this[row].ElementAt(column);
        int i = row;
        ElementCollection2 originRow = this[row];
        bool keepGoing = true;
        while (keepGoing)
        {
            if (forward)
            {
                i++;
            }
            else
            {
                i--;
            }
            // The walk ends at either end of the store, so the origin row itself is never searched
            // here.
            if (forward ? i >= this.ChildCount : i < 0)
            {
                break;
            }
            ElementCollection2 candidateRow = this[i];
            if (candidateRow.Count == 0 || candidateRow.Bounds.IsEmpty)
            {
                continue;
            }
            // Only rows that Geometry.RowsOverlap accepts against the origin's row are searched
            // for neighbours.
            if (Geometry.RowsOverlap(originRow, candidateRow))
            {
                ArrayList arrayList = this.FindNeighbours(origin, candidateRow, horizontalTolerance, verticalTolerance);
                if (arrayList.Count != 0)
                {
                    foreach (int index in arrayList)
                    {
                        collection.Add(new ElementPosition(i, index, this.store));
                    }
                    if (stopAtFirstMatch)
                    {
                        keepGoing = false;
                    }
                }
            }
            else if (forward || stopAtMisaligned)
            {
                keepGoing = false;
            }
        }
        return collection;
    }

    /// <summary>
    /// Returns column indices, not elements, and spacers are never matched. A candidate must be
    /// within the vertical tolerance and either overlap the origin or lie within the horizontal
    /// tolerance.
    /// </summary>
    private ArrayList FindNeighbours(Element origin, ElementCollection2 row, float horizontalTolerance, float verticalTolerance)
    {
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < row.Count; i++)
        {
            Element candidate = row.ElementAt(i);
            if (!(candidate is SpacerElement))
            {
                if (Geometry.VerticalGap(origin, candidate) < verticalTolerance
                    && (Geometry.Overlaps(origin, candidate) || Geometry.HorizontalGap(origin, candidate) < horizontalTolerance))
                {
                    arrayList.Add(i);
                }
            }
        }
        return arrayList;
    }

    /// <summary>
    /// isDirty is cleared before the updates because UpdateFillRatio reads Bounds, which would
    /// otherwise call Recalculate again. When no row holds an element, all cached values are zeroed
    /// instead, so UpdateAnchor is never reached with an empty store from here.
    /// </summary>
    private void Recalculate()
    {
        this.isDirty = false;
        if (!this.HasEmptyChild())
        {
            // The updates enumerate the group and move the shared cursor, so the caller's position
            // is saved and restored around them.
            this.store.PushCursor();
            this.Restructure();
            this.UpdateCentroid();
            this.UpdateWeight();
            this.UpdateAnchor();
            this.UpdateFillRatio();
            this.UpdateStyle();
            this.store.PopCursor();
        }
        else
        {
            this.centroid = default(PointF);
            this.weight = 0f;
            this.anchor = default(PointF);
            this.fillRatio = 0f;
            this.style = FontStyle.Undefined;
        }
    }

    private void UpdateCentroid()
    {
        this.centroid = ElementGroup.AverageCenter(this);
    }

    private void UpdateWeight()
    {
        this.weight = ElementGroup.AverageExtent(this);
    }

    /// <summary>
    /// Uses the anchor of the first element in the first non-empty row. It throws when every row is
    /// empty.
    /// </summary>
    private void UpdateAnchor()
    {
        int row = 0;
        while (row < this.store.RowCount && this.store.GetRow(row).Count == 0)
        {
            row++;
        }
        if (row == this.store.RowCount)
        {
            throw new InvalidOperationException();
        }
        this.anchor = ((Element)this.store.GetRow(row)[0]).Anchor;
    }

    private void UpdateFillRatio()
    {
        // Reads this.Bounds, which returns the store's bounds without recursing because isDirty is
        // already false.
        this.fillRatio = ElementGroup.CoverageRatio(this, this.Bounds.Width, this.Bounds.Height);
    }

    private void UpdateStyle()
    {
        this.style = ElementGroup.ResolveFontStyle(this);
    }

    internal int ChildCount
    {
        get
        {
            return this.store.RowCount;
        }
    }

    /// <summary>
    /// The getter wraps the row in a new ElementCollection2 on each call. The setter replaces the
    /// whole row with the collection's contents.
    /// </summary>
    internal ElementCollection2 this[int index]
    {
        get
        {
            return new ElementCollection2(this.store.GetRow(index));
        }
        set
        {
            this.store.SetRow(index, value.ToArrayList());
        }
    }

    /// <summary>
    /// Brings the caches up to date first, but the rectangle itself comes from the store.
    /// </summary>
    internal override RectangleF Bounds
    {
        get
        {
            if (this.isDirty)
            {
                this.Recalculate();
            }
            return this.store.Bounds;
        }
    }

    /// <summary>
    /// Joins each row's element texts with no separator and ends every row, including empty and
    /// last rows, with a newline. For example, rows [a,b] and [c] give "ab\nc\n".
    /// </summary>
    internal override string Text
    {
        get
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < this.store.RowCount; i++)
            {
                ArrayList arrayList = this.store.GetRow(i);
                foreach (Element element in arrayList)
                {
                    stringBuilder.Append(element.Text);
                }
                stringBuilder.Append('\n');
            }
            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// Taken from the first element of row 0. Assigning a value has no effect.
    /// </summary>
    internal override RectangleF Frame
    {
        get
        {
            ArrayList arrayList = this.store.GetRow(0);
            return (arrayList[0] as Element).Frame;
        }
        set
        {
        }
    }

    internal override PointF Centroid
    {
        get
        {
            if (this.isDirty)
            {
                this.Recalculate();
            }
            return this.centroid;
        }
    }

    internal override float Weight
    {
        get
        {
            if (this.isDirty)
            {
                this.Recalculate();
            }
            return this.weight;
        }
    }

    /// <summary>
    /// The setter writes the cache without clearing isDirty, so while the group is dirty the next
    /// read recalculates and overwrites the assigned anchor.
    /// </summary>
    internal override PointF Anchor
    {
        get
        {
            if (this.isDirty)
            {
                this.Recalculate();
            }
            return this.anchor;
        }
        set
        {
            this.anchor = value;
        }
    }

    internal override float FillRatio
    {
        get
        {
            if (this.isDirty)
            {
                this.Recalculate();
            }
            return this.fillRatio;
        }
    }

    internal override FontStyle Style
    {
        get
        {
            if (this.isDirty)
            {
                this.Recalculate();
            }
            return this.style;
        }
    }

    internal double Density
    {
        get
        {
            return this.store.Density;
        }
    }

    ElementPosition IElementCursor.Current
    {
        get
        {
            return this.store.Current;
        }
    }

    public override object Current
    {
        get
        {
            return this.store.Current;
        }
    }

    /// <summary>
    /// Counts the elements in all rows. A nested group counts as one, whatever it contains.
    /// </summary>
    internal int NestedCount
    {
        get
        {
            int num = 0;
            for (int i = 0; i < this.store.RowCount; i++)
            {
                num += this.store.GetRow(i).Count;
            }
            return num;
        }
    }

    internal override bool IsLeaf
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Checks each row's MaxExtent by absolute value. A group with no rows returns 0 instead of
    /// negative infinity.
    /// </summary>
    internal override float MaxExtent
    {
        get
        {
            float num = float.NegativeInfinity;
            int num2 = 0;
            while (num2 < this.ChildCount)
            {
                if (num < Math.Abs(this[num2].MaxExtent))
                {
                    num = this[num2].MaxExtent;
                }
                num2++;
            }
            if (num == float.NegativeInfinity)
            {
                return 0f;
            }
            return num;
        }
    }

    /// <summary>
    /// Returns the shared name when every element has the same one. It returns an empty string when
    /// names differ or no row holds an element. The empty-store check guarantees the search for a
    /// non-empty row finds one.
    /// </summary>
    internal override string Name
    {
        get
        {
            string text = "";
            if (this.HasEmptyChild())
            {
                return text;
            }
            int first = 0;
            while (this[first].Count == 0)
            {
                first++;
            }
            text = this[first].ElementAt(0).Name;
            foreach (ElementPosition position in this)
            {
                if (text != position.Element.Name)
                {
                    text = "";
                    break;
                }
            }
            return text;
        }
    }

    /// <summary>
    /// Averages the per-row MeanExtent over all rows, empty ones included. For example, rows with
    /// 4, 2 and an empty row yielding 0 give 2. A store with no elements returns 0.
    /// </summary>
    internal override float MeanExtent
    {
        get
        {
            if (this.HasEmptyChild())
            {
                return 0f;
            }
            float num = 0f;
            for (int i = 0; i < this.ChildCount; i++)
            {
                num += this[i].MeanExtent;
            }
            return num / (float)this.ChildCount;
        }
    }

    internal override bool IsContainer
    {
        get
        {
            return true;
        }
    }

    static ElementGroup()
    {
        ElementGroup.noIndex = -1;
        ElementGroup.noLimit = float.PositiveInfinity;
    }
}
