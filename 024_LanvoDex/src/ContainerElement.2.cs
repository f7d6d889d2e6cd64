/*
 * A container of page elements held as rows in a TwoDimensionList, which also serves as its own
 * enumerator and answers geometric queries over its children. Adding or removing children calls
 * ResetState, and the Location, Height, Anchor, FillRatio, Style and Bounds getters then rebuild
 * their cached values through ReLayout on the next read. Iteration runs through the list's single
 * shared cursor, so GetEnumerator, Rewind and every foreach over this container restart the same
 * position. Query methods return ElementList sets of SegmentRef (row, column) references into the
 * rows, built from rectangle intersection tests or from neighbour searches above, below or across
 * rows around an origin element.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using PageElementSortDimensionEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum;

//Holds a list of rows of page elements
internal class ContainerElement : Element, IElementCursor, IEnumerator, IEnumerable
{
    internal static int InvalidIndex = -1;
    internal static float Unbounded = float.PositiveInfinity;

    /// <summary>
    /// Starts true so the first read of any cached property runs ReLayout.
    /// </summary>
    bool _reLayout = true;
    FontStyle _fontStyle;
    PointF _location;
    float _height;
    PointF _anchor;
    float _fillRatio;
    ElementList _sortedGroup;
    TwoDimensionList _pageElements;

    #region Constructor
    internal ContainerElement()
    {
        _pageElements = new TwoDimensionList();
    }

    /// <summary>
    /// Each item goes through the virtual AddElement, so an override sees every element and each
    /// one gets this as its container.
    /// </summary>
    internal ContainerElement(ArrayList list)
    {
        _pageElements = new TwoDimensionList();
        foreach (Element item in list)
        {
            this.AddElement(item);
        }
    }
    #endregion

    #region Interface method

    /// <summary>
    /// Add an Element
    /// </summary>
    /// <param name="pageElement"></param>
    /// <returns></returns>
    internal virtual bool AddElement(Element pageElement)
    {
        // The element is not removed from any previous container; only its IContainer reference is
        // overwritten.
        _pageElements.Add(pageElement);
        pageElement.IContainer = this;
        // Invalidates the cached layout values so the next property read recomputes them.
        this.ResetState();
        return true;
    }

    /// <summary>
    /// Add every element of another container.
    /// </summary>
    /// <param name="listClass"></param>
    internal void AddElementsFrom(ContainerElement listClass)
    {
        // Enumerating the source moves its shared cursor, and the elements stay in the source as
        // well, now pointing to this container.
        foreach (SegmentRef item in listClass)
            AddElement(item.GetElement());
    }

    /// <summary>
    /// Add a range of elements and make this their container.
    /// </summary>
    /// <param name="items"></param>
    internal virtual void AddRange(ArrayList items)
    {
        // ResetState runs once after the whole range is added and the container links are set.
        _pageElements.AddRange(items);
        foreach (Element item in items)
        {
            item.IContainer = this;
        }
        ResetState();
    }

    internal void RemoveElement(Element pageElement)
    {
        _pageElements.Remove(pageElement);
        ResetState();
    }

    internal void DetachElement(Element pageElement)
    {
        // Unlike RemoveElement, this does not call ResetState, so cached values stay as they were
        // until something else invalidates them.
        _pageElements.Detach(pageElement);
    }

    internal override void ResetState()
    {
        // Clearing the style and raising the flag makes the getters recompute lazily rather than
        // here.
        _fontStyle = FontStyle.Undefined;
        _reLayout = true;
        base.ResetState();
    }
    #endregion

    /// <summary>
    /// Get all elements, row after row.
    /// </summary>
    /// <returns></returns>
    internal ArrayList CollectElements()
    {
        ArrayList elements = new ArrayList();
        // Walks rows and columns by index, so the shared enumeration cursor is left untouched.
        for (int i = 0; i < _pageElements.Count; i++)
        {
            for (int j = 0; j < _pageElements[i].Count; j++)
            {
                elements.Add(_pageElements[i][j]);
            }
        }
        return elements;
    }

    internal override void Render(DrawSite drawingSite)
    {
        // Reading Anchor may run ReLayout first. The marker is a 2-unit horizontal line starting
        // at the anchor, drawn before the children.
        PointF end = new PointF(this.Anchor.X + 2f, this.Anchor.Y);
        ElementKey marker = ElementKey.CreateLine(this.Anchor, end);
        marker.SetPen(new StrokePen(PenColors.Guide));
        drawingSite.Draw(marker);
        foreach (SegmentRef item in this)
        {
            item.GetElement().Render(drawingSite);
        }
    }

    internal ElementList GroupByDimension(PageElementSortDimensionEnum dimension, bool descending)
    {
        // The same ElementList instance is reused and returned by every call, so a later call
        // overwrites the contents a caller got earlier.
        if (_sortedGroup != null)
        {
            // Sort is applied to the emptied list with the new dimension and order before
            // refilling; the Sort after the loop does the actual ordering.
            _sortedGroup.Clear();
            _sortedGroup.Sort(dimension, descending);
        }
        else
        {
            _sortedGroup = new ElementList(dimension, descending);
        }
        for (int i = 0; i < SegmentCount; i++)
        {
            for (int j = 0; j < _pageElements[i].Count; j++)
            {
                // One SegmentRef per cell, pointing back into the live rows, so the result
                // reflects later edits to those positions.
                _sortedGroup.Add(new SegmentRef(i, j, _pageElements));
            }
        }
        _sortedGroup.Sort(dimension, descending);
        return _sortedGroup;
    }

    internal bool HasNonSyElement()
    {
        bool found = false;
        // Uses the shared cursor, so this resets any enumeration in progress; the result is true
        // as soon as one TextBlock2 child is found.
        foreach (SegmentRef item in this)
        {
            if (item.GetElement() is TextBlock2)
            {
                found = true;
                break;
            }
        }
        return found;
    }

    #region GetEnumerator Method

    internal IElementCursor Rewind()
    {
        // The container itself is the cursor; resetting here restarts any other enumeration over
        // this container.
        IElementCursor cursor = this;
        cursor.ResetCursor();
        return cursor;
    }

    /// <summary>
    /// Get a list-style enumerator.
    /// </summary>
    /// <returns></returns>
    public override IEnumerator GetEnumerator()
    {
        // Returns this rather than a new object, so only one enumeration can be active at a time
        // and a nested foreach over the same container disturbs the outer one.
        IEnumerator enumerator = this;
        enumerator.Reset();
        return enumerator;
    }

    /// <summary>
    /// Get a list-style enumerator.
    /// </summary>
    /// <returns></returns>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }
    #endregion

    internal bool IsFull()
    {
        return _pageElements.IsFull();
    }

    #region Enumerator
    void IElementCursor.ResetCursor()
    {
        _pageElements.Current_Reset();
    }

    bool IElementCursor.MoveNextRow()
    {
        return _pageElements.MoveNextRow();
    }

    bool IElementCursor.MoveNextItem()
    {
        return _pageElements.MoveNextItem();
    }

    SegmentRef IElementCursor.CurrentSegment
    {
        get
        {
            return _pageElements.Current;
        }
    }

    public override void ClearSegments()
    {
        _pageElements.Current_Reset();
    }

    public override object CurrentItem
    {
        get
        {
            return _pageElements.Current;
        }
    }

    public override bool MoveNext()
    {
        // When the current row has no further item, moves on through following rows until one
        // yields an item or the rows run out, so empty rows are skipped.
        bool hasItem = _pageElements.MoveNextItem();
        while (!hasItem && _pageElements.MoveNextRow())
        {
            hasItem = _pageElements.MoveNextItem();
        }
        return hasItem;
    }
    #endregion

    internal ElementList GetIntersectingSet(RectangleF rect)
    {
        // The true flag makes the result keep only elements whose bounds pass
        // GeometryHelper.IsInside against the rectangle, not every element that merely touches it.
        return this.FindIntersectingSet(rect, true);
    }

    internal ElementBucket BuildVisibleItems(RectangleF rect)
    {
        // Threshold 2 is applied as an absolute size: an element is taken only if its intersection
        // with the rectangle is wider and taller than 2 units.
        ElementList rows = this.CollectRows(rect, 2f, false);
        ElementBucket bucket = new ElementBucket();
        foreach (SegmentRef item in rows)
        {
            ((ContainerElement)bucket).AddElement(item.GetElement());
            item.Remove();
        }
        // After removals, nested containers left with no items are pruned and the rows are
        // refreshed.
        LayoutNested();
        return bucket;
    }

    internal ElementList FindIntersectingSet(RectangleF rect, bool isInclueH)
    {
        // An empty rectangle yields null rather than an empty list, so callers must check for
        // null.
        if (rect.IsEmpty)
        {
            return null;
        }
        ElementList _restList = new ElementList();
        // Create and SubWidthEmptyRow bracket the scan here in the same way as in CollectRows and
        // ReLayout.
        this._pageElements.Create();

        foreach (SegmentRef item in this)
        {
            RectangleF intersect = RectangleF.Intersect(item.GetElement().Bounds, rect);
            if (intersect.IsEmpty)
            {
                continue;
            }
            // With isInclueH set, a touching element is still skipped unless
            // GeometryHelper.IsInside accepts its bounds against the rectangle.
            if (isInclueH && !GeometryHelper.IsInside(item.GetElement().Bounds, rect))
            {
                continue;
            }
            _restList.Add(item);
        }

        this._pageElements.SubWidthEmptyRow();
        return _restList;
    }

    internal ElementList CollectRowsInBounds(RectangleF rect, float compareHeight)
    {
        return this.CollectRows(rect, compareHeight, true);
    }

    /// <summary>
    /// Recurses into nested containers and returns their qualifying leaf elements instead of the
    /// container itself; rows passed through a nested call are positions inside that nested
    /// container.
    /// </summary>
    internal ElementList CollectSizedRows(RectangleF rect, float compareHeight)
    {
        ElementList result = new ElementList();
        // This passes true to CollectRows, so the ratio tests of the four-argument compareList
        // apply.
        ElementList rows = this.CollectRowsInBounds(rect, compareHeight);
        foreach (SegmentRef item in rows)
        {
            if (item.GetElement() is ContainerElement)
            {
                result.AddRange(((ContainerElement)item.GetElement()).CollectSizedRows(rect, compareHeight));
            }
            else
            {
                result.Add(item);
            }
        }
        return result;
    }

    internal ElementList CollectRows(RectangleF rect, float compareHeight, bool isInclueH)
    {
        if (rect.IsEmpty)
        {
            return null;
        }
        ElementList _restList = new ElementList();
        this._pageElements.Create();

        foreach (SegmentRef item in this)
        {
            RectangleF intersect = RectangleF.Intersect(item.GetElement().Bounds, rect);
            if (intersect.IsEmpty)
            {
                continue;
            }

            if (isInclueH)
            {
                // compareHeight acts as a ratio in this branch and as an absolute width and height
                // in the other.
                if (compareList(item, compareHeight, intersect, rect))
                {
                    _restList.Add(item);
                }
            }
            else
            {
                if (compareList(compareHeight, intersect))
                {
                    _restList.Add(item);
                }
            }
        }

        this._pageElements.SubWidthEmptyRow();
        return _restList;
    }

    private static bool compareList(SegmentRef item, float compareHeight, RectangleF intersect, RectangleF rect)
    {
        // Accepts when the overlap covers more than the threshold share of the rectangle's area:
        // with a 10 by 10 rectangle and a 60 square unit intersection, 0.6 beats a threshold of
        // 0.5. The later tests are tried only if this one fails.
        if (GeometryHelper.Area(intersect) / GeometryHelper.Area(rect) > compareHeight)
            return true;
        if (GeometryHelper.OverlapRatio(item.GetElement().Bounds, rect) == 1f
            && GeometryHelper.CoverageRatio(item.GetElement().Bounds, rect) > compareHeight)
            return true;
        // Reached only when the first two tests fail; a ratio other than exactly 1 rejects the
        // item outright.
        if (GeometryHelper.OverlapRatio(rect, item.GetElement().Bounds) != 1f)
            return false;
        return GeometryHelper.CoverageRatio(rect, item.GetElement().Bounds) > compareHeight;
    }

    private static bool compareList(float compareHeight, RectangleF intersect)
    {
        // Both sides must strictly exceed the threshold: with 2, a 3 by 1 intersection is rejected
        // because its height is not above 2.
        if (intersect.Width > compareHeight)
        {
            return intersect.Height > compareHeight;
        }
        return false;
    }

    internal ElementList CreateRowSet(SegmentRef segment, float averageCharWidth, float averageCharHeight)
    {
        // Searches upward only, keeps the first row that yields neighbours, and skips past
        // misaligned rows instead of stopping.
        bool downward = false;
        bool firstOnly = true;
        return this.CollectRowSet(segment.GetRow(), segment.GetColumn(), averageCharWidth, averageCharHeight, downward, firstOnly);
    }

    internal ElementList CreateRowSetWithFlag(SegmentRef segment, float averageCharWidth, float averageCharHeight)
    {
        // Same upward, first-row search as CreateRowSet, but the search ends at the first
        // misaligned row.
        bool downward = false;
        bool firstOnly = true;
        return this.CollectRowSet(segment.GetRow(), segment.GetColumn(), averageCharWidth, averageCharHeight, downward, firstOnly, true);
    }

    internal ElementList CreateRowSetStrict(SegmentRef segment, float averageCharWidth, float averageCharHeight)
    {
        // Searches downward and keeps the first row that yields neighbours.
        bool downward = true;
        bool firstOnly = true;
        return this.CollectRowSet(segment.GetRow(), segment.GetColumn(), averageCharWidth, averageCharHeight, downward, firstOnly, true);
    }

    internal ElementList CreateRowSetLoose(SegmentRef segment, float averageCharWidth, float averageCharHeight)
    {
        // CollectRowSet stops at the first misaligned row whenever it searches downward, so this
        // returns the same set as CreateRowSetStrict.
        bool downward = true;
        bool firstOnly = true;
        return this.CollectRowSet(segment.GetRow(), segment.GetColumn(), averageCharWidth, averageCharHeight, downward, firstOnly);
    }

    internal ElementList BuildColumns(SegmentRef segment, float averageCharWidth, float averageCharHeight)
    {
        // Collects neighbours from every aligned row below the origin until a misaligned row is
        // met, then appends the origin's own-row neighbours.
        bool downward = true;
        bool firstOnly = false;
        ElementList result = this.CollectRowSet(segment.GetRow(), segment.GetColumn(), averageCharWidth, averageCharHeight, downward, firstOnly);
        ArrayList neighbours = this.FindNeighbourIndexes(segment.GetElement(), this[segment.GetRow()], averageCharHeight, averageCharWidth);
        foreach (int index in neighbours)
        {
            // The origin is excluded from its own row's neighbours, since FindNeighbourIndexes
            // would otherwise match it against itself.
            if (index != segment.GetColumn())
            {
                result.Append(new SegmentRef(segment.GetRow(), index, _pageElements));
            }
        }
        return result;
    }

    internal ElementList BuildRows(SegmentRef segment, float averageCharWidth, float averageCharHeight)
    {
        // Collects neighbours from every aligned row above the origin, skipping misaligned rows,
        // then appends the origin's own-row neighbours other than itself.
        bool downward = false;
        bool firstOnly = false;
        ElementList result = this.CollectRowSet(segment.GetRow(), segment.GetColumn(), averageCharWidth, averageCharHeight, downward, firstOnly);
        ArrayList neighbours = this.FindNeighbourIndexes(segment.GetElement(), this[segment.GetRow()], averageCharHeight, averageCharWidth);
        foreach (int index in neighbours)
        {
            if (index != segment.GetColumn())
            {
                result.Append(new SegmentRef(segment.GetRow(), index, _pageElements));
            }
        }
        return result;
    }

    internal ElementList CreateSplitSet(SegmentRef segment, float averageCharWidth, float averageCharHeight)
    {
        // Scans all rows; in each row it stops at the first non-separator element whose right edge
        // passes the origin's right edge.
        bool alignRight = true;
        bool firstOnly = false;
        ElementList result = this.CollectAcrossRows(segment.GetRow(), segment.GetColumn(), averageCharWidth, averageCharHeight, alignRight, firstOnly);
        return result;
    }

    internal ElementList CreateTrailingSet(SegmentRef segment, float averageCharWidth, float averageCharHeight)
    {
        // Scans every element of every row and keeps those in the origin's band whose left edge is
        // at or right of the origin's left edge.
        bool alignRight = false;
        bool firstOnly = false;
        ElementList result = this.CollectAcrossRows(segment.GetRow(), segment.GetColumn(), averageCharWidth, averageCharHeight, alignRight, firstOnly);
        return result;
    }

    internal virtual bool LayoutNested()
    {
        foreach (SegmentRef item in this)
        {
            if (item.GetElement() is ContainerElement)
            {
                ContainerElement nested = (ContainerElement)item.GetElement();
                nested.LayoutNested();
                // A nested container is removed once its own layout leaves it with no items, so
                // empty groups do not linger in the rows.
                if (nested.TotalSegmentCount == 0)
                {
                    item.Remove();
                }
            }
        }
        // This calls the base ResetState, not the override, so this class's _reLayout flag and
        // cached style are left as they were.
        base.ResetState();
        return _pageElements.Refresh();
    }

    internal SegmentRef CreateSegmentRef(int row, int col)
    {
        return new SegmentRef(row, col, _pageElements);
    }

    internal void Trim()
    {
        _pageElements.Trim();
    }

    internal bool HasEmptySegment()
    {
        // Despite the name, returns true only when no row holds any item, which also covers a
        // container with zero rows.
        bool allEmpty = true;
        for (int i = 0; i < _pageElements.Count; i++)
        {
            if (this[i].ItemCount != 0)
            {
                allEmpty = false;
                break;
            }
        }
        return allEmpty;
    }

    private void SyncContainer()
    {
        // Normalizes the rows and then detaches this container from its parent's rows through
        // DetachElement.
        _pageElements.Normalize();
        if (IContainer != null)
        {
            ((ContainerElement)IContainer).DetachElement(this);
        }
    }

    internal static FontStyle ComputeFontStyle(IEnumerable items)
    {
        // With no items the result stays Undefined; one differing style among the items turns it
        // into Mixed and ends the scan.
        FontStyle style = FontStyle.Undefined;
        bool first = true;
        foreach (SegmentRef item in items)
        {
            if (first)
            {
                style = item.GetElement().Style;
                first = false;
            }
            if (style != item.GetElement().Style)
            {
                style = FontStyle.Mixed;
                break;
            }
        }
        return style;
    }

    internal static PointF ComputeCenter(IEnumerable items)
    {
        float sumX = 0f;
        float sumY = 0f;
        float count = 0f;
        foreach (SegmentRef item in items)
        {
            Element element = item.GetElement();
            sumX += element.Location.X;
            sumY += element.Location.Y;
            count++;
        }
        // With no items both sums and the count are zero and float division gives NaN; ReLayout
        // calls this only after HasEmptySegment reports some items.
        return new PointF(sumX / count, sumY / count);
    }

    internal static float ComputeAverageHeight(IEnumerable items)
    {
        float sum = 0f;
        int count = 0;
        foreach (SegmentRef item in items)
        {
            Element element = item.GetElement();
            sum += element.Height;
            count++;
        }
        // Same empty-input case as ComputeCenter: integer count zero turns the float division into
        // NaN.
        return sum / count;
    }

    internal static float ComputeFillRatio(IEnumerable items, float width, float height)
    {
        float filled = 0f;
        foreach (SegmentRef item in items)
        {
            Element element = item.GetElement();
            // Text blocks count their full area, while other elements count only their own filled
            // share: a 10 by 10 text block plus a 10 by 10 element of ratio 0.5 in a 20 by 10 box
            // gives (100 + 50) / 200 = 0.75.
            if (element is TextBlock)
            {
                filled += element.Bounds.Width * element.Bounds.Height;
            }
            else
            {
                filled += element.FillRatio * element.Bounds.Width * element.Bounds.Height;
            }
        }
        // A zero-area box returns 0 instead of dividing by zero.
        if (width * height == 0f)
        {
            return 0f;
        }
        return filled / (width * height);
    }

    private ElementList CollectAcrossRows(int row, int col, float averageCharWidth, float averageCharHeight, bool alignRight, bool firstOnly)
    {
        ElementList result = new ElementList();
        Element origin = this[row].ItemAt(col);
        for (int r = 0; r < SegmentCount; r++)
        {
            // An empty row is skipped by never entering the column loop.
            bool more = _pageElements[r].Count != 0;
            for (int c = 0; more; c++)
            {
                if (row != r || col != c)
                {
                    Element candidate = this[r].ItemAt(c);
                    if (!(candidate is SeparatorElement))
                    {
                        // Only with alignRight can this end the row early: with an origin right
                        // edge of 100 and row right edges 40, 80, 120, 160, the third element
                        // stops the scan and the fourth is never read.
                        more = !alignRight || candidate.Bounds.Right <= origin.Bounds.Right;
                        if (more)
                        {
                            bool sameBand = GeometryHelper.IsSameBand(origin, candidate);
                            // Without alignRight the row scan never stops early, so the left-edge
                            // test is what filters candidates.
                            bool fromLeft = alignRight || candidate.Bounds.Left >= origin.Bounds.Left;
                            if (sameBand && fromLeft)
                            {
                                result.Add(new SegmentRef(r, c, _pageElements));
                                if (firstOnly)
                                {
                                    // With firstOnly the first match in row-major order ends the
                                    // whole search.
                                    return result;
                                }
                            }
                        }
                    }
                }
                // Separators and the origin leave more unchanged, so they never stop a row; the
                // index bound ends the loop at the row's last element.
                more = more && c + 1 < _pageElements[r].Count;
            }
        }
        return result;
    }

    private ElementList CollectRowSet(int row, int col, float averageCharWidth, float averageCharHeight, bool downward, bool firstOnly)
    {
        return this.CollectRowSet(row, col, averageCharWidth, averageCharHeight, downward, firstOnly, false);
    }

    private ElementList CollectRowSet(int row, int col, float averageCharWidth, float averageCharHeight, bool downward, bool firstOnly, bool stopAtMisaligned)
    {
        ElementList result = new ElementList();
        Element origin = this[row].ItemAt(col);
        // Walks away from the origin row one row at a time, upward or downward, until the list
        // ends or a stop condition breaks the loop.
        int current = row;
        ElementList2 originRow = this[row];
        while (true)
        {
            if (downward)
            {
                current++;
                if (current >= SegmentCount)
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

            ElementList2 candidateRow = this[current];
            // Rows with no items or with empty bounds are passed over without counting as
            // misaligned.
            if (candidateRow.ItemCount == 0)
            {
                continue;
            }
            RectangleF rowBounds = candidateRow.Bounds;
            if (rowBounds.IsEmpty)
            {
                continue;
            }
            bool aligned = GeometryHelper.IsAligned(originRow, candidateRow);
            if (!aligned)
            {
                // A downward search always stops at the first misaligned row; an upward one stops
                // only when stopAtMisaligned is set and otherwise skips it.
                if (downward || stopAtMisaligned)
                {
                    break;
                }
                continue;
            }
            ArrayList neighbours = this.FindNeighbourIndexes(origin, candidateRow, averageCharHeight, averageCharWidth);
            // A row with no neighbours does not end a firstOnly search; the walk continues to the
            // next row.
            if (neighbours.Count == 0)
            {
                continue;
            }
            foreach (int index in neighbours)
            {
                result.Add(new SegmentRef(current, index, _pageElements));
            }
            if (firstOnly)
            {
                break;
            }
        }
        return result;
    }

    private ArrayList FindNeighbourIndexes(Element origin, ElementList2 candidateRow, float averageCharHeight, float averageCharWidth)
    {
        ArrayList indexes = new ArrayList();
        for (int i = 0; i < candidateRow.ItemCount; i++)
        {
            Element candidate = candidateRow.ItemAt(i);
            if (candidate is SeparatorElement)
            {
                continue;
            }
            // Written as a negated less-than, so a NaN distance also rejects the candidate.
            // Example: with char width 5 and height 10, a candidate 3 units away horizontally and
            // 8 vertically is kept.
            if (!(GeometryHelper.HorizontalDistance(origin, candidate) < averageCharWidth))
            {
                continue;
            }
            if (GeometryHelper.Overlaps(origin, candidate)
                || GeometryHelper.VerticalDistance(origin, candidate) < averageCharHeight)
            {
                indexes.Add(i);
            }
        }
        return indexes;
    }

    private void ReLayout()
    {
        // The flag is cleared first because UpdateFillRatio reads Bounds, whose getter would
        // otherwise call ReLayout again without end.
        _reLayout = false;
        // The cached values are recomputed only when some row has items; otherwise they are zeroed
        // below.
        if (!HasEmptySegment())
        {
            _pageElements.Create();
            // Runs before the Update calls, so the computations see the rows after Normalize.
            SyncContainer();
            UpdateLocation();
            UpdateHeight();
            UpdateAnchor();
            UpdateFillRatio();
            UpdateFontStyle();
            _pageElements.SubWidthEmptyRow();
            return;
        }
        _location = default(PointF);
        _height = 0f;
        _anchor = default(PointF);
        _fillRatio = 0f;
        _fontStyle = FontStyle.Undefined;
    }

    private void UpdateLocation()
    {
        _location = ComputeCenter(this);
    }

    private void UpdateHeight()
    {
        _height = ComputeAverageHeight(this);
    }

    private void UpdateAnchor()
    {
        // Needs an item at row 0, column 0; ReLayout only checks that some row has items, so an
        // empty first row reaches this throw.
        if (_pageElements.Count == 0 || _pageElements[0].Count == 0)
        {
            throw new InvalidOperationException(PdfNamedAction.DecryptString("", 5));
        }
        _anchor = ((Element)_pageElements[0][0]).Anchor;
    }

    private void UpdateFillRatio()
    {
        _fillRatio = ComputeFillRatio(this, Bounds.Width, Bounds.Height);
    }

    private void UpdateFontStyle()
    {
        _fontStyle = ComputeFontStyle(this);
    }

    #region Get Set of inner list

    /// <summary>
    /// Return Row count of this 2D list
    /// </summary>
    internal int SegmentCount
    {
        get
        {
            return _pageElements.Count;
        }
    }

    /// <summary>
    /// Get or replace all items of a row according to the Row`s index
    /// </summary>
    /// <param name="nRow"></param>
    /// <returns></returns>
    internal ElementList2 this[int nRow]
    {
        // Each read wraps the row in a new ElementList2, so changes made through the wrapper reach
        // the stored row only through the setter.
        get
        {
            return new ElementList2(_pageElements[nRow]);
        }
        set
        {
            // Replacing a row does not call ResetState, so cached layout values are not
            // invalidated by this setter.
            _pageElements[nRow] = value.CollectElements();
        }
    }

    /// <summary>
    /// Get the total count of all items of 2d list
    /// </summary>
    internal int TotalSegmentCount
    {
        get
        {
            int _count = 0;
            for (int i = 0; i < _pageElements.Count; i++)
            {
                _count += _pageElements[i].Count;
            }
            return _count;
        }
    }
    #endregion

    #region Override methods

    /// <summary>
    /// return the combined bound of all elements.
    /// </summary>
    internal override RectangleF Bounds
    {
        get
        {
            // Only the cached values depend on ReLayout here; the rectangle itself is asked of the
            // rows on every read.
            if (_reLayout)
            {
                this.ReLayout();
            }
            return _pageElements.GetBounds();
        }
    }

    /// <summary>
    /// Return text of all items, each row followed by a line break
    /// </summary>
    internal override string Text
    {
        get
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < this._pageElements.Count; i++)
            {
                foreach (Element item in this._pageElements[i])
                {
                    sb.Append(item.Text);
                }
                // Every row, including the last and any empty one, ends with a line break; with
                // zero rows the text is empty.
                sb.Append("\r\n");
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// return the average location of the elements.
    /// </summary>
    internal override PointF Location
    {
        get
        {
            if (_reLayout)
            {
                this.ReLayout();
            }

            return _location;
        }
    }

    /// <summary>
    /// return the average height of the elements
    /// </summary>
    internal override float Height
    {
        get
        {
            if (_reLayout)
            {
                this.ReLayout();
            }

            return _height;
        }
    }

    /// <summary>
    /// return or set the anchor of the first element
    /// </summary>
    internal override PointF Anchor
    {
        get
        {
            if (_reLayout)
            {
                this.ReLayout();
            }

            return _anchor;
        }
        set
        {
            // A set value holds only until the next ReLayout, which replaces it with the first
            // element's anchor.
            _anchor = value;
        }
    }

    internal override float FillRatio
    {
        get
        {
            if (_reLayout)
            {
                this.ReLayout();
            }
            return _fillRatio;
        }
    }

    /// <summary>
    /// return the font style of the list
    /// </summary>
    internal override FontStyle Style
    {
        get
        {
            if (_reLayout)
            {
                this.ReLayout();
            }
            return _fontStyle;
        }
    }

    internal double Spacing
    {
        get
        {
            return _pageElements.GetTotalWidth();
        }
    }

    internal override bool IsComposite
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Get the highest extent of the rows.
    /// </summary>
    internal override float MaxExtent
    {
        get
        {
            float _height = float.NegativeInfinity;
            for (int i = 0; i < this.SegmentCount; i++)
            {
                // The row's extent is taken when its magnitude exceeds the current value; with no
                // rows the result is 0.
                if (_height < Math.Abs(this[i].MaxExtent))
                {
                    _height = this[i].MaxExtent;

                }
            }

            if (_height == float.NegativeInfinity)
            {
                return 0f;
            }
            else
            {
                return _height;
            }
        }
    }

    internal override string Label
    {
        get
        {
            string label = "";
            // A container without items has an empty label.
            if (HasEmptySegment())
            {
                return label;
            }
            label = this[0].ItemAt(0).Label;
            foreach (SegmentRef item in this)
            {
                string current = item.GetElement().Label;
                // The first differing label replaces the result with the decoded string and ends
                // the scan; otherwise the shared label is returned.
                if (label != current)
                {
                    label = PdfNamedAction.DecryptString("", 5);
                    break;
                }
            }
            return label;
        }
    }

    internal override float MeanWidth
    {
        get
        {
            float sum = 0f;
            for (int i = 0; i < SegmentCount; i++)
            {
                // Averages per-row mean widths over all rows, empty rows included, and returns 0
                // when no row has items.
                sum += this[i].MeanWidth;
            }
            if (HasEmptySegment())
            {
                return 0f;
            }
            return sum / SegmentCount;
        }
    }

    internal override bool IsSplittable
    {
        get
        {
            return true;
        }
    }

    #endregion
}
