/*
 * Holds page elements in rows and acts both as a composite element and as its own cursor over
 * them. Add, AddRow and Remove mark the cached metrics stale, and the first later read of bounds,
 * center, average size, location, coverage or font style recomputes all of them in Update.
 * Enumeration walks the row and column positions kept in _rows and yields sprូ references. The
 * search methods use these to find elements that overlap a rectangle or that lie near a given
 * element in neighbouring rows or in all rows. Searches and Update wrap their loops in _rows.ᜊ()
 * and _rows.ᜂ(), and nested groups are searched and pruned recursively.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal class PageElementGroup : sprὨ, sprᮂ, IEnumerator, IEnumerable
{
    internal static int s_defaultIndex;
    internal static float s_defaultDistance;

    /// <summary>
    /// True while the cached center, size, location, coverage and font style may be out of date;
    /// each metric getter checks it and calls Update first.
    /// </summary>
    private bool _needsUpdate;
    private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle _fontStyle;
    private PointF _center;
    private float _averageSize;
    private PointF _location;
    private float _coverage;
    /// <summary>
    /// Kept across calls to GetSortedElements and refilled in place, so every call returns this
    /// same instance.
    /// </summary>
    private sprᤎ _sortedElements;
    /// <summary>
    /// Row-structured store of the elements; it also holds the enumeration position used by this
    /// group's own enumerator.
    /// </summary>
    private sprṚ _rows;

    internal PageElementGroup()
    {
        _needsUpdate = true;
        _rows = new sprṚ();
    }

    internal PageElementGroup(ArrayList elements)
    {
        _needsUpdate = true;
        _rows = new sprṚ();
        // Each element goes through Add, so each one also gets this group through ᜅ, and the group
        // is invalidated once per element.
        foreach (sprὨ element in elements)
        {
            Add(element);
        }
    }

    /// <summary>
    /// Appends the element to _rows, hands this group to the element through ᜅ, then invalidates
    /// the cached metrics; the result is true in every case.
    /// </summary>
    internal virtual bool Add(sprὨ element)
    {
        _rows.ᜇ(element);
        element.ᜅ(this);
        __n6235e2d6b703075f237d6e78();
        return true;
    }

    internal void AddRange(PageElementGroup group)
    {
        // Enumerating the source group moves that group's own cursor, because a group is its own
        // enumerator.
        foreach (sprូ item in group)
        {
            Add(item.ᜇ());
        }
    }

    internal ArrayList GetAllElements()
    {
        ArrayList elements = new ArrayList();
        for (int row = 0; row < _rows.ᜋ(); row++)
        {
            for (int column = 0; column < _rows.ᜀ(row).Count; column++)
            {
                elements.Add(_rows.ᜀ(row)[column]);
            }
        }
        return elements;
    }

    /// <summary>
    /// Invalidation hook: it clears the font style to Undefined and sets _needsUpdate, so the next
    /// metric read runs Update, then chains to the base version.
    /// </summary>
    internal override void __n6235e2d6b703075f237d6e78()
    {
        _fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        _needsUpdate = true;
        base.__n6235e2d6b703075f237d6e78();
    }

    internal override void ᜀ(sprᰬ target)
    {
        // The marker runs from the group's location to a point 2 units to its right, for example
        // (10,5) to (12,5); after adding it, the call repeats for every contained element.
        PointF end = new PointF(ᜂ().X + 2f, ᜂ().Y);
        spr᪘ marker = spr᪘.ᜁ(ᜂ(), end);
        marker.ᜀ(new sprᜉ(sprḈ.ᜡ));
        target.ᜁ((cm)marker);
        foreach (sprូ item in this)
        {
            item.ᜇ().ᜀ(target);
        }
    }

    internal sprᤎ GetSortedElements(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum dimension, bool ascending)
    {
        if (_sortedElements != null)
        {
            // A cached collection is emptied and given the new dimension and direction, so a
            // result returned by an earlier call changes as well.
            _sortedElements.ᜅ();
            _sortedElements.ᜀ(dimension, ascending);
        }
        else
        {
            _sortedElements = new sprᤎ(dimension, ascending);
        }
        for (int row = 0; row < RowCount; row++)
        {
            for (int column = 0; column < _rows.ᜀ(row).Count; column++)
            {
                _sortedElements.ᜄ(new sprូ(row, column, _rows));
            }
        }
        // Called again after every position has been added, so the filled collection is ordered by
        // the requested dimension.
        _sortedElements.ᜀ(dimension, ascending);
        return _sortedElements;
    }

    internal virtual void AddRow(ArrayList elements)
    {
        // The whole list becomes one new row, and each of its elements gets this group through ᜅ,
        // as Add does.
        _rows.ᜁ(elements);
        foreach (sprὨ element in elements)
        {
            element.ᜅ(this);
        }
        __n6235e2d6b703075f237d6e78();
    }

    internal bool ContainsSpecialElement()
    {
        bool found = false;
        // Only direct elements are checked, and the loop stops at the first sprẝ; elements inside
        // nested groups are not examined.
        foreach (sprូ item in this)
        {
            if (item.ᜇ() is sprẝ)
            {
                found = true;
                break;
            }
        }
        return found;
    }

    internal void Remove(sprὨ element)
    {
        _rows.ᜅ(element);
        __n6235e2d6b703075f237d6e78();
    }

    void sprᮂ.ᜀ()
    {
        _rows.ᜅ();
    }

    public override void Reset()
    {
        _rows.ᜅ();
    }

    void IEnumerator.Reset()
    {
        ((sprὨ)this).Reset();
    }

    bool sprᮂ.ᜁ()
    {
        return _rows.ᜁ();
    }

    bool sprᮂ.ᜂ()
    {
        return _rows.ᜄ();
    }

    /// <summary>
    /// Tries to step with _rows.ᜄ(); each time that fails it calls _rows.ᜁ() and retries, so it
    /// returns false only when ᜁ also reports false.
    /// </summary>
    public override bool __nb90eea43b1018d208bd0d121()
    {
        bool moved = _rows.ᜄ();
        while (!moved && _rows.ᜁ())
        {
            moved = _rows.ᜄ();
        }
        return moved;
    }

    internal sprᮂ GetCursor()
    {
        // The cursor is this group itself, reset through sprᮂ.ᜀ, which calls the same _rows.ᜅ() as
        // Reset.
        sprᮂ cursor = this;
        cursor.ᜀ();
        return cursor;
    }

    /// <summary>
    /// Every call returns this same object after a reset, so all enumerations of one group share
    /// the position held in _rows.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        IEnumerator enumerator = this;
        enumerator.Reset();
        return enumerator;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((sprὨ)this).GetEnumerator();
    }

    internal bool HasRowState()
    {
        return _rows.ᜃ();
    }

    internal sprᤎ FindIntersecting(RectangleF area)
    {
        return FindIntersecting(area, true);
    }

    internal spr᜴ ExtractGroup(RectangleF area)
    {
        // Non-strict search with threshold 2: an element is taken only when its overlap with the
        // area is more than 2 units wide and more than 2 units tall.
        sprᤎ found = FindOverlapping(area, 2f, false);
        spr᜴ group = new spr᜴();
        foreach (sprូ item in found)
        {
            ((PageElementGroup)group).Add(item.ᜇ());
            // Each extracted item is acted on through ᜆ, and Prune then drops nested groups left
            // with no elements.
            item.ᜆ();
        }
        Prune();
        return group;
    }

    internal sprᤎ FindIntersecting(RectangleF area, bool strict)
    {
        // An empty area gives null, not an empty collection, so callers must check for null.
        if (area.IsEmpty)
        {
            return null;
        }
        sprᤎ result = new sprᤎ();
        _rows.ᜊ();
        foreach (sprូ item in this)
        {
            RectangleF overlap = RectangleF.Intersect(item.ᜇ().ᜆ(), area);
            if (overlap.IsEmpty)
            {
                continue;
            }
            // With strict false, any non-empty intersection is enough; with strict true, sw.ᜅ must
            // also accept the element bounds and the area.
            if (!strict || sw.ᜅ(item.ᜇ().ᜆ(), area))
            {
                result.ᜄ(item);
            }
        }
        _rows.ᜂ();
        return result;
    }

    internal sprᤎ FindOverlapping(RectangleF area, float threshold)
    {
        return FindOverlapping(area, threshold, true);
    }

    internal sprᤎ FindOverlappingInNested(RectangleF area, float threshold)
    {
        sprᤎ result = new sprᤎ();
        sprᤎ found = FindOverlapping(area, threshold);
        foreach (sprូ item in found)
        {
            if (item.ᜇ() is PageElementGroup)
            {
                // A nested group found by the overlap test is searched again with the same area
                // and threshold, and only its leaf results are merged in, not the group itself.
                result.ᜀ(((PageElementGroup)item.ᜇ()).FindOverlappingInNested(area, threshold));
            }
            else
            {
                result.ᜄ(item);
            }
        }
        return result;
    }

    internal sprᤎ FindOverlapping(RectangleF area, float threshold, bool strict)
    {
        if (area.IsEmpty)
        {
            return null;
        }
        sprᤎ result = new sprᤎ();
        _rows.ᜊ();
        foreach (sprូ item in this)
        {
            RectangleF overlap = RectangleF.Intersect(item.ᜇ().ᜆ(), area);
            if (overlap.IsEmpty)
            {
                continue;
            }
            if (strict)
            {
                // Strict mode accepts an element on any of three ratio tests in
                // IsSignificantOverlap; non-strict mode only checks the overlap's width and height
                // against the threshold.
                if (IsSignificantOverlap(item, threshold, overlap, area))
                {
                    result.ᜄ(item);
                }
            }
            else if (IsLargerThan(threshold, overlap))
            {
                result.ᜄ(item);
            }
        }
        _rows.ᜂ();
        return result;
    }

    private static bool IsSignificantOverlap(sprូ item, float threshold, RectangleF overlap, RectangleF area)
    {
        // First test: the ratio of sw.ᜀ of the overlap to sw.ᜀ of the area; for example, 0.3
        // against a threshold of 0.25 passes. The two later tests apply the sw.ᜆ and sw.ᜇ pair in
        // both argument orders and require sw.ᜆ to be exactly 1.
        if (sw.ᜀ(overlap) / sw.ᜀ(area) > threshold)
        {
            return true;
        }
        if (sw.ᜆ(item.ᜇ().ᜆ(), area) == 1f && sw.ᜇ(item.ᜇ().ᜆ(), area) > threshold)
        {
            return true;
        }
        if (sw.ᜆ(area, item.ᜇ().ᜆ()) != 1f)
        {
            return false;
        }
        return sw.ᜇ(area, item.ᜇ().ᜆ()) > threshold;
    }

    /// <summary>
    /// Both sides must be strictly larger than size; with size 2, an overlap of 3 by 1.5 fails
    /// because 1.5 is not more than 2.
    /// </summary>
    private static bool IsLargerThan(float size, RectangleF rect)
    {
        if (rect.Width > size)
        {
            return rect.Height > size;
        }
        return false;
    }

    internal sprᤎ FindFirstPrevious(sprូ item, float distanceLimit, float gapLimit)
    {
        // The Previous and Next variants search backward or forward and stop at the first row that
        // yields matches; the Adjacent ones also stop at the first row that is not near.
        return FindInAdjacentRows(item.ᜀ(), item.ᜈ(), distanceLimit, gapLimit, false, true);
    }

    internal sprᤎ FindFirstPreviousAdjacent(sprូ item, float distanceLimit, float gapLimit)
    {
        return FindInAdjacentRows(item.ᜀ(), item.ᜈ(), distanceLimit, gapLimit, false, true, true);
    }

    internal sprᤎ FindFirstNextAdjacent(sprូ item, float distanceLimit, float gapLimit)
    {
        return FindInAdjacentRows(item.ᜀ(), item.ᜈ(), distanceLimit, gapLimit, true, true, true);
    }

    internal sprᤎ FindFirstNext(sprូ item, float distanceLimit, float gapLimit)
    {
        return FindInAdjacentRows(item.ᜀ(), item.ᜈ(), distanceLimit, gapLimit, true, true);
    }

    internal sprᤎ FindNextAndSameRow(sprូ item, float distanceLimit, float gapLimit)
    {
        // The adjacent-row search stops at the first matching row, because stopAtFirstMatch is
        // true in all four Find methods above.
        sprᤎ result = FindInAdjacentRows(item.ᜀ(), item.ᜈ(), distanceLimit, gapLimit, true, false);
        // Other aligned elements in the item's own row are added with ᜃ rather than ᜄ, and the
        // item's own column is skipped.
        ArrayList indices = FindAlignedIndices(item.ᜇ(), this[item.ᜀ()], gapLimit, distanceLimit);
        foreach (int index in indices)
        {
            if (index == item.ᜈ())
            {
                continue;
            }
            result.ᜃ(new sprូ(item.ᜀ(), index, _rows));
        }
        return result;
    }

    internal sprᤎ FindPreviousAndSameRow(sprូ item, float distanceLimit, float gapLimit)
    {
        sprᤎ result = FindInAdjacentRows(item.ᜀ(), item.ᜈ(), distanceLimit, gapLimit, false, false);
        ArrayList indices = FindAlignedIndices(item.ᜇ(), this[item.ᜀ()], gapLimit, distanceLimit);
        foreach (int index in indices)
        {
            if (index == item.ᜈ())
            {
                continue;
            }
            result.ᜃ(new sprូ(item.ᜀ(), index, _rows));
        }
        return result;
    }

    internal sprᤎ FindLeftInRows(sprូ item, float distanceLimit, float gapLimit)
    {
        // toLeft is true here and false in FindRightInRows; both collect every match because
        // stopAtFirstMatch is false.
        return FindInAllRows(item.ᜀ(), item.ᜈ(), distanceLimit, gapLimit, true, false);
    }

    internal sprᤎ FindRightInRows(sprូ item, float distanceLimit, float gapLimit)
    {
        return FindInAllRows(item.ᜀ(), item.ᜈ(), distanceLimit, gapLimit, false, false);
    }

    internal virtual bool Prune()
    {
        // Nested groups are pruned depth first, and a nested group left with no elements has ᜆ
        // called on its item.
        foreach (sprូ item in this)
        {
            if (item.ᜇ() is PageElementGroup)
            {
                PageElementGroup group = (PageElementGroup)item.ᜇ();
                group.Prune();
                if (group.ElementCount == 0)
                {
                    item.ᜆ();
                }
            }
        }
        // The base version is called directly, so this group's own _needsUpdate and _fontStyle are
        // left as they are.
        base.__n6235e2d6b703075f237d6e78();
        return _rows.ᜍ();
    }

    internal sprូ GetItem(int row, int column)
    {
        return new sprូ(row, column, _rows);
    }

    internal void UpdateRowState()
    {
        _rows.ᜈ();
    }

    internal bool IsEmpty()
    {
        // A group with no rows counts as empty, as does one whose rows all have an ᜌ count of
        // zero.
        for (int row = 0; row < _rows.ᜋ(); row++)
        {
            if (this[row].ᜌ() != 0)
            {
                return false;
            }
        }
        return true;
    }

    internal void Attach(sprὨ element)
    {
        _rows.ᜆ(element);
    }

    private void AttachToParent()
    {
        _rows.ᜉ();
        // Without a parent from ᜦ() nothing more happens; any parent present is cast to
        // PageElementGroup, so a parent of another type throws InvalidCastException.
        if (ᜦ() == null)
        {
            return;
        }
        ((PageElementGroup)ᜦ()).Attach(this);
    }

    internal static LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle GetCommonFontStyle(IEnumerable items)
    {
        LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        bool first = true;
        // The first element sets the style, and the first one that differs turns it into Mixed and
        // ends the loop; for example, styles A, A, B give Mixed and an empty sequence gives
        // Undefined.
        foreach (sprូ item in items)
        {
            if (first)
            {
                style = item.ᜇ().ᜈ();
                first = false;
            }
            if (style != item.ᜇ().ᜈ())
            {
                style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
                break;
            }
        }
        return style;
    }

    internal static PointF GetAverageCenter(IEnumerable items)
    {
        float sumX = 0f;
        float sumY = 0f;
        float count = 0f;
        foreach (sprូ item in items)
        {
            sprὨ element = item.ᜇ();
            sumX += element.ᜑ().X;
            sumY += element.ᜑ().Y;
            count++;
        }
        // The result is the plain mean of the ᜑ points; an empty sequence gives 0/0, which is NaN,
        // so Update calls this only for a non-empty group.
        return new PointF(sumX / count, sumY / count);
    }

    internal static float GetAverageSize(IEnumerable items)
    {
        float sum = 0f;
        int count = 0;
        foreach (sprូ item in items)
        {
            sprὨ element = item.ᜇ();
            sum += element.ᜍ();
            count++;
        }
        return sum / count;
    }

    internal static float GetCoverageRatio(IEnumerable items, float width, float height)
    {
        float area = 0f;
        foreach (sprូ item in items)
        {
            sprὨ element = item.ᜇ();
            // An spr᭱ adds its full bounds area, and every other element adds its area weighted by
            // ᜐ. For example, an spr᭱ of 10 by 5 and an element of 4 by 4 with ᜐ 0.5, inside 20 by
            // 10, give (50 + 8) / 200 = 0.29.
            if (element is spr᭱)
            {
                area += element.ᜆ().Width * element.ᜆ().Height;
            }
            else
            {
                area += element.ᜐ() * element.ᜆ().Width * element.ᜆ().Height;
            }
        }
        // A zero-area reference rectangle gives 0 instead of a division by zero.
        if (width * height == 0f)
        {
            return 0f;
        }
        return area / (width * height);
    }

    private sprᤎ FindInAllRows(int rowIndex, int columnIndex, float distanceLimit, float gapLimit, bool toLeft, bool stopAtFirstMatch)
    {
        sprᤎ result = new sprᤎ();
        sprὨ element = this[rowIndex].ᜀ(columnIndex);
        for (int row = 0; row < RowCount; row++)
        {
            for (int column = 0; column < _rows.ᜀ(row).Count; column++)
            {
                if (row == rowIndex && column == columnIndex)
                {
                    continue;
                }
                sprὨ candidate = this[row].ᜀ(column);
                if (candidate is sprᮏ)
                {
                    continue;
                }
                // When toLeft is set, the first candidate whose right edge passes the element's
                // right edge ends the scan of that row only, because break leaves just the inner
                // loop.
                if (toLeft && candidate.ᜆ().Right > element.ᜆ().Right)
                {
                    break;
                }
                // A candidate must pass all three tests: the gap test (sw.ᜆ or sw.lbf below
                // gapLimit), the distance test (sw.ᜅ or sw.lbg at most distanceLimit), and, when
                // not toLeft, a left edge no further left than the element's.
                bool closeEnough = sw.ᜆ(element, candidate) || sw.lbf(element, candidate) < gapLimit;
                bool near = sw.ᜅ(element, candidate) || sw.lbg(element, candidate) <= distanceLimit;
                bool aligned = toLeft || candidate.ᜆ().Left >= element.ᜆ().Left;
                if (closeEnough && near && aligned)
                {
                    result.ᜄ(new sprូ(row, column, _rows));
                    if (stopAtFirstMatch)
                    {
                        return result;
                    }
                }
            }
        }
        return result;
    }

    private sprᤎ FindInAdjacentRows(int rowIndex, int columnIndex, float distanceLimit, float gapLimit, bool forward, bool stopAtFirstMatch)
    {
        return FindInAdjacentRows(rowIndex, columnIndex, distanceLimit, gapLimit, forward, stopAtFirstMatch, false);
    }

    private sprᤎ FindInAdjacentRows(int rowIndex, int columnIndex, float distanceLimit, float gapLimit, bool forward, bool stopAtFirstMatch, bool stopAtFirstMiss)
    {
        sprᤎ result = new sprᤎ();
        sprὨ element = this[rowIndex].ᜀ(columnIndex);
        int row = rowIndex;
        sprᤦ startRow = this[rowIndex];
        bool searching;
        do
        {
            searching = true;
            if (forward)
            {
                row++;
            }
            else
            {
                row--;
            }
            // Running past either end stops the search; continue in a do-while jumps to the
            // condition, so the empty-row and empty-bounds cases below skip to the next row while
            // searching stays true.
            if (forward ? row >= RowCount : row < 0)
            {
                searching = false;
                continue;
            }
            sprᤦ candidateRow = this[row];
            if (candidateRow.ᜌ() == 0)
            {
                continue;
            }
            RectangleF rowBounds = candidateRow.ᜆ();
            if (rowBounds.IsEmpty)
            {
                continue;
            }
            // Row nearness uses <= against distanceLimit, while FindAlignedIndices uses a strict <
            // for each element.
            bool near = sw.lbg(startRow, candidateRow) <= distanceLimit || sw.ᜅ((sprὨ)startRow, (sprὨ)candidateRow);
            if (near)
            {
                ArrayList indices = FindAlignedIndices(element, candidateRow, gapLimit, distanceLimit);
                // A near row without aligned elements does not end the search; the loop moves on
                // to the next row.
                if (indices.Count == 0)
                {
                    continue;
                }
                foreach (int index in indices)
                {
                    result.ᜄ(new sprូ(row, index, _rows));
                }
                if (stopAtFirstMatch)
                {
                    searching = false;
                }
            }
            else if (forward || stopAtFirstMiss)
            {
                searching = false;
            }
        }
        while (searching);
        return result;
    }

    /// <summary>
    /// gapLimit comes before distanceLimit in this signature, the reverse of its callers, and the
    /// callers pass them in this order.
    /// </summary>
    private ArrayList FindAlignedIndices(sprὨ element, sprᤦ row, float gapLimit, float distanceLimit)
    {
        ArrayList indices = new ArrayList();
        for (int index = 0; index < row.ᜌ(); index++)
        {
            sprὨ candidate = row.ᜀ(index);
            // sprᮏ candidates are never returned, both here and in FindInAllRows.
            if (candidate is sprᮏ)
            {
                continue;
            }
            if (!(sw.lbg(element, candidate) < distanceLimit))
            {
                continue;
            }
            if (sw.ᜆ(element, candidate) || sw.lbf(element, candidate) < gapLimit)
            {
                indices.Add(index);
            }
        }
        return indices;
    }

    private void Update()
    {
        // The flag is cleared first, so the ᜆ() call inside UpdateCoverage does not re-enter
        // Update.
        _needsUpdate = false;
        if (!IsEmpty())
        {
            // AttachToParent runs before the metrics, and the coverage step reads ᜆ(), which
            // returns _rows.ᜌ().
            _rows.ᜊ();
            AttachToParent();
            UpdateCenter();
            UpdateAverageSize();
            UpdateLocation();
            UpdateCoverage();
            UpdateFontStyle();
            _rows.ᜂ();
            return;
        }
        // An empty group resets every cached metric to its default, and its font style to
        // Undefined.
        _center = default(PointF);
        _averageSize = 0f;
        _location = default(PointF);
        _coverage = 0f;
        _fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    private void UpdateCenter()
    {
        _center = GetAverageCenter(this);
    }

    private void UpdateAverageSize()
    {
        _averageSize = GetAverageSize(this);
    }

    private void UpdateLocation()
    {
        if (_rows.ᜋ() == 0 || _rows.ᜀ(0).Count == 0)
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfResetAction.b("", 15));
        }
        // The location is taken from the first element of the first row.
        _location = ((sprὨ)_rows.ᜀ(0)[0]).ᜂ();
    }

    private void UpdateCoverage()
    {
        _coverage = GetCoverageRatio(this, ᜆ().Width, ᜆ().Height);
    }

    private void UpdateFontStyle()
    {
        _fontStyle = GetCommonFontStyle(this);
    }

    internal int RowCount
    {
        get { return _rows.ᜋ(); }
    }

    internal sprᤦ this[int rowIndex]
    {
        get { return new sprᤦ(_rows.ᜀ(rowIndex)); }
        // Replaces the whole row with the elements of the given value; unlike AddRow, it neither
        // calls ᜅ on them nor invalidates the cache.
        set { _rows.ᜀ(rowIndex, value.GetAllElements()); }
    }

    internal override RectangleF ᜆ()
    {
        if (_needsUpdate)
        {
            Update();
        }
        // The bounds come from _rows.ᜌ() each time rather than from a cached field; Update runs
        // first only so the other metrics are refreshed together.
        return _rows.ᜌ();
    }

    internal override string ᜋ()
    {
        StringBuilder text = new StringBuilder();
        for (int row = 0; row < _rows.ᜋ(); row++)
        {
            ArrayList elements = _rows.ᜀ(row);
            foreach (sprὨ element in elements)
            {
                text.Append(element.ᜋ());
            }
            // A fixed separator string follows each row's text, including the last row.
            text.Append(LanvoDex.Actions.PdfResetAction.b("", 14));
        }
        return text.ToString();
    }

    internal override PointF ᜑ()
    {
        if (_needsUpdate)
        {
            Update();
        }
        return _center;
    }

    internal override float ᜍ()
    {
        if (_needsUpdate)
        {
            Update();
        }
        return _averageSize;
    }

    internal override PointF ᜂ()
    {
        if (_needsUpdate)
        {
            Update();
        }
        return _location;
    }

    internal override void ᜀ(PointF location)
    {
        // Sets the location without touching _needsUpdate, so a pending or later Update replaces
        // this value with the first element's location.
        _location = location;
    }

    internal override float ᜐ()
    {
        if (_needsUpdate)
        {
            Update();
        }
        return _coverage;
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle ᜈ()
    {
        if (_needsUpdate)
        {
            Update();
        }
        return _fontStyle;
    }

    internal double RowsMeasure
    {
        get { return _rows.ᜆ(); }
    }

    sprូ sprᮂ.ᜃ()
    {
        return _rows.ᜇ();
    }

    public override object __n956e6de7a9f35b6174829277()
    {
        return _rows.ᜇ();
    }

    internal int ElementCount
    {
        get
        {
            int count = 0;
            for (int row = 0; row < _rows.ᜋ(); row++)
            {
                count += _rows.ᜀ(row).Count;
            }
            return count;
        }
    }

    internal override bool ᜎ()
    {
        return true;
    }

    internal override float ᜉ()
    {
        // Negative infinity stays only when there are no rows, and that case returns 0.
        float largest = float.NegativeInfinity;
        for (int row = 0; row < RowCount; row++)
        {
            if (largest < Math.Abs(this[row].ᜉ()))
            {
                largest = this[row].ᜉ();
            }
        }
        if (largest == float.NegativeInfinity)
        {
            return 0f;
        }
        return largest;
    }

    internal override string ᜏ()
    {
        string name = "";
        if (IsEmpty())
        {
            return name;
        }
        // The first element's ᜏ value is kept only if every element has the same value; otherwise
        // a fixed string from PdfResetAction.b is returned, and an empty group returns an empty
        // string.
        name = this[0].ᜀ(0).ᜏ();
        foreach (sprូ item in this)
        {
            string current = item.ᜇ().ᜏ();
            if (name != current)
            {
                name = LanvoDex.Actions.PdfResetAction.b("", 10);
                break;
            }
        }
        return name;
    }

    internal override float ᜅ()
    {
        float sum = 0f;
        for (int row = 0; row < RowCount; row++)
        {
            sum += this[row].ᜅ();
        }
        if (IsEmpty())
        {
            return 0f;
        }
        // The result is the mean of the per-row ᜅ values over RowCount; an empty group returns 0,
        // which also covers a group with no rows.
        return sum / RowCount;
    }

    internal override bool ᜊ()
    {
        return true;
    }

    static PageElementGroup()
    {
        s_defaultIndex = -1;
        s_defaultDistance = float.PositiveInfinity;
    }
}
