/*
 * Holds layout elements in a list of rows and derives the group's location, width, origin, height
 * and font style from them, caching the results until a change marks the group dirty. Add,
 * AddRange and Remove change the rows and call MarkDirty; the overridden getters then run
 * Calculate once before returning the cached fields. The group is its own enumerator, yielding
 * ContentItem handles that point into the shared row storage by row and column. Selection methods
 * bracket that enumeration with InitEnumeratorArr and ResetEnumerator. The ArrangeCell and Split
 * methods start from an anchor cell and collect aligned cells through CollectRow, ScanRows and
 * FindAlignedColumns.
 */
using System;
using System.Drawing;
using System.Collections;

using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

/// <summary>
/// Group of page elements arranged in rows.
/// </summary>
internal partial class ElementGroup : LayoutElement, IElementCursor, IEnumerator, IEnumerable
{
    /// <summary>
    /// Starts dirty, so the first read of any cached geometry or style property runs Calculate.
    /// </summary>
    internal ElementGroup()
    {
        dirty = true;
        rows = new ElementRowCollection();
    }   

    /// <summary>
    /// Each entry must be a LayoutElement, or the foreach cast throws. Entries go through Add one
    /// at a time, so each one gets this group as its parent.
    /// </summary>
    internal ElementGroup(ArrayList elements)
    {
        dirty = true;
        rows = new ElementRowCollection();

        foreach( LayoutElement e in elements )
            Add(e);
    }   

    internal virtual bool Add(LayoutElement element)
    {
        // The element is appended to the row storage first, then reparented, then the cached
        // values are invalidated; the return value is always true here.
        rows.Add(element);

        element.SetParent(this);

        MarkDirty();

        return true;
    }
    
    /// <summary>
    /// Copies every element of another group into this one through Add, so each element is
    /// reparented and marks this group dirty. The source group keeps its rows.
    /// </summary>
    internal void Add( ElementGroup row )
    {
        foreach( ContentItem cell in row )
            Add( cell.GetElement() );
    }

    /// <summary>
    /// Flattens the rows in row-major order; for example, rows [a,b] and [c] give a, b, c.
    /// </summary>
    internal ArrayList ToList()
    { 
        ArrayList all = new ArrayList();
            
        for(int i = 0;i < rows.Count; i++)
        {
            for(int j = 0;j < rows[i].Count;j++)
                all.Add( rows[i][j] );
        }

        return all;
    }

    /// <summary>
    /// Clears the cached font style as well as raising the dirty flag, so FontStyle is derived
    /// again on the next read.
    /// </summary>
    internal override void MarkDirty()
    {
        fontStyle = FontStyle.Undefined;
        dirty = true;
        base.MarkDirty();
    }

    internal override void Accept(BackgroundItem target)
    {
        PointF end = new PointF(
            this.Origin.X + 2f,
            this.Origin.Y );

        var hline = LineDrawable.FromPoints( this.Origin, end );
        hline.SetBrush( new ElementStyle( Palette.Guide ) );

        target.Add( (ChartDrawable)hline );

        foreach (ContentItem pe in this)
            pe.GetElement().Accept(target);
    }

    /// <summary>
    /// The items list is kept in a field and reused: later calls clear and refill the same
    /// instance, so any list returned earlier changes too. It holds one ContentItem for every cell,
    /// sorted by the given dimension.
    /// </summary>
    internal ContentItemList GetRows(PageElementSortDimensionEnum sortDimension,bool exceptPage)
    {
        if ( items == null)
            items = new ContentItemList( sortDimension, exceptPage );
        else
        {
            items.Clear();
            items.SortElement(sortDimension, exceptPage);
        }

        for(int i = 0;i < Count;i++)
            for(int j = 0; j < rows[i].Count; j++)
                items.Add( new ContentItem( i, j, rows ) );

        items.SortElement(sortDimension, exceptPage);
        return items;
    }

    /// <summary>
    /// Adds all elements in one step and then marks the group dirty once, unlike Add, which marks
    /// it dirty for every element.
    /// </summary>
    internal virtual void  AddRange(ArrayList arrayList)
    {
        rows.AddRange(arrayList);

        foreach(LayoutElement e in arrayList)
            e.SetParent(this);

        this.MarkDirty();
    }

    /// <summary>
    /// Returns true as soon as any direct child is a SpacerElement; nested groups are not searched.
    /// </summary>
    internal bool ContainsSpacer()
    {
        foreach(ContentItem pe in this)
        {
            if(pe.GetElement() is SpacerElement)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Only the row storage and the dirty state change; the removed element's parent link is left
    /// as it was.
    /// </summary>
    internal void Remove(LayoutElement element)
    {
        rows.Remove(element);
        this.MarkDirty();
    }

    /// <summary>
    /// Moves the shared row cursor back to its start; the foreach loops and selection methods in
    /// this class all use this same cursor.
    /// </summary>
    void IElementCursor.Reset()
    {
        rows.Reset();
    }

    /// <summary>
    /// Only resets the cursor; no elements are removed.
    /// </summary>
    public override void ClearAll()
    {
        rows.Reset();
    }

    bool IElementCursor.MoveNext()
    {
        return rows.MoveNext();
    }

    bool IElementCursor.HasNext()
    {
        return rows.IsValidEnumerator();
    }

    /// <summary>
    /// Returns true without moving when the cursor already sits on a valid position. Otherwise it
    /// keeps advancing the rows cursor until a valid position is reached or MoveNext reports the
    /// end.
    /// </summary>
    public override bool MoveNext()
    {
        bool valid = rows.IsValidEnumerator();

        while (!valid)
        {
            if (!rows.MoveNext())
                return false;

            valid = rows.IsValidEnumerator();
        }

        return true;
    }

    internal IElementCursor Rewind()
    {
        IElementCursor ia = this;
        ia.Reset();

        return ia;
    }

    /// <summary>
    /// Returns the group itself after a reset, so two loops over the same group share one cursor,
    /// and starting one loop restarts the other.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        IEnumerator ia = this;
        ia.Reset();

        return ia;
    }

    /// <summary>
    /// The cast does not change which method runs: virtual dispatch still reaches the override
    /// above.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((LayoutElement) this).GetEnumerator();
    }

    internal bool HasCapacityLeft()
    {
        return rows.HasCapacityLeft();
    }

    /// <summary>
    /// Selects only elements that intersect the rectangle and are also covered by it, because
    /// exceptPage is true.
    /// </summary>
    internal ContentItemList Arrange(RectangleF rct)
    {
        return SelectIntersecting( rct, true );
    }

    /// <summary>
    /// Moves the elements that pass the loose test (both intersection sides longer than 2 units)
    /// into a new PageLayout, removing each from this group. Normalize then tidies the rows and
    /// nested groups that these removals emptied.
    /// </summary>
    internal PageLayout CollectGroup(RectangleF rect)
    {
        ContentItemList all = this.SelectWithin(rect, 2f, false);

        PageLayout table = new PageLayout();

        foreach(ContentItem pe in all)
        {
            ((ElementGroup)table).Add(pe.GetElement());
            pe.Remove();
        }

        Normalize();
        return table;
    }

    /// <summary>
    /// An empty rectangle gives null rather than an empty list. Elements whose bounds miss the
    /// rectangle are skipped; with exceptPage, an element must also pass FloatHelper.IsCovered.
    /// </summary>
    internal ContentItemList SelectIntersecting(RectangleF rct, bool exceptPage)
    {
        ContentItemList rtn = null;

        if (rct.IsEmpty)
            return null;

        rtn = new ContentItemList();

        rows.InitEnumeratorArr();

        foreach (ContentItem pe in this)
        {
            RectangleF r = RectangleF.Intersect(pe.GetElement().Bounds, rct);

            if (r.IsEmpty)
                continue;

            if (exceptPage && !FloatHelper.IsCovered(pe.GetElement().Bounds, rct))
                continue;

            rtn.Add(pe);
        }

        rows.ResetEnumerator();

        return rtn;
    }

    internal ContentItemList SelectWithin( RectangleF rct,float sim )
    {
        return SelectWithin(rct, sim, true);
    }

    /// <summary>
    /// Flattens nested groups recursively: a matching nested group adds its own matches, and the
    /// group itself is not added. Only leaf elements reach the result.
    /// </summary>
    internal ContentItemList SelectWithin2(RectangleF rct, float sim)
    {
        ContentItemList rtn = new ContentItemList();

        ContentItemList all = SelectWithin(rct, sim);

        foreach (ContentItem pe in all)
        {
            if (pe.GetElement() is ElementGroup)
                rtn.AddRange(((ElementGroup)pe.GetElement()).SelectWithin2(rct, sim));
            else
                rtn.Add(pe);
        }

        return rtn;
    }

    /// <summary>
    /// With exceptPage, the area and ratio tests in isNearly decide; without it, checkSimilar
    /// treats sim as a minimum side length. An empty rectangle returns null.
    /// </summary>
    internal ContentItemList SelectWithin(RectangleF rct, float sim, bool exceptPage)
    {
        ContentItemList rtn = null;

        if (rct.IsEmpty)
            return null;

        rtn = new ContentItemList();

        rows.InitEnumeratorArr();

        foreach (ContentItem pe in this)
        {
            RectangleF r = RectangleF.Intersect(pe.GetElement().Bounds, rct);

            if (r.IsEmpty)
                continue;

            if (exceptPage)
            {
                if (isNearly(pe, sim, r, rct))
                    rtn.Add(pe);
            }
            else if (checkSimilar(sim, r))
                rtn.Add(pe);
        }

        rows.ResetEnumerator();

        return rtn;
    }

    /// <summary>
    /// Three ways to accept an element. Example for the first: a 10x10 rect with a 6x10
    /// intersection gives 60/100 = 0.6, which passes for sim 0.5. Otherwise the element is accepted
    /// when the bounds-to-rect ContainmentRatio is exactly 1 and the overlap ratio beats sim, or
    /// when the same holds with the arguments reversed.
    /// </summary>
    private static bool isNearly(ContentItem pe, float sim, RectangleF r, RectangleF rct)
    {
        if (FloatHelper.Area(r) / FloatHelper.Area(rct) > sim)
            return true;

        RectangleF bounds = pe.GetElement().Bounds;

        if (FloatHelper.ContainmentRatio(bounds, rct) == 1f &&
            FloatHelper.OverlapRatio(bounds, rct) > sim)
            return true;

        if (FloatHelper.ContainmentRatio(rct, bounds) != 1f)
            return false;

        return FloatHelper.OverlapRatio(rct, bounds) > sim;
    }

    /// <summary>
    /// Both sides must be strictly larger than sim; with sim 2, a 3x1.5 intersection fails.
    /// </summary>
    private static bool checkSimilar(float sim, RectangleF r)
    {
        return r.Width > sim && r.Height > sim;
    }

    /// <summary>
    /// Searches upward from the anchor and returns the first row that has aligned cells;
    /// non-adjacent rows are skipped, and the search continues past them.
    /// </summary>
    internal ContentItemList ArrangeCell( ContentItem firstMatchCell,
                float firstPadding,
                float lastPadding )
    {
        return CollectRow( firstMatchCell.Row,
                    firstMatchCell.Column,
                    firstPadding,
                    lastPadding,
                    false,
                    true );
    }

    /// <summary>
    /// Same as ArrangeCell, except that the upward search stops at the first row that is not
    /// adjacent to the anchor row.
    /// </summary>
    internal ContentItemList ArrangeCellAnchored( ContentItem firstMatchCell,
                float firstPadding,
                float lastPadding )
    {
        return CollectRow( firstMatchCell.Row,
                    firstMatchCell.Column,
                    firstPadding,
                    lastPadding,
                    false,
                    true,
                    true );
    }

    /// <summary>
    /// Searches downward and returns the first row with aligned cells; the search stops at the
    /// first non-adjacent row.
    /// </summary>
    internal ContentItemList ArrangeCellFit( ContentItem firstMatchCell,
                float firstPadding,
                float lastPadding )
    {
        return CollectRow( firstMatchCell.Row,
                    firstMatchCell.Column,
                    firstPadding,
                    lastPadding,
                    true,
                    true,
                    true );
    }

    /// <summary>
    /// Same as ArrangeCellFit; with downward set, CollectRow stops at gaps whether or not stopAtGap
    /// is given.
    /// </summary>
    internal ContentItemList ArrangeCellStretch( ContentItem firstMatchCell,
                float firstPadding,
                float lastPadding )
    {
        return CollectRow( firstMatchCell.Row,
                    firstMatchCell.Column,
                    firstPadding,
                    lastPadding,
                    true,
                    true );
    }

    /// <summary>
    /// Collects aligned cells from every adjacent row below the anchor, then adds aligned cells
    /// from the anchor's own row. The anchor column is excluded, and AddIfMissing prevents
    /// duplicates.
    /// </summary>
    internal ContentItemList SplitVertically( ContentItem firstMatchCell,
                float firstPadding,
                float lastPadding )
    {
        ContentItemList rs = CollectRow( firstMatchCell.Row,
                    firstMatchCell.Column,
                    firstPadding,
                    lastPadding,
                    true,
                    false );

        ArrayList columns = FindAlignedColumns( firstMatchCell.GetElement(),
                    this[firstMatchCell.Row],
                    lastPadding,
                    firstPadding );

        foreach ( int column in columns )
        {
            if ( column != firstMatchCell.Column )
                rs.AddIfMissing( new ContentItem( firstMatchCell.Row, column, rows ) );
        }

        return rs;
    }

    /// <summary>
    /// Mirror of SplitVertically that walks upward, skipping rows that are not adjacent to the
    /// anchor row instead of stopping at them.
    /// </summary>
    internal ContentItemList SplitHorizontally( ContentItem firstMatchCell,
                float firstPadding,
                float lastPadding )
    {
        ContentItemList rs = CollectRow( firstMatchCell.Row,
                    firstMatchCell.Column,
                    firstPadding,
                    lastPadding,
                    false,
                    false );

        ArrayList columns = FindAlignedColumns( firstMatchCell.GetElement(),
                    this[firstMatchCell.Row],
                    lastPadding,
                    firstPadding );

        foreach ( int column in columns )
        {
            if ( column != firstMatchCell.Column )
                rs.AddIfMissing( new ContentItem( firstMatchCell.Row, column, rows ) );
        }

        return rs;
    }

    /// <summary>
    /// Scans every row, including the anchor's own row, rather than walking outward. Each row is
    /// cut off at the first cell that reaches past the anchor's right edge.
    /// </summary>
    internal ContentItemList SplitVerticallyTight( ContentItem firstMatchCell,
                float firstPadding,
                float lastPadding )
    {
        return ScanRows( firstMatchCell.Row,
                    firstMatchCell.Column,
                    firstPadding,
                    lastPadding,
                    true,
                    false );
    }

    /// <summary>
    /// Scans all rows and keeps the aligned cells that start at or to the right of the anchor's
    /// left edge.
    /// </summary>
    internal ContentItemList SplitHorizontallyTight( ContentItem firstMatchCell,
                float firstPadding,
                float lastPadding )
    {
        return ScanRows( firstMatchCell.Row,
                    firstMatchCell.Column,
                    firstPadding,
                    lastPadding,
                    false,
                    false );
    }

    /// <summary>
    /// Children are normalized first, so a nested group that becomes empty is removed from this
    /// group. base.MarkDirty is used here, so this group's own dirty flag and cached font style
    /// stay unchanged.
    /// </summary>
    internal virtual bool Normalize()
    {
        foreach (ContentItem pe in this)
        {
            if (pe.GetElement() is ElementGroup)
            {
                ElementGroup group = (ElementGroup)pe.GetElement();
                group.Normalize();

                if (group.CountAll == 0)
                    pe.Remove();
            }
        }

        base.MarkDirty();
        return rows.Normalize();
    }

    internal ContentItem CreateElement(int row, int column)
    {
        return new ContentItem( row, column, rows );
    }

    internal void Sort()
    {
        rows.Sort();
    }

    /// <summary>
    /// The code returns false as soon as any row has a cell, so the result is true only when there
    /// are no rows or every row is empty.
    /// </summary>
    internal bool HasEmptyChild()
    {
        for (int i = 0; i < rows.Count; i++)
        {
            if (this[i].CellCount() != 0)
                return false;
        }

        return true;
    }

    internal void Prepend(LayoutElement element)
    {
        rows.Prepend(element);
    }

    /// <summary>
    /// Refreshes the rows and puts this group at the front of its parent's rows; this runs as part
    /// of Calculate.
    /// </summary>
    private void RegisterWithParent()
    {
        rows.Refresh();

        if (GetParent() != null)
            ((ElementGroup)GetParent()).Prepend(this);
    }

    /// <summary>
    /// The first item sets the style, and any difference gives Mixed. Example: Bold, Bold, Italic
    /// gives Mixed. An empty sequence gives Undefined.
    /// </summary>
    internal static FontStyle CommonFontStyle(IEnumerable elements)
    {
        FontStyle style = FontStyle.Undefined;
        bool first = true;

        foreach (ContentItem item in elements)
        {
            if (first)
            {
                style = item.GetElement().FontStyle;
                first = false;
            }

            if (style != item.GetElement().FontStyle)
            {
                style = FontStyle.Mixed;
                break;
            }
        }

        return style;
    }

    /// <summary>
    /// Average of the element locations. With no elements, count stays 0 and the float division
    /// yields NaN.
    /// </summary>
    internal static PointF AveragePosition(IEnumerable elements)
    {
        float x = 0, y = 0, count = 0;

        foreach (ContentItem other in elements) 
        {
            LayoutElement element = other.GetElement();
            x += element.Location.X;
            y += element.Location.Y;
            count++;
        }

        return new PointF( x / count, y / count );
    }

    /// <summary>
    /// Mean of the element widths; an empty sequence gives NaN, because the float total is divided
    /// by an int count of 0.
    /// </summary>
    internal static float AverageWidth( IEnumerable elements )
    {
        float total = 0;
        int count = 0;

        foreach (ContentItem row in elements)
        {
            total += row.GetElement().Width;
            count++;
        }
            
        return total / count;
    }

    /// <summary>
    /// Pictures add their bounding area, while other elements add their bounding area multiplied by
    /// their Height. The sum is divided by the area, and a zero area gives 0.
    /// </summary>
    internal static float CoverageRatio(IEnumerable elements, float areaWidth, float areaHeight)
    {
        float total = 0;
        
        foreach (ContentItem row in elements)
        {
            LayoutElement element = row.GetElement();

            if ( element is PictureElement )
                total += element.Bounds.Width * element.Bounds.Height;
            else
                total += element.Height * element.Bounds.Width * element.Bounds.Height;
        }

        return areaWidth * areaHeight == 0 ? 0 : total / ( areaWidth * areaHeight );
    }

    /// <summary>
    /// Container cells and the anchor cell are skipped. With limitRight, the rest of a row is
    /// abandoned at the first cell whose right edge goes past the anchor's. The left-edge test is
    /// then bypassed, and vertical alignment alone decides.
    /// </summary>
    private ContentItemList ScanRows(int row, int column, float firstPadding, float lastPadding, bool limitRight, bool firstOnly)
    {
        ContentItemList result = new ContentItemList();

        LayoutElement anchor = this[row][column];

        for (int r = 0; r < Count; r++)
        {
            int cellCount = rows[r].Count;

            for (int c = 0; c < cellCount; c++)
            {
                if (r == row && c == column)
                    continue;

                LayoutElement cell = this[r][c];

                if (cell is IContainerElement)
                    continue;

                if (limitRight && !(cell.Bounds.Right <= anchor.Bounds.Right))
                    break;

                bool aligned = FloatHelper.IsVerticallyAligned(anchor, cell);
                bool rightOf = limitRight || cell.Bounds.Left >= anchor.Bounds.Left;

                if (aligned && rightOf)
                {
                    result.Add(new ContentItem(r, c, rows));

                    if (firstOnly)
                        return result;
                }
            }
        }

        return result;
    }

    private ContentItemList CollectRow(int row, int column, float firstPadding, float lastPadding, bool downward, bool firstOnly)
    {
        return CollectRow(row, column, firstPadding, lastPadding, downward, firstOnly, false);
    }

    /// <summary>
    /// Steps one row at a time away from the anchor row. Rows with no cells or empty bounds are
    /// skipped. A row not adjacent to the anchor row ends a downward walk, or an upward walk when
    /// stopAtGap is set; otherwise that row is skipped. Example: anchor in row 3, going down: rows
    /// 4, 5 and so on are checked until a gap or the end.
    /// </summary>
    private ContentItemList CollectRow(
        int row, 
        int column, 
        float firstPadding, 
        float lastPadding, 
        bool downward,
        bool firstOnly,
        bool stopAtGap)
    {
        ContentItemList result = new ContentItemList();
        LayoutElement anchor = this[row][column];
        int current = row;
        ElementRow anchorRow = this[row];

        while (true)
        {
            if (downward)
                current++;
            else
                current--;

            // Downward stops past the last row; upward stops below index 0.
            if (downward ? current >= Count : current < 0)
                break;

            ElementRow candidate = this[current];

            if (candidate.CellCount() == 0)
                continue;

            if (candidate.Bounds.IsEmpty)
                continue;

            // Adjacency is always tested against the anchor's row, not the row visited just
            // before.
            if (!FloatHelper.IsRowAdjacent(anchorRow, candidate))
            {
                if (downward || stopAtGap)
                    break;

                continue;
            }

            ArrayList columns = FindAlignedColumns(anchor, candidate, lastPadding, firstPadding);

            // A row with no aligned cells is passed over without ending the walk.
            if (columns.Count == 0)
                continue;

            foreach (int index in columns)
                result.Add(new ContentItem(current, index, rows));

            if (firstOnly)
                break;
        }

        return result;
    }

    /// <summary>
    /// The callers pass lastPadding as horizontalLimit and firstPadding as verticalLimit. A cell
    /// qualifies when it is not a container, its vertical distance is strictly below verticalLimit,
    /// and it is either aligned with the anchor or horizontally closer than horizontalLimit.
    /// </summary>
    private ArrayList FindAlignedColumns(LayoutElement anchor, ElementRow row, float horizontalLimit, float verticalLimit)
    {
        ArrayList columns = new ArrayList();

        for (int i = 0; i < row.CellCount(); i++)
        {
            LayoutElement cell = row[i];

            if (cell is IContainerElement)
                continue;

            // Written as a negation, so a NaN distance also rejects the cell.
            if (!(FloatHelper.VerticalDistance(anchor, cell) < verticalLimit))
                continue;

            if (FloatHelper.AreAligned(anchor, cell) ||
                FloatHelper.HorizontalDistance(anchor, cell) < horizontalLimit)
                columns.Add(i);
        }

        return columns;
    }

    /// <summary>
    /// Clears the flag first because the steps below read properties such as Bounds; these would
    /// call Calculate again while the flag was still set. When every row is empty, the cached
    /// values are reset to zero or undefined instead.
    /// </summary>
    private void Calculate()
    {
        dirty = false;

        if (!HasEmptyChild())
        {
            rows.InitEnumeratorArr();
            RegisterWithParent();
            CalculateLocation();
            CalculateWidth();
            CalculateOrigin();
            CalculateHeight();
            CalculateFontStyle();
            rows.ResetEnumerator();
            return;
        }

        location = default(PointF);
        width = 0f;
        origin = default(PointF);
        height = 0f;
        fontStyle = FontStyle.Undefined;
    }

    private void CalculateLocation()
    {
        location = AveragePosition(this);
    }

    private void CalculateWidth()
    {
        width = AverageWidth(this);
    }

    /// <summary>
    /// Throws InvalidOperationException when the first row has no cells, even if later rows do.
    /// </summary>
    private void CalculateOrigin()
    {
        if ( rows.Count == 0 || rows[0].Count == 0 )
        {
            throw new InvalidOperationException();
        }

        origin = ((LayoutElement)rows[0][0]).Origin;
    }

    /// <summary>
    /// Uses this group's Bounds width and height as the area passed to CoverageRatio.
    /// </summary>
    private void CalculateHeight()
    {
        height = CoverageRatio(this, Bounds.Width, Bounds.Height);
    }

    private void CalculateFontStyle()
    {
        fontStyle = CommonFontStyle(this);
    }
      
    /// <summary>
    /// Number of rows; CountAll counts elements.
    /// </summary>
    internal int Count 
    {
        get
        {
            return rows.Count;
        }
    }

    /// <summary>
    /// Each get constructs a new ElementRow from the stored row; the setter stores the value's list
    /// form.
    /// </summary>
    internal ElementRow this[int row]
    {
        get
        {
            return new ElementRow( rows[row] );
        }
        set
        {
            rows[row] = value.ToList();
        }
    }

    /// <summary>
    /// Bounds of the collection
    /// </summary>
    internal override RectangleF Bounds
    {
        // Runs Calculate when dirty, but the rectangle always comes from the rows themselves
        // rather than a cached field.
        get
        {
            if (dirty)
                Calculate();

            return rows.GetBounds();
        }
    }

    /// <summary>
    /// Joins the text of each row's elements and puts a newline after every row, including the
    /// last.
    /// </summary>
    internal override string Text
    {
        get
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            for(int i = 0;i < rows.Count;i++)
            {
                ArrayList row = rows[i];
                foreach ( LayoutElement item in row)
                {
                    sb.Append(item.Text);
                }
                sb.Append( Environment.NewLine );
            }
            return sb.ToString();
        }
    }

    internal override PointF Location
    {
        get
        {
            if (dirty)
                Calculate();

            return location;
        }
    }

    internal override float Width
    {
        get
        {
            if(dirty)
                Calculate();
                
            return width;
        }
    }

    /// <summary>
    /// The setter writes the cached origin directly without clearing dirty, so a later Calculate
    /// replaces it with the first element's origin.
    /// </summary>
    internal override PointF Origin
    {
        get
        {
            if (dirty)
                Calculate();

            return origin;
        }
        set
        {
            origin = value;
        }
    }

    internal override float Height
    {
        get
        {
            if(dirty)
                Calculate();

            return height;
        }
    }

    internal override FontStyle FontStyle
    {
        get
        {
            if (dirty)
                Calculate();

            return fontStyle;
        }
    }

    internal double TotalLength
    { 
        get
        {
            return rows.TotalLength();
        }
    }

    ContentItem IElementCursor.Current
    {
        get
        {
            return rows.Current;
        }
    }       

    public override object Current 
    {
        get
        {
            return rows.Current;
        }
    }

    /// <summary>
    /// Sums the cells across all rows; for example, rows of 2 and 3 cells give 5.
    /// </summary>
    internal int CountAll
    {
        get
        {
            int total = 0;
            for(int i = 0;i < rows.Count;i++)
                total += rows[i].Count;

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
    /// Returns 0 when there are no rows.
    /// </summary>
    internal override float MaxWidth
    {
        get
        {
            float max = float.NegativeInfinity;

            for (int i = 0; i < Count; i++)
            {
                if (max < Math.Abs(this[i].MaxWidth))
                    max = this[i].MaxWidth;
            }

            if (max == float.NegativeInfinity)
                return 0f;

            return max;
        }
    }

    /// <summary>
    /// Returns the empty string when every row is empty. Otherwise it returns the first element's
    /// font name, or the result of PdfNamedAction.b when any element's name differs.
    /// </summary>
    internal override string FontName
    {
        get
        {
            string name = "";

            if (HasEmptyChild())
                return name;

            name = this[0][0].FontName;

            foreach (ContentItem pe in this)
            {
                string other = pe.GetElement().FontName;

                if (name != other)
                {
                    name = PdfNamedAction.b("", 4);
                    break;
                }
            }

            return name;
        }
    }

    /// <summary>
    /// Averages the per-row AverageSize over the row count; it returns 0 when every row is empty.
    /// </summary>
    internal override float AverageSize
    {
        get
        {
            float total = 0f;

            for (int i = 0; i < Count; i++)
                total += this[i].AverageSize;

            if (HasEmptyChild())
                return 0f;

            return total / Count;
        }
    }

    internal override bool IsFlowable
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Runs once before the type is first used; -1 and positive infinity lie outside any valid
    /// index and any finite distance.
    /// </summary>
    static ElementGroup()
    {
        unsetIndex = -1;
        unsetDistance = float.PositiveInfinity;
    }

}
