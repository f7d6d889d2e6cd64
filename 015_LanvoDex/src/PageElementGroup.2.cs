/*
 * Holds page elements arranged as lines in an ElementStore, and is both the container and the one
 * cursor used to walk them. Adding or removing elements marks the layout dirty. The derived values
 * (centroid, average height, anchor, coverage, text style) are rebuilt by Recompute on the first
 * property read after that. Every foreach over the group uses the store's single cursor.
 * GetEnumerator and Rewind reset it, and the region queries save and restore it around their
 * loops. Queries return ElementLine collections of ElementSlot references (line, index, store), so
 * callers can remove the referenced elements through the slot.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class PageElementGroup
  : PageElementBase, IElementIterator, IEnumerator, IEnumerable
{
    internal static int NoIndex;
    internal static float Unbounded;

    /// <summary>
    /// Dirty flag: while true, every cached getter below calls Recompute before answering. It
    /// starts true, so the first read always computes.
    /// </summary>
    private bool m_fReset;
    private FontStyle m_FontStyle;
    /// <summary>
    /// Cached results written only by Recompute, which also sets them to defaults when the group
    /// holds no elements.
    /// </summary>
    private PointF m_CentralLocation;
    private float m_HeightAverage;
    private PointF m_XY;
    private float m_Coverage;
    /// <summary>
    /// Reused by BuildLines: later calls clear and refill this same instance, so a result returned
    /// earlier changes under its holder.
    /// </summary>
    private ElementLine m_Lines;
    /// <summary>
    /// Stores the elements line by line and keeps the cursor that MoveNext, Current and the
    /// IElementIterator members drive.
    /// </summary>
    private ElementStore m_listOfPageElements;

    /// <summary>
    /// Sets the sentinel values once per type: NoIndex to -1 and Unbounded to positive infinity.
    /// </summary>
    static PageElementGroup()
    {
        NoIndex = -1;
        Unbounded = float.PositiveInfinity;
    }

    internal PageElementGroup()
    {
        m_fReset = true;
        m_listOfPageElements = new ElementStore();
    }

    /// <summary>
    /// Adds each element through AddElement, so each one gets this group as parent; an entry that
    /// is not a PageElementBase makes the foreach cast throw.
    /// </summary>
    internal PageElementGroup(ArrayList elements)
    {
        m_fReset = true;
        m_listOfPageElements = new ElementStore();
        foreach (PageElementBase element in elements)
        {
            AddElement(element);
        }
    }

    /// <summary>
    /// Appends to the store, sets the parent and marks the layout dirty; the result is true in
    /// every case here.
    /// </summary>
    internal virtual bool AddElement(PageElementBase element)
    {
        m_listOfPageElements.Add(element);
        element.SetParent(this);
        InvalidateLayout();
        return true;
    }

    /// <summary>
    /// Enumerating the other group resets and moves that group's own cursor, because it serves as
    /// its own enumerator.
    /// </summary>
    internal void AppendGroup(PageElementGroup group)
    {
        foreach (ElementSlot slot in group)
        {
            AddElement(slot.Element);
        }
    }

    /// <summary>
    /// Flattens the lines in line order, then index order, using indices so the store cursor is not
    /// moved.
    /// </summary>
    internal ArrayList ToElementList()
    {
        ArrayList list = new ArrayList();
        for (int line = 0; line < m_listOfPageElements.LineCount(); line++)
        {
            for (int index = 0; index < m_listOfPageElements.GetLine(line).Count; index++)
            {
                list.Add(m_listOfPageElements.GetLine(line)[index]);
            }
        }
        return list;
    }

    /// <summary>
    /// Clears the cached style and sets the dirty flag, so the next read of any cached property
    /// runs Recompute.
    /// </summary>
    internal override void InvalidateLayout()
    {
        m_FontStyle = FontStyle.Undefined;
        m_fReset = true;
        base.InvalidateLayout();
    }

    /// <summary>
    /// Emits a short marker key running 2 units right of the anchor, then renders the children in
    /// cursor order; reading Anchor may run Recompute first.
    /// </summary>
    internal override void Render(RenderContext context)
    {
        PointF end = new PointF(Anchor.X + 2f, Anchor.Y);
        ElementKey key = ElementKey.FromPoints(Anchor, end);
        key.AddDecoration(new ElementDecoration(DecorationKind.Marker));
        context.Add(key);
        foreach (ElementSlot slot in this)
        {
            slot.Element.Render(context);
        }
    }

    /// <summary>
    /// The first call creates the ElementLine with the given ordering; later calls clear and
    /// re-sort the existing one. A slot is then added for every element of every line.
    /// </summary>
    internal ElementLine BuildLines(PageElementSortDimensionEnum dimension, bool addOnce)
    {
        if (m_Lines == null)
        {
            m_Lines = new ElementLine(dimension, addOnce);
        }
        else
        {
            m_Lines.Clear();
            m_Lines.Sort(dimension, addOnce);
        }
        for (int line = 0; line < Count; line++)
        {
            for (int index = 0; index < m_listOfPageElements.GetLine(line).Count; index++)
            {
                m_Lines.Add(new ElementSlot(line, index, m_listOfPageElements));
            }
        }
        // Sorting runs again after all slots are added, so the result is ordered by the requested
        // dimension.
        m_Lines.Sort(dimension, addOnce);
        return m_Lines;
    }

    /// <summary>
    /// Unlike the constructor's loop, this adds all elements in one range and invalidates the
    /// layout once instead of per element.
    /// </summary>
    internal virtual void AddElements(ArrayList elements)
    {
        m_listOfPageElements.AddRange(elements);
        foreach (PageElementBase element in elements)
        {
            element.SetParent(this);
        }
        InvalidateLayout();
    }

    /// <summary>
    /// Stops at the first AtomicElement, which leaves the shared cursor at that element rather than
    /// at the end.
    /// </summary>
    internal bool HasAtomicElement()
    {
        bool found = false;
        foreach (ElementSlot slot in this)
        {
            if (slot.Element is AtomicElement)
            {
                found = true;
                break;
            }
        }
        return found;
    }

    /// <summary>
    /// Removes the element from the store and marks the layout dirty.
    /// </summary>
    internal void RemoveElement(PageElementBase element)
    {
        m_listOfPageElements.Remove(element);
        InvalidateLayout();
    }

    #region IElementIterator API

    void IElementIterator.Restart()
    {
        m_listOfPageElements.Reset();
    }

    bool IElementIterator.NextLine()
    {
        return m_listOfPageElements.NextLine();
    }

    bool IElementIterator.NextInLine()
    {
        return m_listOfPageElements.NextInLine();
    }

    ElementSlot IElementIterator.CurrentSlot
    {
        get { return m_listOfPageElements.CurrentSlot(); }
    }

    #endregion

    #region IEnumerator API

    /// <summary>
    /// The name notwithstanding, only the store cursor is reset; no element is removed.
    /// </summary>
    public override void ClearElements()
    {
        m_listOfPageElements.Reset();
    }

    public override bool MoveNext()
    {
        bool moved = m_listOfPageElements.NextInLine();
        while (!moved && m_listOfPageElements.NextLine())
        {
            moved = m_listOfPageElements.NextInLine();
        }
        return moved;
    }

    public override object Current
    {
        get { return m_listOfPageElements.CurrentSlot(); }
    }

    #endregion

    /// <summary>
    /// Returns this object, not a separate iterator, so two walks over the same group share one
    /// position.
    /// </summary>
    internal IElementIterator Rewind()
    {
        IElementIterator iterator = this;
        iterator.Restart();
        return iterator;
    }

    /// <summary>
    /// Also returns this object after a reset, so a nested foreach over the same group moves the
    /// outer loop's position.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        IEnumerator enumerator = this;
        enumerator.Reset();
        return enumerator;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    internal bool HasNoElements()
    {
        return m_listOfPageElements.IsEmpty();
    }

    /// <summary>
    /// Keeps only elements that overlap the area and lie inside it; the result is null for an empty
    /// area.
    /// </summary>
    internal ElementLine LayoutWithin(RectangleF area)
    {
        return IntersectLines(area, true);
    }

    /// <summary>
    /// Uses the non-strict test with threshold 2. An element qualifies when its overlap with the
    /// area is more than 2 units wide and more than 2 high. Each one found is moved into a new
    /// block and removed from this group, and emptied subgroups are pruned afterwards.
    /// </summary>
    internal PageElementBlock CollectLayout(RectangleF area)
    {
        ElementLine lines = ComputeLines(area, 2f, false);
        PageElementBlock block = new PageElementBlock();
        foreach (ElementSlot slot in lines)
        {
            block.AddElement(slot.Element);
            slot.Remove();
        }
        PruneEmptyGroups();
        return block;
    }

    internal ElementLine IntersectLines(RectangleF area, bool requireInside)
    {
        if (area.IsEmpty)
            return null;

        ElementLine lines = new ElementLine();
        // The loop below moves the shared cursor, so the caller's position is saved here and
        // restored before returning.
        m_listOfPageElements.SavePosition();
        foreach (ElementSlot slot in this)
        {
            // RectangleF.Intersect yields an empty rectangle when the two do not meet, so those
            // elements are skipped.
            RectangleF overlap = RectangleF.Intersect(slot.Element.Bounds, area);
            if (overlap.IsEmpty)
                continue;
            if (requireInside && !FloatMath.IsInside(slot.Element.Bounds, area))
                continue;
            lines.Add(slot);
        }
        m_listOfPageElements.RestorePosition();
        return lines;
    }

    internal ElementLine FitLines(RectangleF area, float threshold)
    {
        return ComputeLines(area, threshold, true);
    }

    /// <summary>
    /// Recurses into each fitting subgroup with the same area and threshold, replacing the subgroup
    /// by its own fitting leaves. The result can therefore hold slots that point into different
    /// stores.
    /// </summary>
    internal ElementLine BreakLines(RectangleF area, float threshold)
    {
        ElementLine result = new ElementLine();
        ElementLine lines = FitLines(area, threshold);
        foreach (ElementSlot slot in lines)
        {
            PageElementGroup group = slot.Element as PageElementGroup;
            if (group != null)
            {
                result.AddRange(group.BreakLines(area, threshold));
            }
            else
            {
                result.Add(slot);
            }
        }
        return result;
    }

    /// <summary>
    /// In strict mode the threshold is a ratio tested by IsSignificantOverlap. Otherwise it is an
    /// absolute size that the overlap must exceed in both width and height. The result is null for
    /// an empty area.
    /// </summary>
    internal ElementLine ComputeLines(RectangleF area, float threshold, bool strict)
    {
        if (area.IsEmpty)
            return null;

        ElementLine lines = new ElementLine();
        m_listOfPageElements.SavePosition();
        foreach (ElementSlot slot in this)
        {
            RectangleF overlap = RectangleF.Intersect(slot.Element.Bounds, area);
            if (overlap.IsEmpty)
                continue;
            if (strict)
            {
                if (IsSignificantOverlap(slot, threshold, overlap, area))
                    lines.Add(slot);
            }
            else if (IsLargerThan(threshold, overlap))
            {
                lines.Add(slot);
            }
        }
        m_listOfPageElements.RestorePosition();
        return lines;
    }

    /// <summary>
    /// Passes on the first of three tests. The first asks whether the overlap covers more than
    /// threshold of the area. Example: area 100x100 = 10000 and overlap 40x50 = 2000 give 0.2,
    /// which passes at threshold 0.15. The second asks whether OverlapRatio of the bounds to the
    /// area is exactly 1 and IntersectionShare exceeds the threshold. The third is the same test
    /// with the two arguments swapped.
    /// </summary>
    private static bool IsSignificantOverlap(ElementSlot slot, float threshold, RectangleF overlap, RectangleF area)
    {
        if (FloatMath.Area(overlap) / FloatMath.Area(area) > threshold)
            return true;
        if (FloatMath.OverlapRatio(slot.Element.Bounds, area) == 1f &&
            FloatMath.IntersectionShare(slot.Element.Bounds, area) > threshold)
            return true;
        if (FloatMath.OverlapRatio(area, slot.Element.Bounds) != 1f)
            return false;
        return FloatMath.IntersectionShare(area, slot.Element.Bounds) > threshold;
    }

    /// <summary>
    /// Both sides must be strictly larger. Example at size 2: 3x5 passes, 3x2 fails.
    /// </summary>
    private static bool IsLargerThan(float size, RectangleF rectangle)
    {
        if (rectangle.Width > size)
            return rectangle.Height > size;
        return false;
    }

    /// <summary>
    /// Searches upward and stops after the first line that yields matches.
    /// </summary>
    internal ElementLine LayoutStart(ElementSlot slot, float verticalLimit, float horizontalLimit)
    {
        bool downward = false;
        bool firstOnly = true;
        return CollectAdjacent(slot.LineIndex, slot.Position, verticalLimit, horizontalLimit, downward, firstOnly);
    }

    /// <summary>
    /// Same as LayoutStart, but a non-adjacent line ends the upward search instead of being
    /// skipped.
    /// </summary>
    internal ElementLine LayoutCentered(ElementSlot slot, float verticalLimit, float horizontalLimit)
    {
        bool downward = false;
        bool firstOnly = true;
        return CollectAdjacent(slot.LineIndex, slot.Position, verticalLimit, horizontalLimit, downward, firstOnly, true);
    }

    /// <summary>
    /// Searches downward and takes the first matching line; stopAtGap changes nothing here, because
    /// a downward search already stops at a gap.
    /// </summary>
    internal ElementLine LayoutJustified(ElementSlot slot, float verticalLimit, float horizontalLimit)
    {
        bool downward = true;
        bool firstOnly = true;
        return CollectAdjacent(slot.LineIndex, slot.Position, verticalLimit, horizontalLimit, downward, firstOnly, true);
    }

    internal ElementLine LayoutEnd(ElementSlot slot, float verticalLimit, float horizontalLimit)
    {
        bool downward = true;
        bool firstOnly = true;
        return CollectAdjacent(slot.LineIndex, slot.Position, verticalLimit, horizontalLimit, downward, firstOnly);
    }

    /// <summary>
    /// Collects every matching line below, then adds near elements from the slot's own line except
    /// the slot itself.
    /// </summary>
    internal ElementLine LayoutWrapped(ElementSlot slot, float verticalLimit, float horizontalLimit)
    {
        bool downward = true;
        bool firstOnly = false;
        ElementLine lines = CollectAdjacent(slot.LineIndex, slot.Position, verticalLimit, horizontalLimit, downward, firstOnly);
        ArrayList indices = FindNearIndices(slot.Element, this[slot.LineIndex], horizontalLimit, verticalLimit);
        foreach (int index in indices)
        {
            if (index == slot.Position)
                continue;
            lines.Include(new ElementSlot(slot.LineIndex, index, m_listOfPageElements));
        }
        return lines;
    }

    /// <summary>
    /// Same as LayoutWrapped, but the collection runs upward, where non-adjacent lines are skipped
    /// rather than ending the search.
    /// </summary>
    internal ElementLine LayoutFlow(ElementSlot slot, float verticalLimit, float horizontalLimit)
    {
        bool downward = false;
        bool firstOnly = false;
        ElementLine lines = CollectAdjacent(slot.LineIndex, slot.Position, verticalLimit, horizontalLimit, downward, firstOnly);
        ArrayList indices = FindNearIndices(slot.Element, this[slot.LineIndex], horizontalLimit, verticalLimit);
        foreach (int index in indices)
        {
            if (index == slot.Position)
                continue;
            lines.Include(new ElementSlot(slot.LineIndex, index, m_listOfPageElements));
        }
        return lines;
    }

    /// <summary>
    /// Neighbours on the same row whose right edge is not past the reference's right edge.
    /// </summary>
    internal ElementLine LayoutCompact(ElementSlot slot, float verticalLimit, float horizontalLimit)
    {
        bool rightAligned = true;
        bool firstOnly = false;
        ElementLine lines = CollectNeighbours(slot.LineIndex, slot.Position, verticalLimit, horizontalLimit, rightAligned, firstOnly);
        return lines;
    }

    /// <summary>
    /// Neighbours on the same row that start at or right of the reference's left edge.
    /// </summary>
    internal ElementLine LayoutOutline(ElementSlot slot, float verticalLimit, float horizontalLimit)
    {
        bool rightAligned = false;
        bool firstOnly = false;
        ElementLine lines = CollectNeighbours(slot.LineIndex, slot.Position, verticalLimit, horizontalLimit, rightAligned, firstOnly);
        return lines;
    }

    /// <summary>
    /// Prunes nested groups first, so a subgroup left empty by its own pruning is removed too.
    /// Subgroups with zero elements are removed through their slots. The result is whatever the
    /// store's line pruning returns.
    /// </summary>
    internal virtual bool PruneEmptyGroups()
    {
        foreach (ElementSlot slot in this)
        {
            PageElementGroup group = slot.Element as PageElementGroup;
            if (group != null)
            {
                group.PruneEmptyGroups();
                if (group.TotalElementCount == 0)
                    slot.Remove();
            }
        }
        base.InvalidateLayout();
        return m_listOfPageElements.PruneEmptyLines();
    }

    internal ElementSlot CreateSlot(int line, int index)
    {
        return new ElementSlot(line, index, m_listOfPageElements);
    }

    internal void ResetCache()
    {
        m_listOfPageElements.ResetCache();
    }

    /// <summary>
    /// True when every line has no elements, and also when there are no lines at all.
    /// </summary>
    internal bool AllElementsEmpty()
    {
        bool empty = true;
        for (int line = 0; line < m_listOfPageElements.LineCount(); line++)
        {
            if (this[line].Count2 != 0)
            {
                empty = false;
                break;
            }
        }
        return empty;
    }

    /// <summary>
    /// Unlike AddElement, this neither sets the parent nor marks the layout dirty.
    /// </summary>
    internal void AppendElement(PageElementBase element)
    {
        m_listOfPageElements.Append(element);
    }

    /// <summary>
    /// Refreshes the store, then appends this group to its parent's store; a parent that is not a
    /// PageElementGroup makes the cast throw.
    /// </summary>
    private void RefreshParent()
    {
        m_listOfPageElements.Refresh();
        if (Parent != null)
        {
            ((PageElementGroup)Parent).AppendElement(this);
        }
    }

    /// <summary>
    /// Computes text font style.
    /// </summary>
    /// <returns>returns the common font style of the elements, or Mixed if they differ.</returns>
    static internal FontStyle ComputeFontStyle(IEnumerable elements)
    {
        // Empty input yields Undefined. Otherwise the first element's style is kept, and the loop
        // stops at the first element that differs. Example: styles A, A, B give Mixed.
        FontStyle fontStyle = FontStyle.Undefined;
        bool fFirst = true;
        foreach (ElementSlot slot in elements)
        {
            if (fFirst)
            {
                fontStyle = slot.Element.TextStyle;
                fFirst = false;
            }
            else if (fontStyle != slot.Element.TextStyle)
            {
                fontStyle = FontStyle.Mixed;
                break;
            }
        }
        return fontStyle;
    }

    /// <summary>
    /// Computes average location.
    /// </summary>
    /// <returns>returns locations.</returns>
    static internal PointF ComputeCentroid(IEnumerable elements)
    {
        // Sums the centroids and divides by the count. Example: (0,0) and (4,2) give (2,1). With
        // no elements both coordinates become 0/0, which is NaN; Recompute calls this only when
        // some line holds an element.
        float X = 0f, Y = 0f;
        float count = 0f;
        foreach (ElementSlot slot in elements)
        {
            PageElementBase element = slot.Element;
            X += element.Centroid.X;
            Y += element.Centroid.Y;
            count++;
        }
        return new PointF(X / count, Y / count);
    }

    /// <summary>
    /// Computes average height of elements.
    /// </summary>
    /// <returns>returns average height.</returns>
    static internal float ComputeAverageHeight(IEnumerable elements)
    {
        // Example: heights 10 and 14 give 12. An empty input divides 0 by 0 and yields NaN.
        float heightAverage = 0f;
        int length = 0;
        foreach (ElementSlot slot in elements)
        {
            PageElementBase element = slot.Element;
            heightAverage += element.AverageHeight;
            length++;
        }
        return heightAverage / length;
    }

    /// <summary>
    /// Text runs count their full box; other elements are weighted by their own coverage. Example:
    /// in a 100x50 container, a 20x10 run (200) and a 40x25 element with coverage 0.5 (500) give
    /// 700/5000 = 0.14. A zero-area container gives 0.
    /// </summary>
    static internal float ComputeCoverage(IEnumerable elements,
                                          float containerWidth,
                                          float containerHeight)
    {
        float area = 0f;
        foreach (ElementSlot slot in elements)
        {
            PageElementBase element = slot.Element;
            if (element is TextRun)
            {
                area += element.Bounds.Width * element.Bounds.Height;
            }
            else
            {
                area += element.Coverage * element.Bounds.Width * element.Bounds.Height;
            }
        }
        if (containerWidth * containerHeight == 0f)
            return 0f;
        return area / (containerWidth * containerHeight);
    }

    /// <summary>
    /// Scans every line and position, skipping the reference and images, and keeps candidates on
    /// the same row as the reference. The two limits are not consulted here. With firstOnly set, it
    /// returns after the first line that produced a match.
    /// </summary>
    private ElementLine CollectNeighbours(int line, int index, float verticalLimit, float horizontalLimit, bool rightAligned, bool firstOnly)
    {
        ElementLine lines = new ElementLine();
        PageElementBase reference = this[line].GetSpan(index);
        bool found = false;
        for (int dimension = 0; dimension < Count; dimension++)
        {
            bool more = m_listOfPageElements.GetLine(dimension).Count != 0;
            int position = 0;
            while (more)
            {
                if (dimension == line && position == index)
                {
                    more = position + 1 < m_listOfPageElements.GetLine(dimension).Count;
                    position++;
                    continue;
                }

                PageElementBase candidate = this[dimension].GetSpan(position);
                if (!(candidate is ImageElement))
                {
                    // In right-aligned mode, the first candidate reaching past the reference's
                    // right edge ends the scan of that line. The false value skips the test and is
                    // kept by the && below.
                    more = !rightAligned || candidate.Bounds.Right <= reference.Bounds.Right;
                    if (more)
                    {
                        bool sameRow = FloatMath.IsOnSameRow(reference, candidate);
                        // Without right alignment, the left-edge test applies and the line scan
                        // continues past candidates that fail.
                        bool inside = rightAligned || candidate.Bounds.Left >= reference.Bounds.Left;
                        if (sameRow && inside)
                        {
                            lines.Add(new ElementSlot(dimension, position, m_listOfPageElements));
                            found = true;
                            if (firstOnly)
                                break;
                        }
                    }
                }
                more = more && position + 1 < m_listOfPageElements.GetLine(dimension).Count;
                position++;
            }
            if (found && firstOnly)
                return lines;
        }
        return lines;
    }

    private ElementLine CollectAdjacent(int line, int index, float verticalLimit, float horizontalLimit, bool downward, bool firstOnly)
    {
        return CollectAdjacent(line, index, verticalLimit, horizontalLimit, downward, firstOnly, false);
    }

    private ElementLine CollectAdjacent(int line, int index, float verticalLimit, float horizontalLimit, bool downward, bool firstOnly, bool stopAtGap)
    {
        ElementLine lines = new ElementLine();
        PageElementBase reference = this[line].GetSpan(index);
        int current = line;
        LineCollection origin = this[line];
        bool proceed = true;
        while (proceed)
        {
            if (downward)
            {
                current++;
                if (current >= Count)
                {
                    proceed = false;
                    continue;
                }
            }
            else
            {
                current--;
                if (current < 0)
                {
                    proceed = false;
                    continue;
                }
            }

            LineCollection candidate = this[current];
            if (candidate.Count2 == 0)
                continue;
            RectangleF bounds = candidate.Bounds;
            if (bounds.IsEmpty)
                continue;
            if (!FloatMath.LinesAreAdjacent(origin, candidate))
            {
                // Downward, a gap always ends the walk; upward, it ends the walk only when
                // stopAtGap is set, and otherwise the line is skipped.
                if (downward || stopAtGap)
                    proceed = false;
                continue;
            }

            ArrayList indices = FindNearIndices(reference, candidate, horizontalLimit, verticalLimit);
            if (indices.Count == 0)
                continue;
            foreach (int position in indices)
            {
                lines.Add(new ElementSlot(current, position, m_listOfPageElements));
            }
            if (firstOnly)
                proceed = false;
        }
        return lines;
    }

    /// <summary>
    /// Images are skipped. A candidate needs a vertical gap below verticalLimit and must also be
    /// aligned with the reference or lie closer than horizontalLimit across. Example with
    /// verticalLimit 5: a gap of 3 passes, a gap of 5 fails.
    /// </summary>
    private ArrayList FindNearIndices(PageElementBase reference, LineCollection line, float horizontalLimit, float verticalLimit)
    {
        ArrayList indices = new ArrayList();
        for (int index = 0; index < line.Count2; index++)
        {
            PageElementBase candidate = line.GetSpan(index);
            if (candidate is ImageElement)
                continue;
            if (!(FloatMath.VerticalGap(reference, candidate) < verticalLimit))
                continue;
            if (FloatMath.AreAligned(reference, candidate))
            {
                indices.Add(index);
            }
            else if (FloatMath.HorizontalGap(reference, candidate) < horizontalLimit)
            {
                indices.Add(index);
            }
        }
        return indices;
    }

    #region constructor related methods

    /// <summary>
    /// The flag is cleared first, so property reads made while recomputing, such as Bounds in
    /// UpdateCoverage, do not recurse. The cursor is saved because the helpers enumerate this
    /// group. An empty group gets zero values and an Undefined style.
    /// </summary>
    private void Recompute()
    {
        m_fReset = false;
        if (!AllElementsEmpty())
        {
            m_listOfPageElements.SavePosition();
            RefreshParent();
            UpdateCentroid();
            UpdateAverageHeight();
            UpdateAnchor();
            UpdateCoverage();
            UpdateTextStyle();
            m_listOfPageElements.RestorePosition();
            return;
        }
        m_CentralLocation = default(PointF);
        m_HeightAverage = 0f;
        m_XY = default(PointF);
        m_Coverage = 0f;
        m_FontStyle = FontStyle.Undefined;
    }

    private void UpdateCentroid()
    {
        m_CentralLocation = ComputeCentroid((IEnumerable)this);
    }

    private void UpdateAverageHeight()
    {
        m_HeightAverage = ComputeAverageHeight((IEnumerable)this);
    }

    private void UpdateAnchor()
    {
        if (m_listOfPageElements.LineCount() != 0 &&
            m_listOfPageElements.GetLine(0).Count != 0)
        {
            m_XY = ((PageElementBase)m_listOfPageElements.GetLine(0)[0]).Anchor;
            return;
        }
        throw new InvalidOperationException(PdfNamedAction.b("", 12));
    }

    private void UpdateCoverage()
    {
        m_Coverage = ComputeCoverage((IEnumerable)this, Bounds.Width, Bounds.Height);
    }

    private void UpdateTextStyle()
    {
        m_FontStyle = ComputeFontStyle((IEnumerable)this);
    }

    #endregion // constructor related methods

    /// <summary>
    /// Gets count of lines.
    /// </summary>
    internal int Count
    {
        // Number of lines, not elements; TotalElementCount gives the element count.
        get { return m_listOfPageElements.LineCount(); }
    }

    internal LineCollection this[int index]
    {
        get
        {
            // Each read wraps the stored line in a new LineCollection.
            return new LineCollection(m_listOfPageElements.GetLine(index));
        }
        set
        {
            m_listOfPageElements.SetLine(index, value.ToElementList());
        }
    }

    /// <summary>
    /// Gets the rectangle that bounds this group.
    /// </summary>
    internal override RectangleF Bounds
    {
        // A dirty group recomputes first, but the rectangle itself comes from the store rather
        // than from a cached field.
        get
        {
            if (m_fReset)
            {
                Recompute();
            }
            return m_listOfPageElements.GetBounds();
        }
    }

    /// <summary>
    /// Gets text that is represented by this group.
    /// </summary>
    /// <value>Represented text.</value>
    internal override string Text
    {
        // Concatenates each line's text followed by a separator, which is appended after the last
        // line as well.
        get
        {
            StringBuilder sb = new StringBuilder();
            for (int dimension = 0; dimension < m_listOfPageElements.LineCount(); dimension++)
            {
                foreach (PageElementBase element in m_listOfPageElements.GetLine(dimension))
                    sb.Append(element.Text);
                sb.Append(PdfNamedAction.b("", 8));
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Gets the average location of the elements in this group.
    /// </summary>
    /// <value>Central location.</value>
    internal override PointF Centroid
    {
        get
        {
            if (m_fReset)
            {
                Recompute();
            }
            return m_CentralLocation;
        }
    }

    /// <summary>
    /// Gets average height of elements.
    /// </summary>
    internal override float AverageHeight
    {
        get
        {
            if (m_fReset)
            {
                Recompute();
            }
            return m_HeightAverage;
        }
    }

    internal override PointF Anchor
    {
        get
        {
            if (m_fReset)
            {
                Recompute();
            }
            return m_XY;
        }
        // Overwrites the cached anchor without clearing the dirty flag, so a pending Recompute
        // replaces this value.
        set
        {
            m_XY = value;
        }
    }

    internal override float Coverage
    {
        get
        {
            if (m_fReset)
            {
                Recompute();
            }
            return m_Coverage;
        }
    }

    internal override FontStyle TextStyle
    {
        get
        {
            if (m_fReset)
            {
                Recompute();
            }
            return m_FontStyle;
        }
    }

    internal double TotalLength
    {
        get { return m_listOfPageElements.TotalLength(); }
    }

    internal int TotalElementCount
    {
        // Sums line sizes, so a nested group counts as one element.
        get
        {
            int count = 0;
            for (int dimension = 0; dimension < m_listOfPageElements.LineCount(); dimension++)
            {
                count += m_listOfPageElements.GetLine(dimension).Count;
            }
            return count;
        }
    }

    internal override bool IsGroup
    {
        get { return true; }
    }

    internal override float MaxHeight
    {
        // Starts at negative infinity and returns 0 when the group has no lines.
        get
        {
            float maxHeight = float.NegativeInfinity;
            for (int dimension = 0; dimension < Count; dimension++)
            {
                if (maxHeight < Math.Abs(this[dimension].MaxHeight))
                {
                    maxHeight = this[dimension].MaxHeight;
                }
            }
            if (maxHeight == float.NegativeInfinity)
                return 0f;
            return maxHeight;
        }
    }

    internal override string Label
    {
        get
        {
            string label = "";
            if (AllElementsEmpty())
                return label;

            label = this[0].GetSpan(0).Label;
            foreach (ElementSlot slot in this)
            {
                string other = slot.Element.Label;
                if (label != other)
                {
                    label = PdfNamedAction.b("", 14);
                    break;
                }
            }
            return label;
        }
    }

    internal override float AverageWidth
    {
        // Averages the per-line average widths over the line count; the result is 0 when every
        // line is empty.
        get
        {
            float width = 0f;
            for (int dimension = 0; dimension < Count; dimension++)
            {
                width += this[dimension].AverageWidth;
            }
            if (AllElementsEmpty())
                return 0f;
            return width / Count;
        }
    }

    internal override bool IsEnabled
    {
        get { return true; }
    }
}
