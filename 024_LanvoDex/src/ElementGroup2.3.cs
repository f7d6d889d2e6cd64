/*
 * Groups layout elements into rows held in an ElementRows store, and acts both as a layout element
 * itself and as an enumerator over its own contents. Enumeration walks rows and elements through
 * the one cursor inside rows, so MoveNext, Reset and Current all move the same position. Methods
 * that enumerate while a caller may also be enumerating therefore save and restore that position.
 * Derived values such as centroid, average spacing, anchor point, fill ratio and font style are
 * cached and recomputed lazily once Invalidate sets the dirty flag. Geometric queries gather
 * ElementLocation entries into ElementLine results, either by rectangle overlap across all rows or
 * by stepping through neighbouring rows from an origin element.
 */
using System;
using System.Collections;
using System.Text;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using PageFontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ElementGroup2 : LayoutElement, IElementCursor, IEnumerator, IEnumerable
{
    private static int noIndex;
    private static float noDistance;

    /// <summary>
    /// True when the cached values below are stale. The constructors and Invalidate set it,
    /// Recalculate clears it, and each cached getter checks it before returning its field.
    /// </summary>
    private bool dirty;
    private ElementRows rows;
    private PageFontStyle fontStyle;
    private PointF centroid;
    private float averageSpacing;
    private PointF anchorPoint;
    private float fillRatio;
    /// <summary>
    /// Reused by GetOrCreateLine, so a line returned by an earlier call is cleared and refilled by
    /// the next one.
    /// </summary>
    private ElementLine line;

    /// <summary>
    /// Sets the two static sentinels: -1 for an index and positive infinity for a distance.
    /// </summary>
    static ElementGroup2()
    {
        noIndex = -1;
        noDistance = float.PositiveInfinity;
    }

    #region Constructor

    internal ElementGroup2()
    {
        dirty = true;
        rows = new ElementRows();
    }

    internal ElementGroup2(ArrayList list)
    {
        dirty = true;
        rows = new ElementRows();
        foreach (LayoutElement element in list)
        {
            this.AddElement(element);
        }
    }

    #endregion

    /// <summary>
    /// Adds the element to the rows store, makes this group its parent and marks the cached values
    /// stale. Here it returns true unconditionally.
    /// </summary>
    internal virtual bool AddElement(LayoutElement element)
    {
        rows.Add(element);
        element.SetParent(this);
        Invalidate();
        return true;
    }

    /// <summary>
    /// Enumerating the other group rewinds that group's own shared cursor, so any position a caller
    /// held in it is lost.
    /// </summary>
    internal void AddGroupElements(ElementGroup2 group)
    {
        foreach (ElementLocation location in group)
        {
            this.AddElement(location.Element());
        }
    }

    /// <summary>
    /// Copies elements in row-major order, row 0 first. Nested groups are copied as single
    /// elements, not expanded.
    /// </summary>
    internal ArrayList FlattenElements()
    {
        ArrayList arrList = new ArrayList();
        for (int i = 0; i < rows.RowCount(); i++)
        {
            for (int j = 0; j < rows.GetRow(i).Count; j++)
            {
                arrList.Add(rows.GetRow(i)[j]);
            }
        }

        return arrList;
    }

    /// <summary>
    /// Resetting fontStyle and setting dirty makes the next cached getter run Recalculate.
    /// </summary>
    internal override void Invalidate()
    {
        fontStyle = PageFontStyle.Undefined;
        dirty = true;
        base.Invalidate();
    }

    /// <summary>
    /// Draws a marker fill two units wide starting at the anchor point, then each child.
    /// AnchorPoint() may trigger Recalculate if the group is dirty.
    /// </summary>
    internal override void Draw(CanvasBlock canvas)
    {
        PointF end = new PointF(AnchorPoint().X + 2f, AnchorPoint().Y);
        FillSpec spec = FillSpec.FromPoints(AnchorPoint(), end);
        spec.SetImage(new IImageObject(global::Bounds.Default));
        canvas.AddItem(spec);

        foreach (ElementLocation location in this)
        {
            location.Element().Draw(canvas);
        }
    }

    /// <summary>
    /// Adds one location per element, giving its row and index. It sorts again after filling,
    /// because the SortBy call on the reused line ran while the line was still empty.
    /// </summary>
    internal ElementLine GetOrCreateLine(PageElementSortDimensionEnum sortBy,
        bool allowRotation)
    {
        if (line == null)
        {
            line = new ElementLine(sortBy, allowRotation);
        }
        else
        {
            line.Clear();
            line.SortBy(sortBy, allowRotation);
        }

        for (int i = 0; i < RowCount(); i++)
        {
            for (int j = 0; j < rows.GetRow(i).Count; j++)
            {
                line.Add(new ElementLocation(i, j, rows));
            }
        }

        line.SortBy(sortBy, allowRotation);
        return line;
    }

    /// <summary>
    /// Appends the whole list as one new row and parents each element to this group.
    /// </summary>
    internal virtual void AddRows(ArrayList elements)
    {
        rows.AddRow(elements);
        foreach (LayoutElement element in elements)
        {
            element.SetParent(this);
        }
        Invalidate();
    }

    /// <summary>
    /// Stops at the first element that implements IPositionedElement. As with every foreach over
    /// this, the shared cursor is rewound first.
    /// </summary>
    internal bool ContainsParagraph()
    {
        bool found = false;
        foreach (ElementLocation location in this)
        {
            if (location.Element() is IPositionedElement)
            {
                found = true;
                break;
            }
        }
        return found;
    }

    internal void RemoveElement(LayoutElement element)
    {
        rows.Remove(element);
        Invalidate();
    }

    /// <summary>
    /// Rewind and both Reset forms all delegate to rows.Reset, so they share one position.
    /// </summary>
    void IElementCursor.Rewind()
    {
        rows.Reset();
    }

    public override void Reset()
    {
        rows.Reset();
    }

    void IEnumerator.Reset()
    {
        Reset();
    }

    bool IElementCursor.NextRow()
    {
        return rows.NextRow();
    }

    bool IElementCursor.NextElement()
    {
        return rows.NextElement();
    }

    /// <summary>
    /// Advances within the current row, and only moves to later rows when the current one is used
    /// up, skipping empty rows. Example: rows [a], [], [b]. After a, NextElement fails, NextRow
    /// moves to row 1, NextElement fails again, NextRow moves to row 2 and NextElement yields b.
    /// The result is false once no row remains.
    /// </summary>
    public override bool MoveNext()
    {
        bool moved = rows.NextElement();
        while (!moved && rows.NextRow())
        {
            moved = rows.NextElement();
        }
        return moved;
    }

    /// <summary>
    /// Returns this same object, so a group has only one cursor and two walks over it at once
    /// interfere.
    /// </summary>
    internal IElementCursor AsCursor()
    {
        IElementCursor cursor = this;
        cursor.Rewind();
        return cursor;
    }

    /// <summary>
    /// foreach calls this, so every foreach over the group restarts from the beginning of the
    /// shared cursor.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        IEnumerator iter = this;
        iter.Reset();
        return iter;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    internal bool HasRows()
    {
        return rows.HasRows();
    }

    internal ElementLine LayoutInBounds(RectangleF rect)
    {
        return CollectIntersecting(rect, true);
    }

    /// <summary>
    /// Non-strict search with a fixed size of 2: the overlap must exceed 2 in both width and
    /// height. Each match is moved into a new section and removed from this group, then nested
    /// groups and rows left empty are pruned.
    /// </summary>
    internal ElementSection ExtractSection(RectangleF rect)
    {
        ElementLine nearby = CollectNearbyCore(rect, 2f, false) ?? new ElementLine();
        ElementSection section = new ElementSection();
        foreach (ElementLocation location in nearby)
        {
            ((ElementGroup2)section).AddElement(location.Element());
            location.Remove();
        }
        RemoveEmptyElements();
        return section;
    }

    /// <summary>
    /// Returns null, not an empty line, for an empty rectangle, which is why callers fall back with
    /// ?? new ElementLine(). The cursor is saved and restored because the foreach rewinds it.
    /// </summary>
    internal ElementLine CollectIntersecting(RectangleF rect, bool requireContainment)
    {
        if (rect.IsEmpty)
        {
            return null;
        }

        ElementLine result = new ElementLine();
        rows.SavePosition();
        foreach (ElementLocation location in this)
        {
            RectangleF overlap = RectangleF.Intersect(location.Element().Bounds(), rect);
            if (overlap.IsEmpty)
            {
                continue;
            }

            // Any overlap is enough unless containment is required, in which case the element's
            // bounds must also lie within rect.
            if (requireContainment &&
                !GeometryUtil.IsWithin(location.Element().Bounds(), rect))
            {
                continue;
            }

            result.Add(location);
        }
        rows.RestorePosition();
        return result;
    }

    internal ElementLine CollectNearby(RectangleF rect, float senseLength)
    {
        return CollectNearbyCore(rect, senseLength, true);
    }

    /// <summary>
    /// Recurses into nested groups and returns only non-group locations. Locations found inside a
    /// nested group refer to that group's rows.
    /// </summary>
    internal ElementLine CollectNestedNearby(RectangleF rect, float senseLength)
    {
        ElementLine result = new ElementLine();
        ElementLine nearby = CollectNearby(rect, senseLength) ?? new ElementLine();
        foreach (ElementLocation location in nearby)
        {
            if (location.Element() is ElementGroup2)
            {
                result.AddRange(((ElementGroup2)location.Element()).CollectNestedNearby(rect, senseLength));
            }
            else
            {
                result.Add(location);
            }
        }
        return result;
    }

    /// <summary>
    /// senseLength means two different things here. In strict mode it is a ratio threshold passed
    /// to IsSignificantOverlap. Otherwise it is an absolute length that both sides of the overlap
    /// must exceed.
    /// </summary>
    internal ElementLine CollectNearbyCore(RectangleF rect, float senseLength,
        bool strict)
    {
        if (rect.IsEmpty)
        {
            return null;
        }

        ElementLine result = new ElementLine();
        rows.SavePosition();
        foreach (ElementLocation location in this)
        {
            RectangleF overlap = RectangleF.Intersect(location.Element().Bounds(), rect);
            if (overlap.IsEmpty)
            {
                continue;
            }

            if (strict)
            {
                if (IsSignificantOverlap(location, senseLength, overlap, rect))
                {
                    result.Add(location);
                }
            }
            else if (ExceedsSize(senseLength, overlap))
            {
                result.Add(location);
            }
        }
        rows.RestorePosition();
        return result;
    }

    /// <summary>
    /// Accepts on the first of three tests. The first is the overlap area divided by rect's area
    /// exceeding the threshold, e.g. 60 / 100 = 0.6 &gt; 0.5. The second is the element's coverage
    /// ratio against rect being exactly 1 with its extent ratio above the threshold. The third is
    /// the same pair of tests with rect and bounds swapped.
    /// </summary>
    private static bool IsSignificantOverlap(ElementLocation location, float threshold,
        RectangleF overlap, RectangleF rect)
    {
        if (GeometryUtil.Area(overlap) / GeometryUtil.Area(rect) > threshold)
        {
            return true;
        }

        RectangleF bounds = location.Element().Bounds();
        if (GeometryUtil.CoverageRatio(bounds, rect) == 1f &&
            GeometryUtil.ExtentRatio(bounds, rect) > threshold)
        {
            return true;
        }

        if (GeometryUtil.CoverageRatio(rect, bounds) != 1f)
        {
            return false;
        }

        return GeometryUtil.ExtentRatio(rect, bounds) > threshold;
    }

    /// <summary>
    /// Both sides must be strictly larger. With size 2, a 3 by 1.5 overlap fails and a 3 by 2.5
    /// overlap passes.
    /// </summary>
    private static bool ExceedsSize(float size, RectangleF rect)
    {
        if (rect.Width > size)
        {
            return rect.Height > size;
        }
        return false;
    }

    /// <summary>
    /// The Arrange methods only choose CollectRun flags. This one passes ascending false, firstOnly
    /// true and stopWhenMisaligned false.
    /// </summary>
    internal ElementLine ArrangeForward(ElementLocation location,
        float primaryTolerance, float secondaryTolerance)
    {
        return CollectRun(location.Row(), location.Index(), primaryTolerance,
            secondaryTolerance, false, true);
    }

    /// <summary>
    /// Same as ArrangeForward but with stopWhenMisaligned true, so the walk ends at the first row
    /// that does not overlap the origin's row.
    /// </summary>
    internal ElementLine ArrangeBackward(ElementLocation location,
        float primaryTolerance, float secondaryTolerance)
    {
        return CollectRun(location.Row(), location.Index(), primaryTolerance,
            secondaryTolerance, false, true, true);
    }

    /// <summary>
    /// Ascending, first matching row only. Ascending walks already stop at a non-overlapping row,
    /// so the extra true flag changes nothing there.
    /// </summary>
    internal ElementLine ArrangeBackwardOpen(ElementLocation location,
        float primaryTolerance, float secondaryTolerance)
    {
        return CollectRun(location.Row(), location.Index(), primaryTolerance,
            secondaryTolerance, true, true, true);
    }

    internal ElementLine ArrangeForwardOpen(ElementLocation location,
        float primaryTolerance, float secondaryTolerance)
    {
        return CollectRun(location.Row(), location.Index(), primaryTolerance,
            secondaryTolerance, true, true);
    }

    /// <summary>
    /// Collects neighbours from every later row (ascending, not first-only). It then adds
    /// neighbours in the origin's own row, leaving out the origin itself. FindNeighbours gets the
    /// tolerances in the same swapped order that CollectRun uses.
    /// </summary>
    internal ElementLine ArrangeSplitForward(ElementLocation location,
        float primaryTolerance, float secondaryTolerance)
    {
        ElementLine result = CollectRun(location.Row(), location.Index(),
            primaryTolerance, secondaryTolerance, true, false);
        ArrayList neighbours = FindNeighbours(location.Element(),
            this[location.Row()], secondaryTolerance, primaryTolerance);
        foreach (int index in neighbours)
        {
            if (index != location.Index())
            {
                result.Include(new ElementLocation(location.Row(), index, rows));
            }
        }
        return result;
    }

    /// <summary>
    /// Mirror of ArrangeSplitForward that walks toward lower row indexes.
    /// </summary>
    internal ElementLine ArrangeSplitBackward(ElementLocation location,
        float primaryTolerance, float secondaryTolerance)
    {
        ElementLine result = CollectRun(location.Row(), location.Index(),
            primaryTolerance, secondaryTolerance, false, false);
        ArrayList neighbours = FindNeighbours(location.Element(),
            this[location.Row()], secondaryTolerance, primaryTolerance);
        foreach (int index in neighbours)
        {
            if (index != location.Index())
            {
                result.Include(new ElementLocation(location.Row(), index, rows));
            }
        }
        return result;
    }

    /// <summary>
    /// Strict variants scan every row through CollectInRows and keep only the first match found.
    /// </summary>
    internal ElementLine ArrangeStrictForward(ElementLocation location,
        float primaryTolerance, float secondaryTolerance)
    {
        return CollectInRows(location.Row(), location.Index(), primaryTolerance,
            secondaryTolerance, true, false);
    }

    internal ElementLine ArrangeStrictBackward(ElementLocation location,
        float primaryTolerance, float secondaryTolerance)
    {
        return CollectInRows(location.Row(), location.Index(), primaryTolerance,
            secondaryTolerance, false, false);
    }

    /// <summary>
    /// Recurses into nested groups first, so a group emptied deep down is removed from its parent
    /// in the same pass. It calls base.Invalidate, which leaves this group's dirty flag and cached
    /// font style unchanged, then returns the result of RemoveEmptyRows.
    /// </summary>
    internal virtual bool RemoveEmptyElements()
    {
        foreach (ElementLocation location in this)
        {
            if (location.Element() is ElementGroup2)
            {
                ElementGroup2 group = (ElementGroup2)location.Element();
                group.RemoveEmptyElements();
                if (group.TotalElementCount() == 0)
                {
                    location.Remove();
                }
            }
        }

        base.Invalidate();
        return rows.RemoveEmptyRows();
    }

    /// <summary>
    /// The location is bound to this group's rows store.
    /// </summary>
    internal ElementLocation CreateLocation(int row, int index)
    {
        return new ElementLocation(row, index, rows);
    }

    /// <summary>
    /// Does not call Invalidate, so cached values stay until something else marks the group dirty.
    /// </summary>
    internal void ClearRows()
    {
        rows.Clear();
    }

    /// <summary>
    /// Also returns true when there are no rows at all.
    /// </summary>
    internal bool AllRowsEmpty()
    {
        for (int i = 0; i < rows.RowCount(); i++)
        {
            if (this[i].ItemCount() != 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Unlike AddElement, this neither sets the parent nor invalidates.
    /// </summary>
    internal void InsertElement(LayoutElement element)
    {
        rows.Insert(element);
    }

    /// <summary>
    /// After sorting, the group reinserts itself into its parent. The cast means the parent must be
    /// an ElementGroup2.
    /// </summary>
    private void SortRows()
    {
        rows.Sort();
        if (Parent() != null)
        {
            ((ElementGroup2)Parent()).InsertElement(this);
        }
    }

    /// <summary>
    /// Takes the first element's style and switches to Mixed at the first element that differs.
    /// With no elements the result is Undefined. Example: Bold, Bold, Italic gives Mixed.
    /// </summary>
    internal static PageFontStyle ComputeFontStyle(IEnumerable elements)
    {
        PageFontStyle style = PageFontStyle.Undefined;
        bool first = true;
        foreach (ElementLocation location in elements)
        {
            if (first)
            {
                style = location.Element().FontStyle();
                first = false;
            }

            if (style != location.Element().FontStyle())
            {
                style = PageFontStyle.Mixed;
                break;
            }
        }
        return style;
    }

    /// <summary>
    /// Unweighted mean of the child centroids. With no elements, 0f / 0f gives NaN. Recalculate
    /// only calls it when some row is non-empty.
    /// </summary>
    internal static PointF ComputeCentroid(IEnumerable elements)
    {
        float x = 0f;
        float y = 0f;
        float count = 0f;
        foreach (ElementLocation location in elements)
        {
            LayoutElement element = location.Element();
            x += element.Centroid().X;
            y += element.Centroid().Y;
            count++;
        }
        return new PointF(x / count, y / count);
    }

    /// <summary>
    /// Plain mean of the child spacings. With no elements the division gives NaN.
    /// </summary>
    internal static float ComputeAverageSpacing(IEnumerable elements)
    {
        float sum = 0f;
        int count = 0;
        foreach (ElementLocation location in elements)
        {
            LayoutElement element = location.Element();
            sum += element.AverageSpacing();
            count++;
        }
        return sum / count;
    }

    /// <summary>
    /// Images count their full area, other elements their area scaled by their own fill ratio, and
    /// the total is divided by the given area. Example: a 10 by 10 image plus 20 by 10 text at
    /// ratio 0.5, inside 40 by 10, gives (100 + 100) / 400 = 0.5. A zero area returns 0.
    /// </summary>
    internal static float ComputeFillRatio(IEnumerable elements, float width, float height)
    {
        float filled = 0f;
        foreach (ElementLocation location in elements)
        {
            LayoutElement element = location.Element();
            if (element is ImageElement)
            {
                filled += element.Bounds().Width * element.Bounds().Height;
            }
            else
            {
                filled += element.FillRatio() * element.Bounds().Width * element.Bounds().Height;
            }
        }

        if (width * height == 0f)
        {
            return 0f;
        }
        return filled / (width * height);
    }

    /// <summary>
    /// Scans all rows in order, skipping the origin and placeholders. A candidate is kept if
    /// GeometryUtil.IsAlignedWith holds. When ascending, a row's scan ends at the first candidate
    /// whose right edge passes the origin's. Otherwise the candidate's left edge must not be left
    /// of the origin's. With firstOnly, the first match ends the search.
    /// </summary>
    private ElementLine CollectInRows(int row, int index, float primaryTolerance,
        float secondaryTolerance, bool ascending, bool firstOnly)
    {
        ElementLine result = new ElementLine();
        LayoutElement origin = this[row][index];
        bool found = false;

        for (int r = 0; r < RowCount(); r++)
        {
            // An empty row starts with more false, so its inner loop never runs.
            bool more = rows.GetRow(r).Count != 0;
            for (int i = 0; more; i++)
            {
                if (r == row && i == index)
                {
                    // The origin is skipped but still counts toward the end-of-row check.
                    more = i + 1 < rows.GetRow(r).Count;
                    continue;
                }

                LayoutElement candidate = this[r][i];
                if (!(candidate is PlaceholderElement))
                {
                    more = !ascending || candidate.Bounds().Right <= origin.Bounds().Right;
                    if (more)
                    {
                        bool aligned = GeometryUtil.IsAlignedWith(origin, candidate);
                        bool leftOk = ascending || candidate.Bounds().Left >= origin.Bounds().Left;
                        if (aligned && leftOk)
                        {
                            result.Add(new ElementLocation(r, i, rows));
                            found = true;
                            if (firstOnly)
                            {
                                break;
                            }
                        }
                    }
                }

                // Stops once the last index of the row has been handled.
                more = more && i + 1 < rows.GetRow(r).Count;
            }

            if (found && firstOnly)
            {
                return result;
            }
        }
        return result;
    }

    private ElementLine CollectRun(int row, int index, float primaryTolerance,
        float secondaryTolerance, bool ascending, bool firstOnly)
    {
        return CollectRun(row, index, primaryTolerance, secondaryTolerance,
            ascending, firstOnly, false);
    }

    /// <summary>
    /// Steps one row at a time from the origin's row, upward if ascending and downward otherwise.
    /// Rows that are empty or have empty bounds are skipped. A row that does not overlap the
    /// origin's row ends the walk when ascending or when stopWhenMisaligned is set; otherwise it is
    /// skipped. Example: origin in row 3, descending, row 2 empty, row 1 overlapping with
    /// neighbours at 0 and 2. This adds (1,0) and (1,2), and stops there if firstOnly.
    /// </summary>
    private ElementLine CollectRun(int row, int index, float primaryTolerance,
        float secondaryTolerance, bool ascending, bool firstOnly,
        bool stopWhenMisaligned)
    {
        ElementLine result = new ElementLine();
        LayoutElement origin = this[row][index];
        int current = row;
        FlowBlock originRun = this[row];
        bool more;

        do
        {
            more = true;
            if (ascending)
            {
                current++;
            }
            else
            {
                current--;
            }

            // In a do-while, continue jumps to the condition, so setting more to false here ends
            // the loop at either end of the rows.
            if (ascending ? current >= RowCount() : current < 0)
            {
                more = false;
                continue;
            }

            FlowBlock run = this[current];
            if (run.ItemCount() == 0 || run.Bounds().IsEmpty)
            {
                continue;
            }

            if (!GeometryUtil.RunsOverlap(originRun, run))
            {
                if (ascending || stopWhenMisaligned)
                {
                    more = false;
                }
                continue;
            }

            ArrayList neighbours = FindNeighbours(origin, run, secondaryTolerance,
                primaryTolerance);
            if (neighbours.Count == 0)
            {
                continue;
            }

            foreach (int i in neighbours)
            {
                result.Add(new ElementLocation(current, i, rows));
            }

            if (firstOnly)
            {
                more = false;
            }
        } while (more);

        return result;
    }

    /// <summary>
    /// A candidate qualifies when its vertical distance is below verticalLimit and it either
    /// overlaps the origin or its horizontal distance is below horizontalLimit. Both comparisons
    /// are strict. The indexes returned are positions within run.
    /// </summary>
    private ArrayList FindNeighbours(LayoutElement origin, FlowBlock run,
        float horizontalLimit, float verticalLimit)
    {
        ArrayList indexes = new ArrayList();
        for (int i = 0; i < run.ItemCount(); i++)
        {
            LayoutElement candidate = run[i];
            if (candidate is PlaceholderElement)
            {
                continue;
            }

            // Written as a negated less-than, so a NaN distance is also rejected.
            if (!(GeometryUtil.VerticalDistance(origin, candidate) < verticalLimit))
            {
                continue;
            }

            if (GeometryUtil.Overlaps(origin, candidate) ||
                GeometryUtil.HorizontalDistance(origin, candidate) < horizontalLimit)
            {
                indexes.Add(i);
            }
        }
        return indexes;
    }

    #region Bounds

    /// <summary>
    /// dirty is cleared first so that getters called during the updates, such as Bounds in
    /// UpdateFillRatio, do not re-enter Recalculate. The cursor is saved because the Compute
    /// helpers enumerate this group. Sorting comes first so the anchor point is read from the
    /// sorted first row.
    /// </summary>
    private void Recalculate()
    {
        dirty = false;
        if (!AllRowsEmpty())
        {
            rows.SavePosition();
            SortRows();
            UpdateCentroid();
            UpdateAverageSpacing();
            UpdateAnchorPoint();
            UpdateFillRatio();
            UpdateFontStyle();
            rows.RestorePosition();
            return;
        }

        centroid = default(PointF);
        averageSpacing = 0f;
        anchorPoint = default(PointF);
        fillRatio = 0f;
        fontStyle = PageFontStyle.Undefined;
    }

    private void UpdateCentroid()
    {
        centroid = ComputeCentroid(this);
    }

    private void UpdateAverageSpacing()
    {
        averageSpacing = ComputeAverageSpacing(this);
    }

    /// <summary>
    /// Uses the first element of the first non-empty row. The throw cannot be reached from
    /// Recalculate, which only runs this when some row has elements.
    /// </summary>
    private void UpdateAnchorPoint()
    {
        int row = 0;
        while (row < rows.RowCount() && rows.GetRow(row).Count == 0)
        {
            row++;
        }
        if (row == rows.RowCount())
        {
            throw new InvalidOperationException(
                LanvoDex.Actions.PdfNamedAction.DecryptString("", 9));
        }

        anchorPoint = ((LayoutElement)rows.GetRow(row)[0]).AnchorPoint();
    }

    private void UpdateFillRatio()
    {
        fillRatio = ComputeFillRatio(this, Bounds().Width, Bounds().Height);
    }

    private void UpdateFontStyle()
    {
        fontStyle = ComputeFontStyle(this);
    }

    #endregion Bounds

    internal int RowCount()
    {
        return rows.RowCount();
    }

    /// <summary>
    /// The getter wraps the row in a new FlowBlock on each call. The setter replaces the row with
    /// the block's flattened elements and does not invalidate.
    /// </summary>
    internal FlowBlock this[int index]
    {
        get
        {
            return new FlowBlock(rows.GetRow(index));
        }
        set
        {
            rows.SetRow(index, value.FlattenElements());
        }
    }

    /// <summary>
    /// Recalculate may re-sort the rows, but the rectangle itself comes from the rows store.
    /// </summary>
    internal override RectangleF Bounds()
    {
        if (dirty)
        {
            Recalculate();
        }

        return rows.Bounds();
    }

    /// <summary>
    /// Appends each element's description row by row, with a separator returned by DecryptString
    /// after every row.
    /// </summary>
    internal override string DescribeElements()
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < rows.RowCount(); i++)
        {
            ArrayList arrList = rows.GetRow(i);
            foreach (LayoutElement element in arrList)
            {
                sb.Append(element.DescribeElements());
            }
            sb.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("", 4));
        }

        return sb.ToString();
    }

    /// <summary>
    /// Reads row 0, index 0 directly, so it needs a non-empty first row.
    /// </summary>
    internal override RectangleF FirstElementBounds()
    {
        ArrayList first = rows.GetRow(0);
        return (first[0] as LayoutElement).FirstElementBounds();
    }

    internal override void SetFirstElementBounds(RectangleF value)
    {
    }

    internal override PointF Centroid()
    {
        if (dirty)
        {
            Recalculate();
        }

        return centroid;
    }

    internal override float AverageSpacing()
    {
        if (dirty)
        {
            Recalculate();
        }

        return averageSpacing;
    }

    internal override PointF AnchorPoint()
    {
        if (dirty)
        {
            Recalculate();
        }

        return anchorPoint;
    }

    /// <summary>
    /// Overwrites the cached field; the next Recalculate after the group becomes dirty replaces it.
    /// </summary>
    internal override void SetAnchorPoint(PointF anchorPoint)
    {
        this.anchorPoint = anchorPoint;
    }

    internal override float FillRatio()
    {
        if (dirty)
        {
            Recalculate();
        }

        return fillRatio;
    }

    internal override PageFontStyle FontStyle()
    {
        if (dirty)
        {
            Recalculate();
        }
        return fontStyle;
    }

    /// <summary>
    /// Delegates to rows without checking the dirty flag.
    /// </summary>
    internal double Width()
    {
        return rows.Width();
    }

    ElementLocation IElementCursor.CurrentLocation()
    {
        return rows.Current();
    }

    /// <summary>
    /// The location at the shared cursor, as moved by MoveNext.
    /// </summary>
    public override object Current
    {
        get
        {
            return rows.Current();
        }
    }

    /// <summary>
    /// Counts only direct elements, so a nested group counts as one.
    /// </summary>
    internal int TotalElementCount()
    {
        int count = 0;
        for (int i = 0; i < rows.RowCount(); i++)
        {
            count += rows.GetRow(i).Count;
        }
        return count;
    }

    internal override bool IsContainer()
    {
        return true;
    }

    /// <summary>
    /// Compares row values by absolute value. With no rows, max stays negative infinity and 0 is
    /// returned.
    /// </summary>
    internal override float MaximumMagnitude()
    {
        float max = float.NegativeInfinity;
        for (int i = 0; i < RowCount(); i++)
        {
            if (max < Math.Abs(this[i].MaximumMagnitude()))
            {
                max = this[i].MaximumMagnitude();
            }
        }

        if (max == float.NegativeInfinity)
        {
            return 0f;
        }
        return max;
    }

    /// <summary>
    /// Returns an empty string when every row is empty. Otherwise it starts from the first element
    /// of the first non-empty row, and if any element's text differs, it returns the string from
    /// DecryptString instead.
    /// </summary>
    internal override string Text()
    {
        string text = "";
        if (AllRowsEmpty())
        {
            return text;
        }

        int first = 0;
        while (this[first].ItemCount() == 0)
        {
            first++;
        }
        text = this[first][0].Text();
        foreach (ElementLocation location in this)
        {
            if (text != location.Element().Text())
            {
                text = LanvoDex.Actions.PdfNamedAction.DecryptString("", 10);
                break;
            }
        }

        return text;
    }

    /// <summary>
    /// Divides by the total row count, so empty rows pull the mean down. It returns 0 when every
    /// row is empty.
    /// </summary>
    internal override float AverageRatio()
    {
        float sum = 0f;
        for (int i = 0; i < RowCount(); i++)
        {
            sum += this[i].AverageRatio();
        }

        if (AllRowsEmpty())
        {
            return 0f;
        }
        return sum / RowCount();
    }

    internal override bool IsVisible()
    {
        return true;
    }
}
