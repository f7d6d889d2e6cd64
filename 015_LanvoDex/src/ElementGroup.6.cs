/*
 * Stores layout elements in rows inside an ElementStorage and serves as its own enumerator over
 * ElementPosition entries, so each foreach over the group moves the one shared storage cursor.
 * Adding or removing children calls Invalidate, and the next call to Bounds, Centroid,
 * AverageValue, Location, FillRatio or Style runs Refresh to recompute the cached values from the
 * children. The area-selection methods save and restore the cursor around their walk. The Layout*
 * methods pick direction and stopping flags and pass them to CollectAdjacentRows or
 * CollectSameBand, which use CollectNeighbours to find elements near an anchor within the given
 * tolerances.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System.Text;
using System.Drawing;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

/// <summary>
/// A composite of LayoutElement: ElementGroup holds other elements row by row and derives
/// its bounds, location, style and fill ratio from them.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal class ElementGroup : LayoutElement, IElementList, IEnumerator, IEnumerable
{
    /// <summary>
    /// Set to -1 by the static constructor at the end of the class.
    /// </summary>
    internal static int NoIndex;
    /// <summary>
    /// Set to positive infinity by the static constructor.
    /// </summary>
    internal static float NoLimit;

    /// <summary>
    /// True while the cached centroid, average, location, fill ratio and font style are stale; each
    /// cached getter runs Refresh first when it is set.
    /// </summary>
    private bool needsUpdate;
    /// <summary>
    /// Cached common style of all children; Invalidate puts it back to Undefined.
    /// </summary>
    private FontStyle fontStyle;
    private PointF centroid;
    private float averageValue;
    private PointF location;
    private float fillRatio;
    /// <summary>
    /// Kept between calls so that BuildLines reuses one ElementLine instead of making a new one
    /// each time.
    /// </summary>
    private ElementLine lines;
    /// <summary>
    /// Holds the rows of children and also the cursor that MoveNext and CurrentItem read.
    /// </summary>
    private ElementStorage storage;

    /// <summary>
    /// Inits a new instance of ElementGroup.
    /// </summary>
    internal ElementGroup()
    {
        // Starting stale makes the first query of any cached value run Refresh.
        needsUpdate = true;
        storage = new ElementStorage();
    }

    internal ElementGroup(ArrayList elements)
    {
        needsUpdate = true;
        storage = new ElementStorage();
        // Each element goes through TryAdd, so it gets this group as parent and the group is
        // invalidated once per element.
        foreach (LayoutElement item in elements)
        {
            TryAdd(item);
        }
    }

    /// <summary>
    /// Appends to the last storage position, sets the parent and invalidates; here it always
    /// accepts, and subclasses may override it.
    /// </summary>
    internal virtual bool TryAdd(LayoutElement element)
    {
        storage.Append(element);
        element.SetParent(this);
        Invalidate();
        return true;
    }

    /// <summary>
    /// The elements stay in the source group's storage; only their parent is changed to this group
    /// by TryAdd.
    /// </summary>
    internal void AddFrom(ElementGroup group)
    {
        foreach (ElementPosition item in group)
        {
            TryAdd(item.Element());
        }
    }

    /// <summary>
    /// Row-major order: all of row 0, then row 1, and so on.
    /// </summary>
    internal ArrayList FlattenElements()
    {
        ArrayList result = new ArrayList();
        for (int i = 0; i < storage.RowCount(); i++)
        {
            for (int j = 0; j < storage.Row(i).Count; j++)
            {
                result.Add(storage.Row(i)[j]);
            }
        }
        return result;
    }

    /// <summary>
    /// This method is implemented for updating the related information.
    /// </summary>
    internal override void Invalidate()
    {
        // The style is cleared here as well as flagged, so Style() cannot return the old value
        // before Refresh runs.
        fontStyle = FontStyle.Undefined;
        needsUpdate = true;
        base.Invalidate();
    }

    internal override void Accept(LayoutVisitor visitor)
    {
        PointF end;

        ElementKey marker;

        float endX;
        float endY;

        endX = Location().X + 2f;
        endY = Location().Y;
        end = new PointF(endX, endY);
        marker = ElementKey.CreateLine(Location(), end);
        marker.SetStyle(new TextStyle(ColorValue.Highlight));
        visitor.AddMarker(marker);
        foreach (ElementPosition item in this)
        {
            item.Element().Accept(visitor);
        }
    }

    internal ElementLine BuildLines(PageElementSortDimensionEnum dimension, bool ascending)
    {
        // The first call creates the line with the requested sort; later calls empty and re-sort
        // the kept instance before refilling it.
        if (lines == null)
        {
            lines = new ElementLine(dimension, ascending);
        }
        else
        {
            lines.Clear();
            lines.Sort(dimension, ascending);
        }

        // ElementCount is the number of rows, so every column of every row becomes one
        // ElementPosition bound to this storage.
        for (int row = 0; row < ElementCount(); row++)
        {
            for (int column = 0; column < storage.Row(row).Count; column++)
            {
                lines.Add(new ElementPosition(row, column, storage));
            }
        }

        // Sorting after filling orders the positions by the requested dimension and direction.
        lines.Sort(dimension, ascending);
        return lines;
    }

    /// <summary>
    /// Bulk version of TryAdd that sets every parent but invalidates only once at the end.
    /// </summary>
    internal virtual void AddRange(ArrayList elements)
    {
        storage.AddRange(elements);

        foreach (LayoutElement element in elements)
        {
            element.SetParent(this);
        }
        Invalidate();
    }

    internal bool ContainsLineBreak()
    {
        bool found;

        found = false;

        // Stops at the first LineBreakElement found; an empty group gives false.
        foreach (ElementPosition item in this)
        {
            if (!(item.Element() is LineBreakElement))
            {
                continue;
            }

            found = true;
            break;
        }
        return found;
    }

    /// <summary>
    /// Invalidates so that derived values are recomputed without the removed element.
    /// </summary>
    internal void Remove(LayoutElement element)
    {
        storage.Remove(element);
        Invalidate();
    }

    void IElementList.Reset()
    {
        storage.Reset();
    }

    public override void ClearChildren()
    {
        storage.Reset();
    }

    bool IElementList.MoveNextRow()
    {
        return storage.MoveNextRow();
    }

    bool IElementList.MoveNextItem()
    {
        return storage.MoveNextItem();
    }

    /// <summary>
    /// Moves the current position to the next LayoutElement in this ElementGroup.
    /// </summary>
    /// <returns></returns>
    public override bool MoveNext()
    {
        // Tries the next item in the current row; when that row is finished it moves to the next
        // row and tries again, so empty rows are skipped and false comes only when no rows are
        // left.
        bool moved;

        moved = storage.MoveNextItem();
        while (!moved && storage.MoveNextRow())
        {
            moved = storage.MoveNextItem();
        }
        return moved;
    }

    /// <summary>
    /// Resets the shared cursor and hands back the same object through its IElementList view.
    /// </summary>
    internal IElementList ClearForReuse()
    {
        IElementList list = this;
        list.Reset();
        return list;
    }

    /// <summary>
    /// Gets a LayoutElement enumerator.
    /// </summary>
    /// <returns></returns>
    public override IEnumerator GetEnumerator()
    {
        // The group returns itself, so nested or parallel enumerations of one group share a single
        // cursor; this is why the selection methods push and pop the storage position.
        IEnumerator enumerator;
        enumerator = this;
        enumerator.Reset();
        return enumerator;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    internal bool HasItems()
    {
        return storage.HasItems();
    }

    /// <summary>
    /// This method is implemented for selecting the elements in a rectangle.
    /// </summary>
    /// <param name="area"></param>
    /// <returns></returns>
    internal ElementLine LayoutWithin(RectangleF area)
    {
        // requireInside is true, so only elements whose bounds lie wholly within the area are
        // chosen.
        return SelectIntersecting(area, true);
    }

    internal ElementCluster ExtractGroup(RectangleF area)
    {
        ElementLine selected;
        ElementCluster group;
        // Uses the absolute-size test: an overlap counts only if it is more than 2 units wide and
        // more than 2 units high. A null result from an empty area becomes an empty line.
        selected = SplitIntoLines(area, 2f, false) ?? new ElementLine();
        group = new ElementCluster();
        // Each chosen element is copied into the new cluster and then taken out of this group's
        // storage.
        foreach (ElementPosition item in selected)
        {
            group.TryAdd(item.Element());
            item.Remove();
        }
        // Removing elements can leave child groups empty, so those are pruned before returning.
        PruneEmpty();
        return group;
    }

    /// <summary>
    /// Choose all the elements that fits the given rectangle.
    /// </summary>
    /// <param name="area">Target area.</param>
    /// <param name="requireInside"></param>
    /// <returns></returns>
    internal ElementLine SelectIntersecting(RectangleF area, bool requireInside)
    {
        ElementLine result = null;

        RectangleF overlap;

        // An empty area gives null rather than an empty line; callers such as ExtractGroup replace
        // it with an empty line.
        if (area.IsEmpty)
        {
            return null;
        }

        result = new ElementLine();
        // The foreach below resets and moves the shared cursor, so its position is saved here and
        // restored after the loop.
        storage.PushPosition();
        foreach (ElementPosition item in this)
        {
            overlap = RectangleF.Intersect(item.Element().Bounds(), area);
            if (overlap.IsEmpty)
            {
                continue;
            }

            // Overlapping is not enough when requireInside is set; the element's bounds must also
            // lie inside the area.
            if (requireInside && !Geometry.IsInside(item.Element().Bounds(), area))
            {
                continue;
            }

            result.Add(item);
        }

        storage.PopPosition();

        return result;
    }

    internal ElementLine SplitLines(RectangleF area, float ratio)
    {
        return SplitIntoLines(area, ratio, true);
    }

    /// <summary>
    /// Child groups are not returned as units; the search goes into them with the same area and
    /// ratio, and their own qualifying elements are returned instead.
    /// </summary>
    internal ElementLine CollectFromGroups(RectangleF area, float ratio)
    {
        ElementLine result;
        ElementLine selected;

        result = new ElementLine();
        selected = SplitLines(area, ratio) ?? new ElementLine();
        foreach (ElementPosition item in selected)
        {
            if (item.Element() is ElementGroup)
            {
                result.AddRange(((ElementGroup)item.Element()).CollectFromGroups(area, ratio));
                continue;
            }

            result.Add(item);
        }

        return result;
    }

    /// <summary>
    /// Chooses the elements that overlap the rectangle.
    /// </summary>
    /// <param name="area">The selecting area.</param>
    /// <param name="ratio"></param>
    /// <param name="minimal"></param>
    /// <returns></returns>
    internal ElementLine SplitIntoLines(RectangleF area, float ratio, bool minimal)
    {
        ElementLine result;

        RectangleF overlap;

        // Reading of ratio depends on minimal: when true it is a fraction given to
        // IsSignificantOverlap, when false it is an absolute size for IsLargerThan.
        if (area.IsEmpty)
        {
            return null;
        }

        result = new ElementLine();
        storage.PushPosition();
        foreach (ElementPosition item in this)
        {
            overlap = RectangleF.Intersect(item.Element().Bounds(), area);
            if (overlap.IsEmpty)
            {
                continue;
            }

            if (minimal)
            {
                if (IsSignificantOverlap(item, ratio, overlap, area))
                {
                    result.Add(item);
                }
            }
            else
            {
                if (IsLargerThan(ratio, overlap))
                {
                    result.Add(item);
                }
            }
        }

        storage.PopPosition();
        return result;
    }

    /// <summary>
    /// First accepts when the overlap covers more than ratio of the area, e.g. overlap 6x10 = 60
    /// over an area of 10x10 = 100 with ratio 0.5 gives 0.6 &gt; 0.5. Otherwise it accepts when the
    /// element's bounds have a CoverRatio of 1 against the area with a SizeRatio above ratio, or
    /// the same test with area and bounds swapped.
    /// </summary>
    private static bool IsSignificantOverlap(ElementPosition position, float ratio, RectangleF overlap, RectangleF area)
    {
        if (Geometry.Area(overlap) / Geometry.Area(area) > ratio)
        {
            return true;
        }

        if (Geometry.CoverRatio(position.Element().Bounds(), area) == 1f
            && Geometry.SizeRatio(position.Element().Bounds(), area) > ratio)
        {
            return true;
        }

        if (Geometry.CoverRatio(area, position.Element().Bounds()) != 1f)
        {
            return false;
        }

        return Geometry.SizeRatio(area, position.Element().Bounds()) > ratio;
    }

    /// <summary>
    /// Both sides must be strictly greater; with size 2 a 3x1 rectangle fails because its height is
    /// not above 2.
    /// </summary>
    private static bool IsLargerThan(float size, RectangleF rect)
    {
        if (rect.Width > size)
        {
            return rect.Height > size;
        }
        return false;
    }

    /// <summary>
    /// Scans upward (forward false) and stops after the first row above that holds neighbours.
    /// </summary>
    internal ElementLine LayoutStandard(ElementPosition position, float verticalTolerance, float horizontalTolerance)
    {
        bool forward;
        bool firstRowOnly;
        forward = false;
        firstRowOnly = true;
        return CollectAdjacentRows(position.Row(), position.Column(), verticalTolerance, horizontalTolerance, forward, firstRowOnly);
    }

    /// <summary>
    /// Same upward, first-row scan as LayoutStandard, but a misaligned row ends the search instead
    /// of being skipped.
    /// </summary>
    internal ElementLine LayoutWithFlow(ElementPosition position, float verticalTolerance, float horizontalTolerance)
    {
        bool forward;
        bool firstRowOnly;
        forward = false;
        firstRowOnly = true;
        return CollectAdjacentRows(position.Row(), position.Column(), verticalTolerance, horizontalTolerance, forward, firstRowOnly, true);
    }

    /// <summary>
    /// Scans downward, stops after the first row with neighbours, and passes stopAtMisaligned as
    /// true.
    /// </summary>
    internal ElementLine LayoutBoxed(ElementPosition position, float verticalTolerance, float horizontalTolerance)
    {
        bool forward;
        bool firstRowOnly;
        forward = true;
        firstRowOnly = true;
        return CollectAdjacentRows(position.Row(), position.Column(), verticalTolerance, horizontalTolerance, forward, firstRowOnly, true);
    }

    /// <summary>
    /// Scans downward and stops after the first row with neighbours or at the first misaligned row.
    /// </summary>
    internal ElementLine LayoutCompact(ElementPosition position, float verticalTolerance, float horizontalTolerance)
    {
        bool forward;
        bool firstRowOnly;
        forward = true;
        firstRowOnly = true;
        return CollectAdjacentRows(position.Row(), position.Column(), verticalTolerance, horizontalTolerance, forward, firstRowOnly);
    }

    /// <summary>
    /// Collects neighbours from every aligned row below, then adds neighbours from the anchor's own
    /// row, leaving out the anchor's column.
    /// </summary>
    internal ElementLine LayoutInline(ElementPosition position, float verticalTolerance, float horizontalTolerance)
    {
        bool forward;
        bool firstRowOnly;
        ElementLine result = null;

        ArrayList indexes;

        forward = true;
        firstRowOnly = false;
        result = CollectAdjacentRows(position.Row(), position.Column(), verticalTolerance, horizontalTolerance, forward, firstRowOnly);
        indexes = CollectNeighbours(position.Element(), GetItem(position.Row()), horizontalTolerance, verticalTolerance);
        foreach (int index in indexes)
        {
            if (index == position.Column())
            {
                continue;
            }

            result.Include(new ElementPosition(position.Row(), index, storage));
        }

        return result;
    }

    /// <summary>
    /// Like LayoutInline but scans upward, where misaligned rows are skipped rather than ending the
    /// scan.
    /// </summary>
    internal ElementLine LayoutPlain(ElementPosition position, float verticalTolerance, float horizontalTolerance)
    {
        bool forward;
        bool firstRowOnly;
        ElementLine result = null;

        ArrayList indexes;

        forward = false;
        firstRowOnly = false;
        result = CollectAdjacentRows(position.Row(), position.Column(), verticalTolerance, horizontalTolerance, forward, firstRowOnly);
        indexes = CollectNeighbours(position.Element(), GetItem(position.Row()), horizontalTolerance, verticalTolerance);
        foreach (int index in indexes)
        {
            if (index == position.Column())
            {
                continue;
            }

            result.Include(new ElementPosition(position.Row(), index, storage));
        }

        return result;
    }

    /// <summary>
    /// Collects same-band elements across all rows, limited to those lying left of the anchor's
    /// right edge.
    /// </summary>
    internal ElementLine LayoutFloating(ElementPosition position, float verticalTolerance, float horizontalTolerance)
    {
        bool leftward;
        bool firstOnly;
        ElementLine result = null;

        leftward = true;
        firstOnly = false;
        result = CollectSameBand(position.Row(), position.Column(), verticalTolerance, horizontalTolerance, leftward, firstOnly);
        return result;
    }

    /// <summary>
    /// Collects same-band elements across all rows whose left edge is at or right of the anchor's
    /// left edge.
    /// </summary>
    internal ElementLine LayoutOverflow(ElementPosition position, float verticalTolerance, float horizontalTolerance)
    {
        bool leftward;
        bool firstOnly;
        ElementLine result = null;

        leftward = false;
        firstOnly = false;
        result = CollectSameBand(position.Row(), position.Column(), verticalTolerance, horizontalTolerance, leftward, firstOnly);
        return result;
    }

    /// <summary>
    /// Removes the child groups that hold no elements.
    /// </summary>
    internal virtual bool PruneEmpty()
    {
        // Child groups are pruned first, so a group left empty after its own pruning is also
        // removed here.
        ElementGroup group;

        foreach (ElementPosition item in this)
        {
            if (!(item.Element() is ElementGroup))
            {
                continue;
            }

            group = (ElementGroup)item.Element();
            group.PruneEmpty();
            if (group.TotalElementCount() == 0)
            {
                item.Remove();
            }
        }

        // Calls only the base Invalidate, so needsUpdate is left as it is; the result reports what
        // storage.Compact returns.
        base.Invalidate();
        return storage.Compact();
    }

    internal ElementPosition CreateSlot(int row, int column)
    {
        return new ElementPosition(row, column, storage);
    }

    internal void ResetCache()
    {
        storage.Recalculate();
    }

    /// <summary>
    /// Checks each row's PointCount; a group with no rows also counts as empty.
    /// </summary>
    internal bool AllChildrenEmpty()
    {
        bool empty;

        empty = true;
        for (int i = 0; i < storage.RowCount(); i++)
        {
            if (GetItem(i).PointCount() != 0)
            {
                empty = false;
                break;
            }
        }
        return empty;
    }

    internal void Detach(LayoutElement element)
    {
        storage.Detach(element);
    }

    /// <summary>
    /// Called from Refresh: trims storage, then asks the parent to detach this group; the parent is
    /// cast to ElementGroup.
    /// </summary>
    private void RefreshParent()
    {
        storage.Trim();
        if (Parent() != null)
        {
            ((ElementGroup)Parent()).Detach(this);
        }
    }

    /// <summary>
    /// Takes the first element's style and returns Mixed as soon as any element differs; with no
    /// elements it returns Undefined. E.g. Bold, Bold, Italic gives Mixed.
    /// </summary>
    internal static FontStyle CommonFontStyle(IEnumerable elements)
    {
        FontStyle style = FontStyle.Undefined;
        bool first = true;
        foreach (ElementPosition item in elements)
        {
            if (first)
            {
                style = item.Element().Style();
                first = false;
            }

            if (style != item.Element().Style())
            {
                style = FontStyle.Mixed;
                break;
            }
        }

        return style;
    }

    /// <summary>
    /// Plain mean of the child centroids; with no elements it divides 0 by 0 and gives NaN, which
    /// is why Refresh calls it only when some row is non-empty.
    /// </summary>
    internal static PointF ComputeCentroid(IEnumerable elements)
    {
        float sumX = 0f;

        float sumY = 0f;

        float count = 0f;
        LayoutElement element;

        foreach (ElementPosition item in elements)
        {
            element = item.Element();
            sumX += element.Centroid().X;
            sumY += element.Centroid().Y;
            count += 1f;
        }

        return new PointF(sumX / count, sumY / count);
    }

    /// <summary>
    /// Mean of child AverageValue results; with no elements the float total divided by zero is NaN.
    /// </summary>
    internal static float ComputeAverageValue(IEnumerable elements)
    {
        float total = 0f;
        int count = 0;
        foreach (ElementPosition item in elements)
        {
            LayoutElement element = item.Element();
            total += element.AverageValue();
            count++;
        }
        return total / count;
    }

    /// <summary>
    /// PageNode children count as fully filled; other children add their own fill ratio times their
    /// area. E.g. a 10x10 PageNode (100) plus a 10x10 element at 0.5 (50) inside a 20x10 group
    /// gives 150 / 200 = 0.75. A zero-area group returns 0.
    /// </summary>
    internal static float ComputeFillRatio(IEnumerable elements, float width, float height)
    {
        LayoutElement element;

        float filled = 0f;

        foreach (ElementPosition item in elements)
        {
            element = item.Element();
            if (element is PageNode)
            {
                filled += element.Bounds().Width * element.Bounds().Height;
                continue;
            }

            filled += element.FillRatio() * element.Bounds().Width * element.Bounds().Height;
        }

        if (width * height != 0f)
        {
            return filled / (width * height);
        }

        return 0f;
    }

    #region Local helper methods
    /// <summary>
    /// Tests every non-space element in every row except the anchor itself against the anchor with
    /// Geometry.IsSameBand.
    /// </summary>
    private ElementLine CollectSameBand(int row, int column, float verticalTolerance, float horizontalTolerance, bool leftward, bool firstOnly)
    {
        ElementLine result;
        LayoutElement anchor;
        LayoutElement candidate;
        bool more;

        result = new ElementLine();
        anchor = GetItem(row).GetItem(column);
        for (int current = 0; current < ElementCount(); current++)
        {
            // Empty rows never enter the inner loop.
            more = storage.Row(current).Count != 0;
            for (int index = 0; more; index++)
            {
                if (current != row || index != column)
                {
                    candidate = GetItem(current).GetItem(index);
                    if (!(candidate is SpaceElement))
                    {
                        // In leftward mode a candidate whose right edge passes the anchor's right
                        // edge ends the scan of that row; in rightward mode more stays true.
                        more = !leftward || candidate.Bounds().Right <= anchor.Bounds().Right;
                        if (more
                            && Geometry.IsSameBand(anchor, candidate)
                            && (leftward || candidate.Bounds().Left >= anchor.Bounds().Left))
                        {
                            result.Add(new ElementPosition(current, index, storage));
                            // With firstOnly the first match is returned right away.
                            if (firstOnly)
                            {
                                return result;
                            }
                        }
                    }
                }

                // Also ends the row scan at its last column.
                more = more && index + 1 < storage.Row(current).Count;
            }
        }

        return result;
    }

    /// <summary>
    /// Overload that keeps skipping misaligned rows when scanning upward.
    /// </summary>
    private ElementLine CollectAdjacentRows(int row, int column, float verticalTolerance, float horizontalTolerance, bool forward, bool firstRowOnly)
    {
        return CollectAdjacentRows(row, column, verticalTolerance, horizontalTolerance, forward, firstRowOnly, false);
    }

    /// <summary>
    /// Walks row by row away from the anchor's row, up when forward is false and down when true;
    /// the anchor's own row is never checked here. Empty rows and rows with empty bounds are
    /// skipped.
    /// </summary>
    private ElementLine CollectAdjacentRows(int row, int column, float verticalTolerance, float horizontalTolerance, bool forward, bool firstRowOnly, bool stopAtMisaligned)
    {
        ElementLine result;
        LayoutElement anchor;
        ElementRow anchorRow;
        ElementRow candidateRow;
        ArrayList indexes;
        int current;

        result = new ElementLine();
        anchor = GetItem(row).GetItem(column);
        current = row;
        anchorRow = GetItem(row);
        while (true)
        {
            if (forward)
            {
                current++;
                if (current >= ElementCount())
                {
                    break;
                }
            }
            else
            {
                current--;
                if (current < 0)
                {
                    break;
                }
            }

            candidateRow = GetItem(current);
            if (candidateRow.PointCount() == 0 || candidateRow.Bounds().IsEmpty)
            {
                continue;
            }

            // Scanning down always stops at a misaligned row; scanning up stops there only with
            // stopAtMisaligned, otherwise the row is skipped.
            if (!Geometry.AreAligned(anchorRow, candidateRow))
            {
                if (forward || stopAtMisaligned)
                {
                    break;
                }
                continue;
            }

            indexes = CollectNeighbours(anchor, candidateRow, horizontalTolerance, verticalTolerance);
            if (indexes.Count == 0)
            {
                continue;
            }

            foreach (int index in indexes)
            {
                result.Add(new ElementPosition(current, index, storage));
            }

            // Rows without neighbours do not count, so firstRowOnly ends the walk at the first row
            // that gave any.
            if (firstRowOnly)
            {
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the column indexes in row of non-space elements whose vertical distance from element
    /// is below verticalTolerance and that either overlap it or lie within horizontalTolerance
    /// horizontally.
    /// </summary>
    private ArrayList CollectNeighbours(LayoutElement element, ElementRow row, float horizontalTolerance, float verticalTolerance)
    {
        ArrayList indexes = new ArrayList();
        LayoutElement candidate;
        for (int i = 0; i < row.PointCount(); i++)
        {
            candidate = row.GetItem(i);
            if (candidate is SpaceElement)
            {
                continue;
            }

            // Written as a negated less-than, so a NaN distance is rejected as well.
            if (!(Geometry.VerticalDistance(element, candidate) < verticalTolerance))
            {
                continue;
            }

            if (Geometry.Overlaps(element, candidate)
                || Geometry.HorizontalDistance(element, candidate) < horizontalTolerance)
            {
                indexes.Add(i);
            }
        }
        return indexes;
    }
    #endregion

    private void Refresh()
    {
        // The flag is cleared first so that Bounds(), called from UpdateFillRatio below, does not
        // start Refresh again.
        needsUpdate = false;
        if (!AllChildrenEmpty())
        {
            // The Compute helpers enumerate this group and reset the shared cursor, so the
            // caller's position is saved and restored around them.
            storage.PushPosition();
            RefreshParent();
            UpdateCentroid();
            UpdateAverageValue();
            UpdateLocation();
            UpdateFillRatio();
            UpdateFontStyle();
            storage.PopPosition();
            return;
        }

        // With no elements every cached value is set to zero or Undefined instead of being
        // computed.
        centroid = default(PointF);
        averageValue = 0f;
        location = default(PointF);
        fillRatio = 0f;
        fontStyle = FontStyle.Undefined;
    }

    private void UpdateCentroid()
    {
        centroid = ComputeCentroid(this);
    }

    private void UpdateAverageValue()
    {
        averageValue = ComputeAverageValue(this);
    }

    /// <summary>
    /// Takes the location of the first element in the first non-empty row and throws when every row
    /// is empty.
    /// </summary>
    private void UpdateLocation()
    {
        int row = 0;
        while (row < storage.RowCount() && storage.Row(row).Count == 0)
        {
            row++;
        }
        if (row == storage.RowCount())
        {
            throw new InvalidOperationException(PdfNamedAction.DecryptString("", 8));
        }

        location = ((LayoutElement)storage.Row(row)[0]).Location();
    }

    private void UpdateFillRatio()
    {
        fillRatio = ComputeFillRatio(this, Bounds().Width, Bounds().Height);
    }

    private void UpdateFontStyle()
    {
        fontStyle = CommonFontStyle(this);
    }

    internal int ElementCount()
    {
        return storage.RowCount();
    }

    /// <summary>
    /// Each call wraps the storage row in a new ElementRow.
    /// </summary>
    internal ElementRow GetItem(int index)
    {
        return new ElementRow(storage.Row(index));
    }

    /// <summary>
    /// Replaces the row with the row's flattened elements; the group is not invalidated here.
    /// </summary>
    internal void SetItem(int index, ElementRow row)
    {
        storage.SetRow(index, row.FlattenElements());
    }

    internal override RectangleF Bounds()
    {
        if (needsUpdate)
        {
            Refresh();
        }
        // Refresh may trim storage and detach the group from its parent before storage computes
        // the bounds.
        return storage.Bounds();
    }

    /// <summary>
    /// Appends each element's text row by row, with a fixed separator string after each row,
    /// including the last.
    /// </summary>
    internal override string TextContent()
    {
        StringBuilder text = new StringBuilder();
        for (int i = 0; i < storage.RowCount(); i++)
        {
            foreach (LayoutElement element in storage.Row(i))
            {
                text.Append(element.TextContent());
            }
            text.Append(PdfNamedAction.DecryptString("", 1));
        }
        return text.ToString();
    }

    /// <summary>
    /// Needs row 0 to hold at least one element; the first child's own FirstChildBounds is
    /// returned.
    /// </summary>
    internal override RectangleF FirstChildBounds()
    {
        ArrayList firstRow = storage.Row(0);
        return (firstRow[0] as LayoutElement).FirstChildBounds();
    }

    /// <summary>
    /// Has no effect; the group's bounds always come from its storage.
    /// </summary>
    internal override void SetBounds(RectangleF bounds)
    {
    }

    internal override PointF Centroid()
    {
        if (needsUpdate)
        {
            Refresh();
        }
        return centroid;
    }

    internal override float AverageValue()
    {
        if (needsUpdate)
        {
            Refresh();
        }
        return averageValue;
    }

    internal override PointF Location()
    {
        if (needsUpdate)
        {
            Refresh();
        }
        return location;
    }

    /// <summary>
    /// The value stays only until the next Refresh, which recomputes location from the first
    /// element.
    /// </summary>
    internal override void SetLocation(PointF value)
    {
        location = value;
    }

    internal override float FillRatio()
    {
        if (needsUpdate)
        {
            Refresh();
        }
        return fillRatio;
    }

    internal override FontStyle Style()
    {
        if (needsUpdate)
        {
            Refresh();
        }
        return fontStyle;
    }

    internal double TotalSize()
    {
        return storage.TotalSize();
    }

    ElementPosition IElementList.CurrentPosition()
    {
        return storage.Current();
    }

    public override object CurrentItem()
    {
        return storage.Current();
    }

    /// <summary>
    /// Counts every element in every row; used by PruneEmpty to find child groups to remove.
    /// </summary>
    internal int TotalElementCount()
    {
        int count = 0;
        for (int i = 0; i < storage.RowCount(); i++)
        {
            count += storage.Row(i).Count;
        }
        return count;
    }

    internal override bool IsContainer()
    {
        return true;
    }

    /// <summary>
    /// Each row's extent is compared by its absolute value but kept with its sign; with no rows the
    /// result is 0 rather than negative infinity.
    /// </summary>
    internal override float MaxExtent()
    {
        float max = float.NegativeInfinity;
        for (int i = 0; i < ElementCount(); i++)
        {
            if (max < Math.Abs(GetItem(i).MaxExtent()))
            {
                max = GetItem(i).MaxExtent();
            }
        }

        if (max == float.NegativeInfinity)
        {
            return 0f;
        }
        return max;
    }

    internal override string Label()
    {
        string label = "";
        // An empty group gives an empty label.
        if (AllChildrenEmpty())
        {
            return label;
        }

        int first = 0;
        // Finds the first non-empty row; the check above ensures one exists.
        while (GetItem(first).PointCount() == 0)
        {
            first++;
        }
        label = GetItem(first).GetItem(0).Label();
        foreach (ElementPosition item in this)
        {
            // Any child label that differs from the first one replaces the result with a fixed
            // marker string.
            if (label != item.Element().Label())
            {
                label = PdfNamedAction.DecryptString("", 9);
                break;
            }
        }
        return label;
    }

    /// <summary>
    /// Divides by the number of all rows, empty ones included; a group with no elements gives 0.
    /// </summary>
    internal override float AverageHeight()
    {
        float total = 0f;
        for (int i = 0; i < ElementCount(); i++)
        {
            total += GetItem(i).AverageHeight();
        }

        if (AllChildrenEmpty())
        {
            return 0f;
        }
        return total / ElementCount();
    }

    internal override bool CanSplit()
    {
        return true;
    }

    static ElementGroup()
    {
        NoIndex = -1;
        NoLimit = float.PositiveInfinity;
    }
}
