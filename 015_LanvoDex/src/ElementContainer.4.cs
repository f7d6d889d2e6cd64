/*
 * Holds page elements in a row-by-row store and acts as one composite element whose origin,
 * height, offset, coverage and font style are derived from its children. Each add or remove calls
 * ResetLayout, which sets a dirty flag, and each layout getter runs Recalculate first when that
 * flag is set. The container is its own enumerator: foreach restarts and walks the store's shared
 * cursor row by row, so queries that enumerate wrap the walk in PushCursor and PopCursor.
 * Rectangle queries filter children by overlap, and the Build methods find related elements in
 * nearby rows or the same row through CollectJunctions, CollectNeighbours and FindJunctions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class ElementContainer : ElementEnumerator, IElementCursor, IEnumerator, IEnumerable
{
    /// <summary>
    /// Set by ResetLayout and cleared at the start of Recalculate. While set, the cached fields
    /// below must not be read directly.
    /// </summary>
    private bool isDirty;
    private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle;
    private PointF origin;
    private float height;
    private PointF offset;
    /// <summary>
    /// Cached result of ComputeCoverage, returned by Width().
    /// </summary>
    private float coverage;
    /// <summary>
    /// Reused across BuildSortedLines calls, so each call refills the same group instead of
    /// allocating a new one.
    /// </summary>
    private ElementGroup sortedLines;
    private ElementStore store;

    internal ElementContainer()
    {
        // Starts dirty so the first layout getter computes the cached values.
        isDirty = true;
        store = new ElementStore();
    }

    internal ElementContainer(System.Collections.ArrayList elements)
    {
        isDirty = true;
        store = new ElementStore();
        foreach (ElementEnumerator current in elements)
            this.AddElement(current);
    }

    internal virtual bool AddElement(ElementEnumerator element)
    {
        store.Add(element);
        // Reparenting happens on every add, so an element taken from another container now reports
        // this one as its parent.
        element.SetParent((ElementEnumerator) this);
        ResetLayout();
        // Always returns true.
        return true;
    }

    internal void AddGroup(ElementContainer group)
    {
        // Enumerating group resets that group's cursor. The elements gain this container as parent
        // but are not removed from group's store.
        foreach (ElementReference reference in group)
        {
            this.AddElement(reference.Element());
        }
    }

    internal ArrayList FlattenRows()
    {
        ArrayList arrayList = new ArrayList();
        // Builds a row-major list: for rows [a, b] and [c] it returns a, b, c.
        for (int j = 0; j < this.store.RowCount(); ++j)
        {
            for (int k = 0; k < this.store.GetRow(j).Count; ++k)
            {
                arrayList.Add((object)this.store.GetRow(j)[k]);
            }
        }
        return arrayList;
    }

    internal override void ResetLayout()
    {
        // Clearing the font style and setting the dirty flag together make the next getter rebuild
        // all cached values.
        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        this.isDirty = true;
        base.ResetLayout();
    }

    internal override void DrawUnderline(DrawingCanvas canvas)
    {
        // Calling Offset() can trigger Recalculate. The marker is a red horizontal line two units
        // long from the offset, drawn before each child draws its own.
        float endX = this.Offset().X + 2f;
        PointF end = new PointF(endX, this.Offset().Y);
        LineShape line = LineShape.FromPoints(this.Offset(), end);
        line.SetStyle(new LineStyle(Argb.Red));
        canvas.Add((GraphicsObject) line);
        foreach (ElementReference reference in this)
        {
            reference.Element().DrawUnderline(canvas);
        }
    }

    internal ElementGroup BuildSortedLines(
      PageElementSortDimensionEnum dimension,
      bool ascending)
    {
        // On later calls the cached group is cleared and its sort settings are replaced, so
        // earlier results held by callers change as well.
        if (this.sortedLines != null)
        {
            this.sortedLines.Clear();
            this.sortedLines.Sort(dimension, ascending);
        }
        else
        {
            this.sortedLines = new ElementGroup(dimension, ascending);
        }
        // ElementCount is the number of rows, so each stored element gets one reference carrying
        // its row and column.
        for (int row = 0; row < this.ElementCount(); ++row)
        {
            for (int column = 0; column < this.store.GetRow(row).Count; ++column)
            {
                this.sortedLines.Add(new ElementReference(row, column, this.store));
            }
        }
        this.sortedLines.Sort(dimension, ascending);
        return this.sortedLines;
    }

    internal virtual void AddRange(ArrayList elements)
    {
        this.store.AddRange(elements);
        // Unlike AddElement, the store takes the whole range first and the layout is reset only
        // once, after all parents are set.
        foreach (ElementEnumerator element in elements)
        {
            element.SetParent((ElementEnumerator) this);
        }
        this.ResetLayout();
    }

    internal bool IsFlat()
    {
        // Returns true as soon as any child is a BlockElement, and false for an empty container.
        bool flag = false;
        foreach (ElementReference reference in this)
        {
            if (reference.Element() is BlockElement)
            {
                flag = true;
                break;
            }
        }
        return flag;
    }

    internal void RemoveElement(ElementEnumerator element)
    {
        this.store.Remove(element);
        this.ResetLayout();
    }

    void IElementCursor.ResetCursor()
    {
        this.store.ResetCursor();
    }

    /// <summary>
    /// Only rewinds the store cursor and removes no elements.
    /// </summary>
    public override void ClearElements()
    {
        this.store.ResetCursor();
    }

    bool IElementCursor.MoveNextRow()
    {
        return this.store.MoveNextRow();
    }

    bool IElementCursor.MoveNextInRow()
    {
        return this.store.MoveNextInRow();
    }

    public override bool MoveNext()
    {
        // Tries the current row first. When that row is used up, it moves row by row until a row
        // yields an element, so empty rows are skipped. Rows [a], [], [b] yield a then b.
        bool flag = this.store.MoveNextInRow();
        while (!flag && this.store.MoveNextRow())
        {
            flag = this.store.MoveNextInRow();
        }
        return flag;
    }

    internal IElementCursor ClearAndReturn()
    {
        // Rewinds the cursor and returns the container itself, so the caller shares this
        // instance's cursor state.
        IElementCursor cursor = (IElementCursor) this;
        cursor.ResetCursor();
        return cursor;
    }

    public override IEnumerator GetEnumerator()
    {
        // Returns this same instance after Reset, so two loops over one container share one
        // cursor. Nested walks need PushCursor and PopCursor.
        IEnumerator enumerator = (IEnumerator) this;
        enumerator.Reset();
        return enumerator;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return (IEnumerator) this.GetEnumerator();
    }

    internal bool HasChildren()
    {
        return this.store.HasElements();
    }

    internal ElementGroup LayoutInRect(RectangleF area)
    {
        // With contained true, only children that also pass the GeometryHelper.Contains test are
        // returned.
        return this.FilterIntersecting(area, true);
    }

    internal ClipGroup ClipElements(RectangleF area)
    {
        // With byCoverage false, the threshold 2 is a size test: a child is taken when its overlap
        // with area is wider and taller than 2 units.
        ElementGroup group = this.CollectElementsWithin(area, 2f, false);
        ClipGroup clipGroup = new ClipGroup();
        foreach (ElementReference reference in group)
        {
            ((ElementContainer) clipGroup).AddElement(reference.Element());
            // Each taken child is added to the clip group, which becomes its parent, and is then
            // removed from this store.
            reference.Remove();
        }
        // Removing children can empty nested containers, and FlattenNested drops those.
        this.FlattenNested();
        return clipGroup;
    }

    internal ElementGroup FilterIntersecting(RectangleF area, bool contained)
    {
        // RectangleF.IsEmpty is true when width or height is zero or negative, and in that case
        // null is returned rather than an empty group.
        if (area.IsEmpty)
            return null;
        ElementGroup result = new ElementGroup();
        // Saves the cursor because the foreach below restarts the shared cursor of this instance.
        this.store.PushCursor();
        foreach (ElementReference reference in this)
        {
            RectangleF intersection = RectangleF.Intersect(reference.Element().Bounds(), area);
            // Intersect yields an empty rectangle for children that do not touch area, so those
            // are skipped.
            if (intersection.IsEmpty)
                continue;
            if (!contained || GeometryHelper.Contains(reference.Element().Bounds(), area))
                result.Add(reference);
        }
        this.store.PopCursor();
        return result;
    }

    internal ElementGroup CollectWithin(RectangleF area, float threshold)
    {
        return this.CollectElementsWithin(area, threshold, true);
    }

    internal ElementGroup CollectNested(RectangleF area, float threshold)
    {
        ElementGroup result = new ElementGroup();
        ElementGroup found = this.CollectWithin(area, threshold);
        // Recurses into nested containers with the same area and threshold, so the result holds
        // only non-container elements, wherever they sit in the tree.
        foreach (ElementReference reference in found)
        {
            if (reference.Element() is ElementContainer)
                result.AddRange(((ElementContainer) reference.Element()).CollectNested(area, threshold));
            else
                result.Add(reference);
        }
        return result;
    }

    internal ElementGroup CollectElementsWithin(
      RectangleF area,
      float threshold,
      bool byCoverage)
    {
        if (area.IsEmpty)
            return null;
        ElementGroup result = new ElementGroup();
        this.store.PushCursor();
        foreach (ElementReference reference in this)
        {
            RectangleF intersection = RectangleF.Intersect(reference.Element().Bounds(), area);
            if (intersection.IsEmpty)
                continue;
            // byCoverage picks a ratio test against threshold, and otherwise threshold is read as
            // a minimum width and height in units.
            bool include = byCoverage
                ? IsMostlyCovered(reference, threshold, intersection, area)
                : ExceedsSize(threshold, intersection);
            if (include)
                result.Add(reference);
        }
        this.store.PopCursor();
        return result;
    }

    private static bool IsMostlyCovered(
      ElementReference reference,
      float threshold,
      RectangleF intersection,
      RectangleF area)
    {
        // Three ways to pass, tried in order. First, the overlap covers more than threshold of
        // area: for a 10x10 area and a 6x10 overlap, 60/100 = 0.6 > 0.5 passes.
        if (GeometryComparer.Area(intersection) / GeometryComparer.Area(area) > threshold)
            return true;
        // Second, the element passes when its coverage ratio against area is exactly 1 and its
        // overlap ratio exceeds threshold.
        if (GeometryHelper.CoverageRatio(reference.Element().Bounds(), area) == 1f
            && GeometryHelper.OverlapRatio(reference.Element().Bounds(), area) > threshold)
            return true;
        // Third, the same two checks run with the arguments swapped, area first and element bounds
        // second.
        if (GeometryHelper.CoverageRatio(area, reference.Element().Bounds()) != 1f)
            return false;
        return GeometryHelper.OverlapRatio(area, reference.Element().Bounds()) > threshold;
    }

    private static bool ExceedsSize(float size, RectangleF rectangle)
    {
        // Both sides must exceed size: with size 2, a 3x1 rectangle fails and a 3x3 one passes.
        if (rectangle.Width > size)
            return rectangle.Height > size;
        return false;
    }

    internal ElementGroup BuildHorizontal(ElementReference reference, float maxDistance, float xDeviation)
    {
        // Searches rows above the reference and stops at the first row that yields any junction.
        return this.CollectJunctions(reference.Row(), reference.Column(), maxDistance, xDeviation, false, true);
    }

    internal ElementGroup BuildVertical(ElementReference reference, float maxDistance, float xDeviation)
    {
        // Like BuildHorizontal, but a row that does not overlap the reference row ends the upward
        // search instead of being skipped.
        return this.CollectJunctions(reference.Row(), reference.Column(), maxDistance, xDeviation, false, true, true);
    }

    internal ElementGroup BuildCentered(ElementReference reference, float maxDistance, float xDeviation)
    {
        // Searches rows below the reference, ends at the first row that does not overlap, and
        // stops after the first row that has junctions.
        return this.CollectJunctions(reference.Row(), reference.Column(), maxDistance, xDeviation, true, true, true);
    }

    internal ElementGroup BuildRight(ElementReference reference, float maxDistance, float xDeviation)
    {
        return this.CollectJunctions(reference.Row(), reference.Column(), maxDistance, xDeviation, true, true);
    }

    internal ElementGroup BuildSegments(ElementReference reference, float maxDistance, float xDeviation)
    {
        // Gathers junctions in every following row until a non-overlapping row, then adds matches
        // from the reference's own row.
        ElementGroup group = this.CollectJunctions(reference.Row(), reference.Column(), maxDistance, xDeviation, true, false);
        ArrayList columns = this.FindJunctions(reference.Element(), this[reference.Row()], xDeviation, maxDistance);
        foreach (int column in columns)
        {
            // The reference itself always matches FindJunctions for its own row, so it is excluded
            // here.
            if (column == reference.Column())
                continue;
            // Include is used rather than Add, so the group's own Include handling applies to
            // these same-row matches.
            group.Include(new ElementReference(reference.Row(), column, this.store));
        }
        return group;
    }

    internal ElementGroup BuildSegmentsAlt(ElementReference reference, float maxDistance, float xDeviation)
    {
        // Same as BuildSegments, but searches upward, and rows that do not overlap are skipped
        // instead of ending the search.
        ElementGroup group = this.CollectJunctions(reference.Row(), reference.Column(), maxDistance, xDeviation, false, false);
        ArrayList columns = this.FindJunctions(reference.Element(), this[reference.Row()], xDeviation, maxDistance);
        foreach (int column in columns)
        {
            if (column == reference.Column())
                continue;
            group.Include(new ElementReference(reference.Row(), column, this.store));
        }
        return group;
    }

    internal ElementGroup BuildLeft(ElementReference reference, float maxDistance, float xDeviation)
    {
        // Collects every adjacent element whose right edge is not past the reference's right edge,
        // from all rows.
        ElementGroup group = this.CollectNeighbours(reference.Row(), reference.Column(), maxDistance, xDeviation, true, false);
        return group;
    }

    internal ElementGroup BuildCompact(ElementReference reference, float maxDistance, float xDeviation)
    {
        // Collects every adjacent element that does not start left of the reference, from all
        // rows.
        ElementGroup group = this.CollectNeighbours(reference.Row(), reference.Column(), maxDistance, xDeviation, false, false);
        return group;
    }

    internal virtual bool FlattenNested()
    {
        foreach (ElementReference reference in this)
        {
            if (!(reference.Element() is ElementContainer))
                continue;
            ElementContainer nested = (ElementContainer) reference.Element();
            // Flattens depth first, so a container whose own nested containers all empty out is
            // itself removed.
            nested.FlattenNested();
            if (nested.CountAll() == 0)
                reference.Remove();
        }
        // Calls the base reset only, so this container's dirty flag and cached font style are left
        // unchanged here.
        base.ResetLayout();
        return this.store.HasChanged();
    }

    internal ElementReference CreateSpan(int row, int column)
    {
        return new ElementReference(row, column, this.store);
    }

    internal void Invalidate()
    {
        this.store.Invalidate();
    }

    internal bool AllLeaves()
    {
        // Returns true only when every row is empty, including when there are no rows. Despite the
        // name, any stored element makes it false.
        bool flag = true;
        for (int row = 0; row < this.store.RowCount(); ++row)
        {
            if (this[row].Count() != 0)
            {
                flag = false;
                break;
            }
        }
        return flag;
    }

    internal void AppendElement(ElementEnumerator element)
    {
        // Unlike AddElement, this neither sets the element's parent nor resets the layout.
        this.store.Append(element);
    }

    private void Normalize()
    {
        // After compacting, the container appends itself to its parent's store. The cast throws
        // InvalidCastException when the parent is not an ElementContainer.
        this.store.Compact();
        if (this.Parent() != null)
            ((ElementContainer) this.Parent()).AppendElement((ElementEnumerator) this);
    }

    internal static LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle GetCommonFontStyle(IEnumerable elements)
    {
        LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        bool first = true;
        // Takes the first element's style, and any later different style gives Mixed. Bold, Bold,
        // Italic gives Mixed, and an empty input gives Undefined.
        foreach (ElementReference reference in elements)
        {
            if (first)
            {
                fontStyle = reference.Element().DominantFontStyle();
                first = false;
            }
            if (fontStyle != reference.Element().DominantFontStyle())
            {
                fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
                break;
            }
        }
        return fontStyle;
    }

    internal static PointF GetAveragePosition(IEnumerable elements)
    {
        float x = 0.0f;
        float y = 0.0f;
        float count = 0.0f;
        foreach (ElementReference reference in elements)
        {
            ElementEnumerator element = reference.Element();
            x += element.Origin.X;
            y += element.Origin.Y;
            ++count;
        }
        // Mean of the children's origins. Recalculate calls this only when some row holds an
        // element, so count is at least one there.
        return new PointF(x / count, y / count);
    }

    internal static float SumHeights(IEnumerable elements)
    {
        float total = 0.0f;
        int count = 0;
        foreach (ElementReference reference in elements)
        {
            ElementEnumerator element = reference.Element();
            total += element.Height();
            ++count;
        }
        // Despite the name, this returns the mean height: heights 10 and 14 give 12.
        return total / count;
    }

    internal static float ComputeCoverage(IEnumerable elements, float width, float height)
    {
        float covered = 0.0f;
        foreach (ElementReference reference in elements)
        {
            ElementEnumerator element = reference.Element();
            // Pictures count their full bounds area. Other elements weight their area by Width(),
            // which for nested containers is their own coverage.
            if (element is PictureElement)
                covered += element.Bounds.Width * element.Bounds.Height;
            else
                covered += element.Width() * element.Bounds.Width * element.Bounds.Height;
        }
        // A text element with Width 0.5 and 10x4 bounds adds 20; in a 20x10 container that gives
        // 20/200 = 0.1. A zero-area container gives 0.
        if (width * height != 0f)
            return covered / (width * height);
        return 0.0f;
    }

    private ElementGroup CollectNeighbours(
      int row,
      int column,
      float maxDistance,
      float xDeviation,
      bool toLeft,
      bool firstOnly)
    {
        ElementGroup result = new ElementGroup();
        ElementEnumerator current = this[row].ElementAt(column);
        bool found = false;
        // Scans every row from the top, not only rows near the reference.
        for (int rowIndex = 0; rowIndex < this.ElementCount(); ++rowIndex)
        {
            bool more = this.store.GetRow(rowIndex).Count != 0;
            int columnIndex = 0;
            while (more)
            {
                // Skips the reference's own slot and whitespace elements.
                if (rowIndex != row || columnIndex != column)
                {
                    ElementEnumerator other = this[rowIndex].ElementAt(columnIndex);
                    if (!(other is WhitespaceElement))
                    {
                        // When searching left, the first element whose right edge passes the
                        // reference's right edge ends the scan of that row.
                        more = !toLeft || other.Bounds.Right <= current.Bounds.Right;
                        if (more
                            && GeometryHelper.AreAdjacent(current, other)
                            && (toLeft || other.Bounds.Left >= current.Bounds.Left))
                        {
                            result.Add(new ElementReference(rowIndex, columnIndex, this.store));
                            found = true;
                            if (firstOnly)
                                break;
                        }
                    }
                }
                // Stops at the row end. A break above leaves more true, and the check below then
                // returns.
                more = more && columnIndex + 1 < this.store.GetRow(rowIndex).Count;
                ++columnIndex;
            }
            if (found && firstOnly)
                return result;
        }
        return result;
    }

    private ElementGroup CollectJunctions(
      int row,
      int column,
      float maxDistance,
      float xDeviation,
      bool forward,
      bool firstRowOnly)
    {
        return this.CollectJunctions(row, column, maxDistance, xDeviation, forward, firstRowOnly, false);
    }

    private ElementGroup CollectJunctions(
      int row,
      int column,
      float maxDistance,
      float xDeviation,
      bool forward,
      bool firstRowOnly,
      bool stopAtGap)
    {
        ElementGroup result = new ElementGroup();
        ElementEnumerator current = this[row].ElementAt(column);
        int rowIndex = row;
        ElementRow currentRow = this[row];
        bool proceed;
        do
        {
            proceed = true;
            // Moves one row per pass in the chosen direction, and leaving the row range ends the
            // loop.
            if (forward)
            {
                ++rowIndex;
                if (rowIndex >= this.ElementCount())
                {
                    proceed = false;
                    continue;
                }
            }
            else
            {
                --rowIndex;
                if (rowIndex < 0)
                {
                    proceed = false;
                    continue;
                }
            }
            ElementRow candidate = this[rowIndex];
            // A continue inside do-while jumps to the condition, so empty rows and rows with empty
            // bounds are skipped with proceed still true.
            if (candidate.Count() == 0)
                continue;
            if (candidate.Bounds().IsEmpty)
                continue;
            if (!GeometryHelper.RowsOverlap(currentRow, candidate))
            {
                // A non-overlapping row ends forward searches and stop-at-gap searches. Backward
                // searches without stopAtGap skip it and keep going.
                if (forward || stopAtGap)
                    proceed = false;
                continue;
            }
            ArrayList columns = this.FindJunctions(current, candidate, xDeviation, maxDistance);
            if (columns.Count == 0)
                continue;
            foreach (int index in columns)
            {
                result.Add(new ElementReference(rowIndex, index, this.store));
            }
            // Rows with no junctions do not count, so firstRowOnly stops at the first row that
            // actually adds references.
            if (firstRowOnly)
                proceed = false;
        }
        while (proceed);
        return result;
    }

    private ArrayList FindJunctions(
      ElementEnumerator junction,
      ElementRow lowerLayout,
      float xDeviation,
      float maxDistance)
    {
        ArrayList arrayList = new ArrayList();
        for (int index = 0; index < lowerLayout.Count(); ++index)
        {
            ElementEnumerator candidate = lowerLayout.ElementAt(index);
            if (candidate is WhitespaceElement)
                continue;
            // Written as a negated less-than, so a NaN distance is also rejected.
            if (!(GeometryHelper.VerticalDistance(junction, candidate) < maxDistance))
                continue;
            // A candidate that passes the vertical test qualifies by overlapping the junction or
            // by lying horizontally within xDeviation of it.
            if (GeometryHelper.Overlaps(junction, candidate)
                || GeometryHelper.HorizontalDistance(junction, candidate) < xDeviation)
                arrayList.Add((object) index);
        }
        return arrayList;
    }

    private void Recalculate()
    {
        // Cleared first, so UpdateCoverage can call Bounds() without running Recalculate again.
        this.isDirty = false;
        if (!this.AllLeaves())
        {
            // The Update steps enumerate this container, so the caller's cursor is saved around
            // them.
            this.store.PushCursor();
            // Normalize runs first, so the values below are computed from the compacted store.
            this.Normalize();
            this.UpdateOrigin();
            this.UpdateHeight();
            this.UpdateOffset();
            this.UpdateCoverage();
            this.UpdateFontStyle();
            this.store.PopCursor();
        }
        else
        {
            // With no elements, every cached value falls back to zero or Undefined.
            this.origin = new PointF();
            this.height = 0.0f;
            this.offset = new PointF();
            this.coverage = 0.0f;
            this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
    }

    private void UpdateOrigin()
    {
        this.origin = ElementContainer.GetAveragePosition((IEnumerable) this);
    }

    private void UpdateHeight()
    {
        this.height = ElementContainer.SumHeights((IEnumerable) this);
    }

    private void UpdateOffset()
    {
        // Requires the first row to start with an element and throws InvalidOperationException
        // otherwise. The offset comes from that first element.
        if (this.store.RowCount() != 0 && this.store.GetRow(0).Count != 0)
        {
            this.offset = ((ElementEnumerator) this.store.GetRow(0)[0]).Offset();
            return;
        }
        throw new InvalidOperationException(SR.UnexpectedLayoutState);
    }

    private void UpdateCoverage()
    {
        this.coverage = ElementContainer.ComputeCoverage((IEnumerable) this, this.Bounds().Width, this.Bounds().Height);
    }

    private void UpdateFontStyle()
    {
        this.fontStyle = ElementContainer.GetCommonFontStyle((IEnumerable) this);
    }

    internal int ElementCount()
    {
        return this.store.RowCount();
    }

    internal ElementRow this[int index]
    {
        get
        {
            // Each read wraps the stored row in a new ElementRow. The setter replaces the stored
            // row with the row's elements.
            return new ElementRow(this.store.GetRow(index));
        }
        set
        {
            this.store.SetRow(index, value.GetElements());
        }
    }

    internal override RectangleF Bounds()
    {
        if (this.isDirty)
            this.Recalculate();
        // A dirty container first rebuilds its cached values, and then the box comes from the
        // store.
        return this.store.Bounds();
    }

    internal override string Text()
    {
        StringBuilder stringBuilder = new StringBuilder();
        for (int index = 0; index < this.store.RowCount(); ++index)
        {
            foreach (ElementEnumerator element in this.store.GetRow(index))
            {
                stringBuilder.Append(element.Text);
            }
            // The separator is appended after every row, including the last.
            stringBuilder.Append(SR.Str15);
        }
        return stringBuilder.ToString();
    }

    internal override PointF Origin()
    {
        if (this.isDirty)
            this.Recalculate();
        return this.origin;
    }

    internal override float Height()
    {
        if (this.isDirty)
            this.Recalculate();
        return this.height;
    }

    internal override PointF Offset()
    {
        if (this.isDirty)
            this.Recalculate();
        return this.offset;
    }

    internal override void SetLocation(PointF location)
    {
        // Sets the offset without touching the dirty flag, so if the container is still dirty the
        // next Offset() call recomputes and replaces this value.
        this.offset = location;
    }

    internal override float Width()
    {
        if (this.isDirty)
            this.Recalculate();
        // Width is reported as the cached coverage ratio, not as a length.
        return this.coverage;
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle DominantFontStyle()
    {
        if (this.isDirty)
            this.Recalculate();
        return this.fontStyle;
    }

    internal double TotalLength()
    {
        // Delegates to the store.
        return this.store.TotalLength();
    }

    ElementReference IElementCursor.CurrentReference()
    {
        return this.store.Current();
    }

    public override object Current()
    {
        return this.store.Current();
    }

    internal int CountAll()
    {
        // Counts elements across all rows, unlike ElementCount, which counts rows.
        int count = 0;
        for (int index = 0; index < this.store.RowCount(); ++index)
        {
            count += this.store.GetRow(index).Count;
        }
        return count;
    }

    internal override bool IsLeaf()
    {
        return true;
    }

    internal override float MaxWidth()
    {
        float max = float.NegativeInfinity;
        // Takes the largest row MaxWidth, and returns 0 when there are no rows.
        for (int index = 0; index < this.ElementCount(); ++index)
        {
            if (max < Math.Abs(this[index].MaxWidth()))
                max = this[index].MaxWidth();
        }
        if (max == float.NegativeInfinity)
            return 0.0f;
        return max;
    }

    internal override string FullText()
    {
        string text = "";
        if (!this.AllLeaves())
        {
            // Starts from row 0's first element, so row 0 must hold an element whenever any row
            // does. Returns that text when all children share it, SR.DifferingText when they
            // differ, and "" when empty.
            text = this[0].ElementAt(0).FullText();
            foreach (ElementReference reference in this)
            {
                string other = reference.Element().FullText();
                if (text != other)
                {
                    text = SR.DifferingText;
                    break;
                }
            }
        }
        return text;
    }

    internal override float AverageSpacing()
    {
        float total = 0.0f;
        for (int index = 0; index < this.ElementCount(); ++index)
        {
            // Averages the rows' spacing over all rows, empty rows included. It returns 0 when
            // every row is empty.
            total += this[index].AverageSpacing();
        }
        if (this.AllLeaves())
            return 0.0f;
        return total / (float) this.ElementCount();
    }

    internal override bool IsContainer()
    {
        return true;
    }
}
