/*
 * Holds layout elements in rows inside an ElementStore and treats them as one element whose
 * bounds, average origin, average height, anchor, fill ratio and font style are recomputed lazily
 * from its children. Any change to the contents sets layoutDirty, and the next read of a cached
 * property calls RefreshLayout. The container is its own enumerator and cursor, so every foreach
 * over it restarts the store's shared cursor and yields TextRun objects that address a row and
 * column. The Layout* methods walk that cursor, or step row by row from a given run, and select
 * runs by rectangle overlap or by line alignment and gaps measured through GeometryUtil.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using PageElementSortDimensionEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum;

internal partial class ElementContainer : LayoutElement, IElementCursor, IEnumerator, IEnumerable
{
    static ElementContainer()
    {
        defaultIndex = -1;
        defaultExtent = float.PositiveInfinity;
    }

    /// <summary>
    /// layoutDirty starts true so that the first read of Bounds, Origin or any other cached
    /// property runs RefreshLayout.
    /// </summary>
    internal ElementContainer()
    {
        layoutDirty = true;
        store = new ElementStore();
    }

    /// <summary>
    /// Each item goes through AddElement, so it is reparented and any subclass override of
    /// AddElement runs; an item that is not a LayoutElement makes the foreach cast throw.
    /// </summary>
    internal ElementContainer(ArrayList elements)
    {
        layoutDirty = true;
        store = new ElementStore();
        foreach (LayoutElement item in elements)
            AddElement(item);
    }

    /// <summary>
    /// Appends to the store, makes this container the parent and marks the layout dirty; the base
    /// version always returns true.
    /// </summary>
    internal virtual bool AddElement(LayoutElement element)
    {
        store.Add(element);
        element.SetParent(this);
        InvalidateLayout();
        return true;
    }

    /// <summary>
    /// Iterating other restarts other's cursor; each element is reparented to this container
    /// through AddElement, but nothing here takes it out of other's store.
    /// </summary>
    internal void MergeContainer(ElementContainer other)
    {
        foreach (TextRun run in other)
        {
            AddElement(run.Element);
        }
    }

    /// <summary>
    /// Flattens the store in row-major order, so the elements of row 0 come first, then those of
    /// row 1, and so on.
    /// </summary>
    internal ArrayList SnapshotRows()
    {
        var rows = new ArrayList();
        for (int i = 0; i < store.RowCount; i++)
        {
            for (int j = 0; j < store[i].Count; j++)
                rows.Add(store[i][j]);
        }

        return rows;
    }

    /// <summary>
    /// Resets the cached font style and marks the layout dirty, so the next read of a cached
    /// property recomputes everything.
    /// </summary>
    internal override void InvalidateLayout()
    {
        fontStyle = FontStyle.Undefined;
        layoutDirty = true;
        base.InvalidateLayout();
    }

    internal override void Render(RenderContext context)
    {
        PointF start = Anchor;
        var end = new PointF(start.X + 2F, Anchor.Y);
        ElementKey marker = ElementKey.CreateLine(Anchor, end);
        marker.ApplyStyle(new ElementStyle(ArgbColor.Highlight));
        context.Draw(marker);
        foreach (TextRun run in this)
        {
            run.Element.Render(context);
        }
    }

    /// <summary>
    /// sortedRuns is a field that is reused, so every call returns the same collection object and
    /// replaces what an earlier caller received.
    /// </summary>
    internal ElementCollection BuildLines(PageElementSortDimensionEnum dimension, bool ascending)
    {
        if (sortedRuns != null)
        {
            sortedRuns.Clear();
            sortedRuns.Reorder(dimension, ascending);
        }
        else
        {
            sortedRuns = new ElementCollection(dimension, ascending);
        }

        // Adds one TextRun for each stored element in row-major order, then reorders once the
        // collection is complete.
        for (int i = 0; i < RowCount; i++)
            for (int j = 0; j < store[i].Count; j++)
                sortedRuns.Add(new TextRun(i, j, store));

        sortedRuns.Reorder(dimension, ascending);
        return sortedRuns;
    }

    /// <summary>
    /// The whole list is added to the store first and reparented afterwards, and the layout is
    /// invalidated once rather than once per element.
    /// </summary>
    internal virtual void AddElements(ArrayList elements)
    {
        store.AddRange(elements);
        foreach (LayoutElement element in elements)
            element.SetParent(this);

        InvalidateLayout();
    }

    /// <summary>
    /// Stops at the first run whose element implements ITextRun; it returns false for an empty
    /// container.
    /// </summary>
    internal bool ContainsLineBreak()
    {
        bool found = false;
        foreach (TextRun run in this)
            if (run.Element is ITextRun)
            {
                found = true;
                break;
            }

        return found;
    }

    internal void RemoveElement(LayoutElement element)
    {
        this.store.Remove(element);
        this.InvalidateLayout();
    }

    /// <summary>
    /// Compacts the store and then asks the parent, which must be an ElementContainer, to drop this
    /// container from its store.
    /// </summary>
    private void Compact()
    {
        this.store.Compact();
        if (base.Parent != null)
        {
            ((ElementContainer)base.Parent).DropElement(this);
        }
    }

    void IElementCursor.Rewind()
    {
        this.store.ResetCursor();
    }

    /// <summary>
    /// Both the cursor and the enumerator views rewind the same store cursor, so they cannot run
    /// independently of each other.
    /// </summary>
    public override void Reset()
    {
        this.store.ResetCursor();
    }

    void IEnumerator.Reset()
    {
        ((LayoutElement)this).Reset();
    }

    bool IElementCursor.NextRow()
    {
        return this.store.MoveNextRow();
    }

    bool IElementCursor.NextItem()
    {
        return this.store.MoveNextItem();
    }

    /// <summary>
    /// Tries the next item in the current row; when the row is exhausted, it advances rows until
    /// one yields an item, so empty rows are skipped, and it returns false once no row is left.
    /// </summary>
    public override bool MoveNext()
    {
        bool moved = this.store.MoveNextItem();
        while (!moved)
        {
            if (!this.store.MoveNextRow())
            {
                return false;
            }
            moved = this.store.MoveNextItem();
        }
        return moved;
    }

    /// <summary>
    /// Returns the container itself after rewinding, so there is only ever one cursor per
    /// container.
    /// </summary>
    internal IElementCursor GetCursor()
    {
        IElementCursor result = this;
        result.Rewind();
        return result;
    }

    /// <summary>
    /// Returning this after Reset means every foreach starts again from the first element and
    /// shares its position with any other loop over the same container.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        IEnumerator result = this;
        result.Reset();
        return result;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((LayoutElement)this).GetEnumerator();
    }

    internal bool HasElements()
    {
        return this.store.HasElements();
    }

    internal ElementCollection LayoutWithin(RectangleF area)
    {
        return this.LayoutLines(area, true);
    }

    /// <summary>
    /// Passes false for checkOverlap, so runs are kept when their overlap with area is more than 2
    /// units in both width and height; the matched elements are moved into a new LineGroup, and
    /// UpdateLayout then rebuilds this store. An empty area makes LayoutWrappedOptional return
    /// null.
    /// </summary>
    internal LineGroup GroupLines(RectangleF area)
    {
        ElementCollection found = this.LayoutWrappedOptional(area, 2f, false);
        LineGroup group = new LineGroup();
        foreach (TextRun run in found)
        {
            ((ElementContainer)group).AddElement(run.Element);
            run.Remove();
        }
        this.UpdateLayout();
        return group;
    }

    /// <summary>
    /// Returns null rather than an empty collection for an empty area. Without strict, every run
    /// whose bounds intersect the area is kept; with strict, GeometryUtil.Intersects must also
    /// accept it.
    /// </summary>
    internal ElementCollection LayoutLines(RectangleF area, bool strict)
    {
        if (area.IsEmpty)
        {
            return null;
        }
        ElementCollection result = new ElementCollection();
        // The foreach below restarts the shared cursor, so the loop is bracketed by PushPosition
        // and PopPosition on the store.
        this.store.PushPosition();
        foreach (TextRun run in this)
        {
            RectangleF overlap = RectangleF.Intersect(run.Element.Bounds, area);
            if (overlap.IsEmpty)
            {
                continue;
            }
            if (!strict || GeometryUtil.Intersects(run.Element.Bounds, area))
            {
                result.Add(run);
            }
        }
        this.store.PopPosition();
        return result;
    }

    internal ElementCollection LayoutWrapped(RectangleF area, float tolerance)
    {
        return this.LayoutWrappedOptional(area, tolerance, true);
    }

    /// <summary>
    /// Recurses into nested containers with the same area and tolerance, so the result holds only
    /// runs whose elements are not containers; an empty area makes LayoutWrapped return null.
    /// </summary>
    internal ElementCollection LayoutIntersecting(RectangleF area, float tolerance)
    {
        ElementCollection result = new ElementCollection();
        ElementCollection found = this.LayoutWrapped(area, tolerance);
        foreach (TextRun run in found)
        {
            if (run.Element is ElementContainer)
            {
                result.AddRange(((ElementContainer)run.Element).LayoutIntersecting(area, tolerance));
            }
            else
            {
                result.Add(run);
            }
        }
        return result;
    }

    /// <summary>
    /// With checkOverlap set, a run is kept by IsSignificantOverlap; without it, the overlap
    /// rectangle only has to exceed tolerance in both width and height, so with tolerance 2 an
    /// overlap of 3 by 1.5 is rejected.
    /// </summary>
    internal ElementCollection LayoutWrappedOptional(RectangleF area, float tolerance, bool checkOverlap)
    {
        if (area.IsEmpty)
        {
            return null;
        }
        ElementCollection result = new ElementCollection();
        this.store.PushPosition();
        foreach (TextRun run in this)
        {
            RectangleF overlap = RectangleF.Intersect(run.Element.Bounds, area);
            if (overlap.IsEmpty)
            {
                continue;
            }
            if (checkOverlap)
            {
                if (IsSignificantOverlap(run, tolerance, overlap, area))
                {
                    result.Add(run);
                }
            }
            else if (IsLargerThan(tolerance, overlap))
            {
                result.Add(run);
            }
        }
        this.store.PopPosition();
        return result;
    }

    /// <summary>
    /// Accepts in three ways: the overlap's area is more than tolerance of the area's (100 for a 10
    /// by 10 area, 20 for a 4 by 5 overlap, giving 0.2, which passes at tolerance 0.1); the
    /// element's coverage ratio against area is exactly 1 and its size ratio exceeds tolerance; or
    /// the same coverage and size test passes with the arguments swapped.
    /// </summary>
    private static bool IsSignificantOverlap(TextRun run, float tolerance, RectangleF overlap, RectangleF area)
    {
        if (GeometryUtil.Area(overlap) / GeometryUtil.Area(area) > tolerance)
        {
            return true;
        }
        if (GeometryUtil.CoverageRatio(run.Element.Bounds, area) == 1f && GeometryUtil.SizeRatio(run.Element.Bounds, area) > tolerance)
        {
            return true;
        }
        if (GeometryUtil.CoverageRatio(area, run.Element.Bounds) != 1f)
        {
            return false;
        }
        return GeometryUtil.SizeRatio(area, run.Element.Bounds) > tolerance;
    }

    private static bool IsLargerThan(float limit, RectangleF rect)
    {
        return rect.Width > limit && rect.Height > limit;
    }

    /// <summary>
    /// Searches upward and returns the matches from the first aligned row; misaligned rows are
    /// skipped, not treated as a stop.
    /// </summary>
    internal ElementCollection LayoutAt(TextRun run, float firstLimit, float secondLimit)
    {
        bool downward = false;
        bool firstOnly = true;
        return this.CollectAdjacent(run.Row, run.Column, firstLimit, secondLimit, downward, firstOnly);
    }

    /// <summary>
    /// Like LayoutAt, but the upward search ends at the first row that is not aligned with the
    /// run's row.
    /// </summary>
    internal ElementCollection LayoutAtClipped(TextRun run, float firstLimit, float secondLimit)
    {
        bool downward = false;
        bool firstOnly = true;
        return this.CollectAdjacent(run.Row, run.Column, firstLimit, secondLimit, downward, firstOnly, true);
    }

    /// <summary>
    /// Searches downward for the first aligned row. A downward search already stops at a misaligned
    /// row, so this gives the same result as LayoutAtOpen.
    /// </summary>
    internal ElementCollection LayoutAtForced(TextRun run, float firstLimit, float secondLimit)
    {
        bool downward = true;
        bool firstOnly = true;
        return this.CollectAdjacent(run.Row, run.Column, firstLimit, secondLimit, downward, firstOnly, true);
    }

    internal ElementCollection LayoutAtOpen(TextRun run, float firstLimit, float secondLimit)
    {
        bool downward = true;
        bool firstOnly = true;
        return this.CollectAdjacent(run.Row, run.Column, firstLimit, secondLimit, downward, firstOnly);
    }

    /// <summary>
    /// Collects matches from every consecutive aligned row below the run, then appends the other
    /// elements of the run's own row that FindColumns accepts; the run itself is left out by the
    /// column check.
    /// </summary>
    internal ElementCollection LayoutColumns(TextRun run, float firstLimit, float secondLimit)
    {
        bool downward = true;
        bool firstOnly = false;
        ElementCollection result = this.CollectAdjacent(run.Row, run.Column, firstLimit, secondLimit, downward, firstOnly);
        // The limits are passed in swapped order: secondLimit becomes FindColumns' horizontal gap
        // limit and firstLimit its vertical offset limit.
        ArrayList columns = this.FindColumns(run.Element, this[run.Row], secondLimit, firstLimit);
        foreach (int column in columns)
        {
            if (column != run.Column)
            {
                result.Append(new TextRun(run.Row, column, this.store));
            }
        }
        return result;
    }

    /// <summary>
    /// Same as LayoutColumns, but the adjacent rows are searched upward and misaligned rows are
    /// skipped instead of ending the search.
    /// </summary>
    internal ElementCollection LayoutColumnsCompact(TextRun run, float firstLimit, float secondLimit)
    {
        bool downward = false;
        bool firstOnly = false;
        ElementCollection result = this.CollectAdjacent(run.Row, run.Column, firstLimit, secondLimit, downward, firstOnly);
        ArrayList columns = this.FindColumns(run.Element, this[run.Row], secondLimit, firstLimit);
        foreach (int column in columns)
        {
            if (column != run.Column)
            {
                result.Append(new TextRun(run.Row, column, this.store));
            }
        }
        return result;
    }

    /// <summary>
    /// With limitRight set, the scan of each row stops at the first element whose right edge passes
    /// the run's right edge.
    /// </summary>
    internal ElementCollection LayoutAligned(TextRun run, float firstLimit, float secondLimit)
    {
        bool limitRight = true;
        bool firstOnly = false;
        ElementCollection result = this.CollectInRows(run.Row, run.Column, firstLimit, secondLimit, limitRight, firstOnly);
        return result;
    }

    /// <summary>
    /// Without limitRight, every row is scanned fully, but a candidate's left edge must not lie
    /// left of the run's left edge.
    /// </summary>
    internal ElementCollection LayoutPacked(TextRun run, float firstLimit, float secondLimit)
    {
        bool limitRight = false;
        bool firstOnly = false;
        ElementCollection result = this.CollectInRows(run.Row, run.Column, firstLimit, secondLimit, limitRight, firstOnly);
        return result;
    }

    /// <summary>
    /// Depth first: nested containers are updated before this one, and any that end up with no
    /// elements are removed from this store. Only the base InvalidateLayout is called here, so this
    /// container's own layoutDirty flag is not set by this method.
    /// </summary>
    internal virtual bool UpdateLayout()
    {
        foreach (TextRun run in this)
        {
            if (!(run.Element is ElementContainer))
                continue;

            ElementContainer container = (ElementContainer)run.Element;
            container.UpdateLayout();
            if (container.ElementCount == 0)
            {
                run.Remove();
            }
        }

        base.InvalidateLayout();
        return this.store.Rebuild();
    }

    /// <summary>
    /// Only wraps the coordinates; the row and column are not checked here.
    /// </summary>
    internal TextRun CreateCell(int row, int column)
    {
        return new TextRun(row, column, this.store);
    }

    /// <summary>
    /// Does not call InvalidateLayout, so cached values stay as they are until something else marks
    /// the layout dirty.
    /// </summary>
    internal void ClearStore()
    {
        this.store.Clear();
    }

    /// <summary>
    /// Returns true only when every row holds zero items, which includes a store with no rows; it
    /// returns false as soon as any row has an item. RefreshLayout, Text and AverageRatio use it as
    /// their emptiness test.
    /// </summary>
    internal bool AllRowsPopulated()
    {
        bool result = true;
        for (int i = 0; i < this.store.RowCount; i++)
        {
            if (this[i].ItemCount != 0)
            {
                result = false;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Delegates to the store's Drop and leaves the layout flag alone, unlike RemoveElement.
    /// </summary>
    internal void DropElement(LayoutElement element)
    {
        this.store.Drop(element);
    }

    /// <summary>
    /// Takes the first run's style and returns Mixed as soon as a later run differs, so Bold, Bold
    /// gives Bold and Bold, Italic gives Mixed; no runs gives Undefined.
    /// </summary>
    internal static FontStyle ResolveFontStyle(IEnumerable runs)
    {
        FontStyle result = FontStyle.Undefined;
        bool first = true;
        foreach (TextRun run in runs)
            if (first)
            {
                result = run.Element.DominantFontStyle;
                first = false;
            }
            else if (result != run.Element.DominantFontStyle)
            {
                result = FontStyle.Mixed;
                break;
            }

        return result;
    }

    /// <summary>
    /// Unweighted mean of the children's origins, so (0,0) and (4,2) give (2,1); with no runs, 0/0
    /// yields NaN, and RefreshLayout only calls it when some row holds an item.
    /// </summary>
    internal static PointF ComputeAveragePoint(IEnumerable runs)
    {
        float sumX = 0f;
        float sumY = 0f;
        float count = 0f;
        foreach (TextRun run in runs)
        {
            LayoutElement element = run.Element;
            sumX += element.Origin.X;
            sumY += element.Origin.Y;
            count += 1f;
        }
        return new PointF(sumX / count, sumY / count);
    }

    /// <summary>
    /// Plain mean of the children's AverageHeight; with no runs the float division 0/0 yields NaN.
    /// </summary>
    internal static float ComputeAverageHeight(IEnumerable runs)
    {
        float total = 0f;
        int count = 0;
        foreach (object obj in runs)
        {
            TextRun run = (TextRun)obj;
            LayoutElement element = run.Element;
            total += element.AverageHeight;
            count++;
        }
        return total / (float)count;
    }

    /// <summary>
    /// Non-glyph elements contribute FillRatio times their bounds area, and glyphs their full
    /// bounds area. For example, 10x10 at 0.5 gives 50, plus a 5x4 glyph gives 20, so a 20x10
    /// container yields 70/200 = 0.35. A zero-area container yields 0.
    /// </summary>
    internal static float ComputeFillRatio(IEnumerable runs, float width, float height)
    {
        float result = 0f;
        foreach (object obj in runs)
        {
            TextRun run = (TextRun)obj;
            LayoutElement element = run.Element;
            if (!(element is GlyphElement))
            {
                result += element.FillRatio * element.Bounds.Width * element.Bounds.Height;
            }
            else
            {
                result += element.Bounds.Width * element.Bounds.Height;
            }
        }
        float ratio;
        if (width * height == 0f)
        {
            ratio = 0f;
        }
        else
        {
            ratio = result / (width * height);
        }
        return ratio;
    }

    /// <summary>
    /// Scans every row from the top, including the origin's own row, and skips the origin cell and
    /// BlockElement candidates. A candidate must be stacked with the origin per
    /// GeometryUtil.AreStacked. With origin left 10 and right 50, limitRight stops a row whose
    /// rights are 30, 45, 60 at the third item; without it, a candidate at left 5 is rejected and
    /// one at left 12 is kept.
    /// </summary>
    private ElementCollection CollectInRows(int row, int column, float firstLimit, float secondLimit, bool limitRight, bool firstOnly)
    {
        ElementCollection result = new ElementCollection();
        LayoutElement origin = this[row][column];
        bool found = false;
        for (int r = 0; r < RowCount; r++)
        {
            // An empty row never enters the loop; otherwise more stays true until limitRight stops
            // the row or the last column has been visited.
            bool more = this.store[r].Count != 0;
            int c = 0;
            while (more)
            {
                if (r != row || c != column)
                {
                    LayoutElement candidate = this[r][c];
                    if (!(candidate is BlockElement))
                    {
                        more = !limitRight || candidate.Bounds.Right <= origin.Bounds.Right;
                        if (more && GeometryUtil.AreStacked(origin, candidate)
                            && (limitRight || candidate.Bounds.Left >= origin.Bounds.Left))
                        {
                            result.Add(new TextRun(r, c, this.store));
                            found = true;
                            if (firstOnly)
                            {
                                return result;
                            }
                        }
                    }
                }
                more = more && c + 1 < this.store[r].Count;
                c++;
            }
        }
        return result;
    }

    /// <summary>
    /// Defaults stopOnMisaligned to false.
    /// </summary>
    private ElementCollection CollectAdjacent(int row, int column, float firstLimit, float secondLimit, bool downward, bool firstOnly)
    {
        return this.CollectAdjacent(row, column, firstLimit, secondLimit, downward, firstOnly, false);
    }

    /// <summary>
    /// Steps one row at a time away from the origin row and ends the search at the first or last
    /// row. Rows that are empty or have empty bounds are skipped without ending it. An aligned row
    /// adds every column FindColumns matches, and a row with no match is skipped. firstOnly ends
    /// the search after the first row that contributed.
    /// </summary>
    private ElementCollection CollectAdjacent(int row, int column, float firstLimit, float secondLimit, bool downward, bool firstOnly, bool stopOnMisaligned)
    {
        ElementCollection result = new ElementCollection();
        LayoutElement origin = this[row][column];
        int current = row;
        TextLine originLine = this[row];
        bool searching = true;
        while (searching)
        {
            if (downward)
            {
                current++;
            }
            else
            {
                current--;
            }

            bool inRange = downward ? current < RowCount : current >= 0;
            if (!inRange)
            {
                searching = false;
                continue;
            }

            TextLine line = this[current];
            if (line.ItemCount == 0 || line.Bounds.IsEmpty)
            {
                continue;
            }

            if (GeometryUtil.LinesAligned(originLine, line))
            {
                ArrayList columns = this.FindColumns(origin, line, secondLimit, firstLimit);
                if (columns.Count == 0)
                {
                    continue;
                }
                foreach (int index in columns)
                {
                    result.Add(new TextRun(current, index, this.store));
                }
                if (firstOnly)
                {
                    searching = false;
                }
            }
            else if (downward || stopOnMisaligned)
            {
                searching = false;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the indices, within line, of non-block elements that lie within offsetLimit of
    /// element vertically and that either overlap it or lie within gapLimit horizontally.
    /// </summary>
    private ArrayList FindColumns(LayoutElement element, TextLine line, float gapLimit, float offsetLimit)
    {
        ArrayList result = new ArrayList();
        for (int i = 0; i < line.ItemCount; i++)
        {
            LayoutElement candidate = line[i];
            if (candidate is BlockElement)
            {
                continue;
            }
            // Written as a negated less-than, so a NaN vertical gap is also rejected.
            if (!(GeometryUtil.VerticalGap(element, candidate) < offsetLimit))
            {
                continue;
            }
            if (GeometryUtil.Overlaps(element, candidate) || GeometryUtil.HorizontalGap(element, candidate) < gapLimit)
            {
                result.Add(i);
            }
        }
        return result;
    }

    /// <summary>
    /// layoutDirty is cleared first because the Update steps enumerate this container and
    /// UpdateFillRatio reads Bounds; with the flag still set, that read would call RefreshLayout
    /// again.
    /// </summary>
    private void RefreshLayout()
    {
        layoutDirty = false;
        if (!AllRowsPopulated())
        {
            store.PushPosition();
            Compact();
            UpdateAveragePoint();
            UpdateAverageHeight();
            UpdateAnchor();
            UpdateFillRatio();
            UpdateFontStyle();
            store.PopPosition();
            return;
        }
        // An empty container gets zeroed or default cached values instead of running the averages,
        // which would divide by zero.
        averagePoint = default(PointF);
        averageHeight = 0f;
        anchor = default(PointF);
        fillRatio = 0f;
        fontStyle = FontStyle.Undefined;
    }

    private void UpdateAveragePoint()
    {
        averagePoint = ComputeAveragePoint(this);
    }

    private void UpdateAverageHeight()
    {
        averageHeight = ComputeAverageHeight(this);
    }

    /// <summary>
    /// Throws when the first row is empty, even if later rows hold elements.
    /// </summary>
    private void UpdateAnchor()
    {
        if (store.RowCount == 0 || store[0].Count == 0)
        {
            throw new InvalidOperationException("The container holds no elements.");
        }
        anchor = ((LayoutElement)store[0][0]).Anchor;
    }

    private void UpdateFillRatio()
    {
        fillRatio = ComputeFillRatio(this, Bounds.Width, Bounds.Height);
    }

    private void UpdateFontStyle()
    {
        fontStyle = ResolveFontStyle(this);
    }

    internal int RowCount
    {
        get
        {
            return store.RowCount;
        }
    }

    /// <summary>
    /// Each get wraps the store row in a new TextLine object; set replaces the whole stored row
    /// with the line's items.
    /// </summary>
    internal TextLine this[int index]
    {
        get
        {
            return new TextLine(store[index]);
        }
        set
        {
            store[index] = value.GetItems();
        }
    }

    /// <summary>
    /// Refreshes the cached values first if the layout is dirty, then reports the store's bounds.
    /// </summary>
    internal override RectangleF Bounds
    {
        get
        {
            if (this.layoutDirty)
            {
                this.RefreshLayout();
            }
            return this.store.Bounds;
        }
    }

    /// <summary>
    /// Concatenates the element descriptions of each row and ends every row, including the last,
    /// with a newline.
    /// </summary>
    internal override string Description
    {
        get
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < this.store.RowCount; i++)
            {
                foreach (LayoutElement element in this.store[i])
                {
                    stringBuilder.Append(element.Description);
                }
                stringBuilder.Append(Environment.NewLine);
            }
            return stringBuilder.ToString();
        }
    }

    internal override RectangleF ContentBounds
    {
        get
        {
            // Takes the content bounds of the first element of the first row, so it requires that
            // element to exist.
            ArrayList firstRow = this.store[0];
            return (firstRow[0] as LayoutElement).ContentBounds;
        }
        set
        {
        }
    }

    internal override PointF Origin
    {
        get
        {
            if (this.layoutDirty)
            {
                this.RefreshLayout();
            }
            return this.averagePoint;
        }
    }

    internal override float AverageHeight
    {
        get
        {
            if (this.layoutDirty)
            {
                this.RefreshLayout();
            }
            return this.averageHeight;
        }
    }

    internal override PointF Anchor
    {
        get
        {
            if (this.layoutDirty)
            {
                this.RefreshLayout();
            }
            return this.anchor;
        }
        // A stored value lasts only until the next refresh, which overwrites anchor with the first
        // element's anchor.
        set
        {
            this.anchor = value;
        }
    }

    internal override float FillRatio
    {
        get
        {
            if (this.layoutDirty)
            {
                this.RefreshLayout();
            }
            return this.fillRatio;
        }
    }

    internal override FontStyle DominantFontStyle
    {
        get
        {
            if (this.layoutDirty)
            {
                this.RefreshLayout();
            }
            return this.fontStyle;
        }
    }

    internal double Scale
    {
        get
        {
            return this.store.Scale;
        }
    }

    TextRun IElementCursor.CurrentRun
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
    /// Total item count across all rows; UpdateLayout uses zero to remove emptied nested
    /// containers.
    /// </summary>
    internal int ElementCount
    {
        get
        {
            int num = 0;
            for (int i = 0; i < this.store.RowCount; i++)
            {
                num += this.store[i].Count;
            }
            return num;
        }
    }

    internal override bool IsVisible
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Starts at negative infinity and returns 0 when there are no rows. A row replaces the running
    /// value when the magnitude of its extent exceeds it, and the stored value keeps that row's
    /// sign.
    /// </summary>
    internal override float LargestExtent
    {
        get
        {
            float largest = float.NegativeInfinity;
            for (int i = 0; i < RowCount; i++)
            {
                if (largest < Math.Abs(this[i].LargestExtent))
                {
                    largest = this[i].LargestExtent;
                }
            }
            if (largest == float.NegativeInfinity)
            {
                return 0f;
            }
            return largest;
        }
    }

    /// <summary>
    /// Returns an empty string for an empty container and the first element's text when every
    /// element's text matches it; otherwise it returns a fixed message.
    /// </summary>
    internal override string Text
    {
        get
        {
            string text = "";
            if (AllRowsPopulated())
            {
                return text;
            }
            text = this[0][0].Text;
            foreach (TextRun run in this)
            {
                string current = run.Element.Text;
                if (text != current)
                {
                    text = "Couldn't get mixed effective font name";
                    break;
                }
            }
            return text;
        }
    }

    /// <summary>
    /// Mean of the per-row ratios over RowCount, empty rows included; an empty container returns 0
    /// before any division.
    /// </summary>
    internal override float AverageRatio
    {
        get
        {
            float total = 0f;
            for (int i = 0; i < RowCount; i++)
            {
                total += this[i].AverageRatio;
            }
            if (AllRowsPopulated())
            {
                return 0f;
            }
            return total / RowCount;
        }
    }

    internal override bool IsLeaf
    {
        get
        {
            return true;
        }
    }
}
