/*
 * Lays out a PDF list, which may hold nested sublists with bullet or numbered markers, by drawing
 * each item's marker and text and carrying unfinished text over to following pages. The three
 * public entry points wrap a point or rectangle into one-page layout parameters and pass them to
 * the base class's DoLayout. Layout runs one pass per page and calls LayoutItems, which walks the
 * items depth first. A stack of ListLevel entries saves the parent list's position and marker
 * styling while a sublist is laid out. DrawItem measures and draws one item and records in an
 * ItemLayoutState the leftover text and marker when the page runs out. The methods share mutable
 * fields: bounds, current list, index, indent, remaining size, marker width and marker brush, pen,
 * font and format.
 */
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Lists;
using System;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// class PdfListLayouter.
/// </summary>
internal partial class PdfListLayouter : GridLayoutBase
{
    /// <summary>
    /// Gets the list.
    /// </summary>
    /// <value>The list.</value>
    public PdfListBase CurrentList
    {
        get
        {
            // The `as` cast yields null when the element is not a PdfListBase; Layout reads Indent
            // and Items through this without a null check, so the element must be a list.
            return this.Element as PdfListBase;
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfListLayouter"/> class.
    /// </summary>
    /// <param name="element">The element.</param>
    public PdfListLayouter(PdfListBase element)
        : base(element)
    {
        // One entry per enclosing list: LayoutItems pushes when it descends into a sublist and
        // pops when the sublist runs out of items.
        m_markers = new Stack<ListLevel>();
        // Stays true until a begin-page handler runs; while true, Layout may replace the bounds
        // with the format's paginate bounds on later pages.
        m_isFirstPageLayout = true;
    }

    /// <summary>
    /// Layouts the specified graphics.
    /// </summary>
    /// <param name="graphics">The graphics.</param>
    /// <param name="x">The x.</param>
    /// <param name="y">The y.</param>
    public void LayoutAt(PdfCanvas graphics, float x, float y)
    {
        PointF location = new PointF(x, y);
        // A zero size makes Layout take the size from the page's client area when a page is
        // present.
        RectangleF bounds = new RectangleF(location, System.Drawing.SizeF.Empty);
        this.LayoutInBounds(graphics, bounds);
    }

    /// <summary>
    /// Layouts the specified graphics.
    /// </summary>
    /// <param name="graphics">The graphics.</param>
    /// <param name="location">The location.</param>
    public void LayoutAtPoint(PdfCanvas graphics, PointF location)
    {
        RectangleF bounds = new RectangleF(location, System.Drawing.SizeF.Empty);
        this.LayoutInBounds(graphics, bounds);
    }

    /// <summary>
    /// Layouts the specified graphics.
    /// </summary>
    /// <param name="graphics">The graphics.</param>
    /// <param name="bounds">The bounds.</param>
    /// <exception cref="System.ArgumentNullException">graphics</exception>
    public void LayoutInBounds(PdfCanvas graphics, RectangleF bounds)
    {
        // The canvas is required because, with no page, drawing goes to this canvas rather than to
        // a page canvas.
        if (graphics == null)
        {
            throw new ArgumentNullException("graphics");
        }

        m_graphics = graphics;
        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = bounds;
        layoutParams.Format = new PdfTextLayout();
        // OnePage makes Layout's page loop stop after its first pass.
        layoutParams.Format.Layout = PdfLayoutType.OnePage;
        DoLayout(layoutParams);
    }

    /// <summary>
    /// Layouts the specified location.
    /// </summary>
    /// <param name="param">The location.</param>
    /// <returns></returns>
    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        // Layout keeps page and bounds in fields because LayoutItems, DrawItem and the page events
        // all read and update them.
        m_page = param.Page;
        m_bounds = param.Bounds;
        RectangleF tempRector = param.Bounds;

        // An empty size means the list fills the page from its origin. For example, a client size
        // of 500x700 with bounds at (50,100) gives a width of 450 and a height of 600.
        if (tempRector.Size == SizeF.Empty && m_page != null)
        {
            m_bounds.Size = m_page.GetClientSize();
            m_bounds.Width -= m_bounds.X;
            m_bounds.Height -= m_bounds.Y;
        }

        if (m_page != null)
        {
            m_graphics = m_page.Canvas;
        }

        // This state outlives each LayoutItems call and carries the leftover text of a page-broken
        // item into the next page's pass.
        ItemLayoutState layoutState = new ItemLayoutState();
        layoutState.PageBreak = false;
        layoutState.Y = m_bounds.Y;

        m_currentList = this.CurrentList;
        // The indent grows by each nested list's own indent and shrinks again when LayoutItems
        // leaves the sublist.
        m_indent = this.CurrentList.Indent;
        SetList(this.CurrentList);

        // The defaults apply only when the list gives no brush or font, because SetList has
        // already copied any non-null values. Pen and format get no default.
        if (this.CurrentList.Brush == null)
        {
            m_markerBrush = PdfBrushes.Black;
        }

        if (this.CurrentList.Font == null)
        {
            m_markerFont = PdfNewDocument.DefaultFont;
        }

        // Numbered markers share one column as wide as the widest marker, so the item texts line
        // up.
        if (m_currentList is PdfSortedList)
        {
            m_markerMaxWidth = CalculateMarkersSize(m_currentList as PdfSortedList, m_markers);
        }

        bool isOnePageLayout = (param.Format.Layout == PdfLayoutType.OnePage);

        // One pass per page. LayoutItems sets m_finished once every item at every level is done.
        while (!m_finished)
        {
            // A begin-page handler can cancel the layout and replace m_bounds, so Y is reset
            // afterwards from the possibly new bounds.
            bool cancel = OnBeginPageLayout(m_bounds, m_page, m_currentList);
            layoutState.Y = m_bounds.Y;
            ListEndPageLayoutEventArgs endArgs = null;

            if (!cancel)
            {
                layoutState = LayoutItems(layoutState);
                endArgs = OnEndPageLayout(m_bounds, m_page, m_currentList);
                // A null result means no end-page event was raised, which counts as not cancelled.
                cancel = (endArgs != null) ? endArgs.Cancel : false;
            }

            if (isOnePageLayout || cancel)
            {
                break;
            }

            // The page-advance steps below need a page, so they are skipped when there is none or
            // when layout has finished; continue then re-tests the loop condition.
            if (m_page == null || m_finished)
            {
                continue;
            }

            // A next page set by the end-page handler takes precedence over the base class's
            // GetNextPage.
            if (endArgs != null && endArgs.NextPage != null)
            {
                m_page = endArgs.NextPage;
            }
            else
            {
                m_page = GetNextPage(m_page);
            }

            m_graphics = m_page.Canvas;
            RectangleF pageBounds = param.Bounds;
            // Recomputes the size for the new page. DrawItem sets m_bounds.Y to 0 on a page break,
            // so the height becomes the full client height, while the width still subtracts X.
            if (pageBounds.Size == SizeF.Empty)
            {
                m_bounds.Size = m_page.GetClientSize();
                m_bounds.Width -= m_bounds.X;
                m_bounds.Height -= m_bounds.Y;
            }

            // Paginate bounds are used only while no begin-page handler has run; once a handler
            // has supplied bounds, they are kept.
            if (param.Format != null && param.Format.UsePaginateBounds && m_isFirstPageLayout)
            {
                m_bounds = param.Format.PaginateBounds;
            }
        }

        // Clears the stack so no saved levels remain after this layout.
        m_markers.Clear();

        // The result starts at the final Y of the layout state and uses the total height
        // accumulated by LayoutItems.
        RectangleF resultBounds = new RectangleF(m_bounds.X, layoutState.Y, m_bounds.Width, m_actualHeight);
        PdfLayoutResult layoutResult =
            new PdfLayoutResult(m_page, resultBounds);
        return layoutResult;
    }

    /// <summary>
    /// Calculate markers
    /// </summary>
    /// <param name="list"></param>
    private float CalculateMarkersSize(PdfSortedList list, Stack<ListLevel> markerStack)
    {
        // Starting at -1 lets any measured width, including 0, replace it. A list with no items
        // returns -1.
        float markersWidth = -1;
        int i = 0;
        while (i < list.Items.Count)
        {
            PdfStringLayoutResult markerResult =
                this.CreateOrderedMarkerResult(list, list.Items[i], i + list.Marker.StartNumber, markerStack, true);

            if (markersWidth < markerResult.ActualSize.Width)
            {
                markersWidth = markerResult.ActualSize.Width;
            }
            i++;
        }
        return markersWidth;
    }

    private void SetList(PdfListBase list)
    {
        // Only non-null values override the current marker styling, so a list without its own font
        // keeps the inherited one.
        if (list.Brush != null)
        {
            this.m_markerBrush = list.Brush;
        }
        if (list.Pen != null)
        {
            this.m_markerPen = list.Pen;
        }
        if (list.Font != null)
        {
            this.m_markerFont = list.Font;
        }
        if (list.StringFormat != null)
        {
            this.m_markerFormat = list.StringFormat;
        }
    }

    private void SetItem(PdfListItem item)
    {
        // Same rule as SetList. LayoutItems applies the parent item first and then the sublist, so
        // the sublist's own values win.
        if (item.Brush != null)
        {
            this.m_markerBrush = item.Brush;
        }
        if (item.Pen != null)
        {
            this.m_markerPen = item.Pen;
        }
        if (item.Font != null)
        {
            this.m_markerFont = item.Font;
        }
        if (item.StringFormat != null)
        {
            this.m_markerFormat = item.StringFormat;
        }
    }

    private ItemLayoutState LayoutItems(ItemLayoutState layoutState)
    {
        // Holds the previous item's height. DrawItem adds it to Y to place the next item below the
        // previous one.
        float height = 0f;
        float totalHeight = 0f;
        float Y = m_bounds.Y;
        float X = m_bounds.X;
        // The remaining area narrows by the current indent and is restored when a sublist is left.
        this.actual_bounds = m_bounds.Size;
        this.actual_bounds.Width -= this.m_indent;

        while (true)
        {
            // Past the end of the current list, either everything is done or a parent level is
            // popped and resumed at the item after the one that owned the sublist.
            if (m_index >= m_currentList.Items.Count)
            {
                if (m_markers.Count == 0)
                {
                    break;
                }

                ListLevel info = this.m_markers.Pop();
                this.m_index = info.GetIndex() + 1;
                // m_currentList is still the child list here, so this removes exactly the indent
                // that was added on entering it. Restoring the list before this step would
                // subtract the parent's indent instead.
                this.m_indent -= this.m_currentList.Indent;
                this.actual_bounds.Width += this.m_currentList.Indent;
                this.m_markerMaxWidth = info.MarkerWidth;
                this.m_markerBrush = info.GetBrush();
                this.m_markerPen = info.GetPen();
                this.m_markerFont = info.GetFont();
                this.m_markerFormat = info.GetFormat();
                this.m_currentList = info.GetList();
                continue;
            }

            PdfListItem item = m_currentList.Items[m_index];

            // When an item is resumed after a page break, the begin event is not raised a second
            // time.
            if (m_page != null && !layoutState.PageBreak)
            {
                this.OnBeginItemLayout(item, m_page);
            }

            this.DrawItem(ref layoutState, X, m_currentList, m_index, m_indent, m_markers, item, ref height, ref Y);
            totalHeight += height;

            // Returns without advancing m_index, so the next page's pass redraws the same item
            // from the remainder text in layoutState.
            if (layoutState.PageBreak)
            {
                return layoutState;
            }

            if (m_page != null)
            {
                this.OnEndItemLayout(item, m_page);
            }

            // Allows the next item's marker to be drawn. On a page break this line is not reached,
            // so a resumed item does not get its marker drawn again.
            layoutState.MarkerDrawn = false;

            // Before descending, the parent's position and marker styling are saved. For a
            // numbered parent, the marker string generated at this index is also saved, so child
            // markers can prefix it.
            if (item.SubList != null && item.SubList.Items.Count > 0)
            {
                ListLevel level;
                if (m_currentList is PdfSortedList)
                {
                    PdfSortedList list = m_currentList as PdfSortedList;
                    list.Marker.CurrentIndex = this.m_index;
                    level = new ListLevel(m_currentList, m_index, list.Marker.GenerateMarkerString());
                    level.SetBrush(m_markerBrush);
                    level.SetFont(m_markerFont);
                    level.SetFormat(m_markerFormat);
                    level.SetPen(m_markerPen);
                    level.MarkerWidth = m_markerMaxWidth;
                }
                else
                {
                    level = new ListLevel(m_currentList, m_index);
                    level.SetBrush(m_markerBrush);
                    level.SetFont(m_markerFont);
                    level.SetFormat(m_markerFormat);
                    level.SetPen(m_markerPen);
                }
                this.m_markers.Push(level);

                m_currentList = item.SubList;

                if (m_currentList is PdfSortedList)
                {
                    // Measured after the push, so hierarchical child markers include the parent
                    // prefixes in their widths.
                    m_markerMaxWidth = CalculateMarkersSize(m_currentList as PdfSortedList, m_markers);
                }

                // Set to -1 because the m_index++ at the end of the loop makes it 0, the first
                // sublist item.
                this.m_index = -1;
                m_indent += m_currentList.Indent;
                this.actual_bounds.Width -= m_currentList.Indent;
                this.SetItem(item);
                this.SetList(m_currentList);
            }

            m_index++;
        }

        // Reached only when every level is exhausted. The accumulated height becomes the height in
        // Layout's result.
        m_actualHeight = totalHeight;
        m_finished = true;
        return layoutState;
    }

    private void DrawItem(ref ItemLayoutState layoutState, float X, PdfListBase list, int index, float indent,
        Stack<ListLevel> markers, PdfListItem item, ref float height, ref float Y)
    {
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult itemResult = null;

        float textWhiteSpace = list.TextIndent;
        // Places the item below the previous one. For example, a previous top Y of 100 and a
        // height of 14 give a posY of 114.
        float posY = height + Y;
        float posX = indent + X;
        float itemHeight = 0.0f;
        float actualMarkerHeight = 0.0f;
        SizeF itemSize = this.actual_bounds;
        string text = item.Text;
        string remainder = null;

        // Item-level styling overrides the inherited marker styling for the text only; markers
        // resolve their own styling through the Get* helpers.
        PdfBrush itemBrush = this.m_markerBrush;
        if (item.Brush != null)
        {
            itemBrush = item.Brush;
        }
        PdfPen itemPen = this.m_markerPen;
        if (item.Pen != null)
        {
            itemPen = item.Pen;
        }
        PdfFontBase itemFont = this.m_markerFont;
        if (item.Font != null)
        {
            itemFont = item.Font;
        }
        PdfStringFormat itemFormat = this.m_markerFormat;
        if (item.StringFormat != null)
        {
            itemFormat = item.StringFormat;
        }

        // With a page, layout stops with an exception when the remaining width cannot fit one
        // character of the item font.
        if ((this.actual_bounds.Width <= 0 || this.actual_bounds.Width < itemFont.Size) && m_page != null)
        {
            throw new Exception("");
        }

        // The remaining height shrinks by the previous item's height, which feeds the marker fit
        // test below.
        this.actual_bounds.Height -= height;

        PdfMarkerBase marker = null;
        if (list is PdfList)
        {
            marker = (list as PdfList).Marker;
        }
        else
        {
            marker = (list as PdfSortedList).Marker;
        }

        // When resuming after a page break, the leftover text and marker from the previous page
        // replace the item's full text.
        if (layoutState.PageBreak)
        {
            text = layoutState.ItemText;
            remainder = layoutState.MarkerText;
        }

        bool canDraw = true;

        // A custom-string marker that was cut off is laid out again from its remainder, and the
        // text is shifted past it.
        if (remainder != null && marker is PdfMarker
            && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = layouter.Layout(remainder, this.GetMarkerFont(marker, item),
                this.GetMarkerStringFormat(marker, item), this.actual_bounds);
            posX += markerResult.ActualSize.Width;
            layoutState.MarkerWidth = markerResult.ActualSize.Width;
            actualMarkerHeight = markerResult.ActualSize.Height;
            canDraw = true;
        }
        else
        {
            markerResult = this.CreateMarkerResult(index, list, markers, item);
            if (markerResult != null)
            {
                // Numbered items all use the shared column width, so texts align whatever each
                // number's own width.
                if (list is PdfSortedList)
                {
                    posX += m_markerMaxWidth;
                    layoutState.MarkerWidth = m_markerMaxWidth;
                }
                else
                {
                    posX += markerResult.ActualSize.Width;
                    layoutState.MarkerWidth = markerResult.ActualSize.Width;
                }

                actualMarkerHeight = markerResult.ActualSize.Height;
                if (m_page != null)
                {
                    // The marker fits only if its height is strictly less than the remaining
                    // height.
                    canDraw = actualMarkerHeight < this.actual_bounds.Height;
                }
                if (markerResult.Empty)
                {
                    canDraw = false;
                }
            }
            else
            {
                // A null result comes from image or template markers, whose Size
                // CreateUnorderedMarkerResult has set to a square of the font size.
                SizeF markerSize = (marker as PdfMarker).Size;
                posX += markerSize.Width;
                layoutState.MarkerWidth = markerSize.Width;
                actualMarkerHeight = markerSize.Height;
                if (m_page != null)
                {
                    canDraw = actualMarkerHeight < this.actual_bounds.Height;
                }
            }
        }

        // With no marker remainder, canDraw is forced back to true, so the fit tests above only
        // hold back an item that carries a marker remainder.
        if (remainder == null || remainder == string.Empty)
        {
            canDraw = true;
        }

        if (text != null && canDraw)
        {
            itemSize = this.actual_bounds;
            // The text width is the remaining width minus the marker width and the text indent,
            // where the item's indent replaces the list's when it is non-zero. For example, 400 -
            // 12 - 10 = 378.
            itemSize.Width -= layoutState.MarkerWidth;

            if (item.TextIndent != 0)
            {
                itemSize.Width -= item.TextIndent;
            }
            else
            {
                itemSize.Width -= textWhiteSpace;
            }

            if ((itemSize.Width <= 0 || itemSize.Width < itemFont.Size) && m_page != null)
            {
                throw new Exception("");
            }

            float textX = posX;
            // For right-to-left markers the text moves back over the marker column, and for right
            // or center alignment also back by the indent.
            if (marker.RightToLeft)
            {
                textX -= layoutState.MarkerWidth;
                if (itemFormat != null
                    && (itemFormat.Alignment == PdfTextAlignment.Right || itemFormat.Alignment == PdfTextAlignment.Center))
                {
                    textX -= indent;
                }
            }
            else if (item.TextIndent != 0)
            {
                textX += item.TextIndent;
            }
            else
            {
                textX += textWhiteSpace;
            }

            // Without a page, a copy of the format is made and forced to left alignment, so the
            // shared format object keeps its setting.
            if (m_page == null && itemFormat != null)
            {
                itemFormat = (PdfStringFormat)itemFormat.Clone();
                itemFormat.Alignment = PdfTextAlignment.Left;
            }

            itemResult = layouter.Layout(text, itemFont, itemFormat, itemSize);
            RectangleF textBounds = new RectangleF(textX, posY, itemSize.Width, itemSize.Height);
            m_graphics.DrawStringLayoutResult(itemResult, itemFont, itemPen, itemBrush, textBounds, itemFormat);
            Y = posY;
            itemHeight = itemResult.ActualSize.Height;
        }

        // The row height is the taller of the text and the marker.
        height = (itemHeight < actualMarkerHeight) ? actualMarkerHeight : itemHeight;

        // The item is complete only when neither text nor marker has leftover and the marker
        // fitted.
        if ((itemResult == null || ValueIsNullOrEmpty(itemResult.Remainder))
            && (markerResult == null || ValueIsNullOrEmpty(markerResult.Remainder))
            && canDraw)
        {
            layoutState.PageBreak = false;
        }
        else
        {
            // On a page break Y, height and m_bounds.Y are reset, so the next page starts at the
            // top of its bounds.
            Y = 0f;
            height = 0f;

            if (itemResult != null)
            {
                layoutState.ItemText = itemResult.Remainder;
                // If nothing of the text fitted, canDraw becomes false, so the marker is left for
                // the page where the text starts.
                if (itemResult.Remainder == item.Text)
                {
                    canDraw = false;
                }
            }
            else if (canDraw)
            {
                layoutState.ItemText = null;
            }
            else
            {
                layoutState.ItemText = item.Text;
            }

            if (markerResult != null)
            {
                layoutState.MarkerText = markerResult.Remainder;
            }
            else
            {
                layoutState.MarkerText = null;
            }

            layoutState.PageBreak = true;
            layoutState.Y = 0f;
            m_bounds.Y = 0f;
        }

        // layoutState.X becomes the right edge the marker is drawn against. Centered text with
        // posX 60, width 300 and text width 100 gives 60 + 150 - 50 = 160.
        if (itemResult != null)
        {
            layoutState.X = posX;

            if (itemFormat != null)
            {
                switch (itemFormat.Alignment)
                {
                    case PdfTextAlignment.Center:
                        layoutState.X = posX + itemSize.Width / 2f - itemResult.ActualSize.Width / 2f;
                        break;
                    case PdfTextAlignment.Right:
                        layoutState.X = posX + itemSize.Width - itemResult.ActualSize.Width;
                        break;
                }
            }

            if (marker.RightToLeft)
            {
                layoutState.X += itemResult.ActualSize.Width;

                if (item.TextIndent != 0)
                {
                    layoutState.X += item.TextIndent;
                }
                else
                {
                    layoutState.X += textWhiteSpace;
                }

                if (itemFormat != null
                    && (itemFormat.Alignment == PdfTextAlignment.Right || itemFormat.Alignment == PdfTextAlignment.Center))
                {
                    layoutState.X -= indent;
                }
            }
        }

        // A custom-string marker is drawn whenever a result exists, including its remainder on a
        // resumed item. The method then returns before the once-per-item check below.
        if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                this.DrawMarker(list, item, markerResult, posY, layoutState.X);
                layoutState.MarkerDrawn = true;
                layoutState.MarkerWidth = markerResult.ActualSize.Width;
            }
            return;
        }

        // Other markers are drawn once per item. MarkerDrawn stays true across a page break until
        // LayoutItems clears it after the item completes.
        if (canDraw && !layoutState.MarkerDrawn)
        {
            layoutState.MarkerDrawn = this.DrawMarker(list, item, markerResult, posY, layoutState.X);

            if (list is PdfSortedList)
            {
                layoutState.MarkerWidth = markerResult.ActualSize.Width;
            }
            else
            {
                layoutState.MarkerWidth = (marker as PdfMarker).Size.Width;
            }
        }
    }

    private static bool ValueIsNullOrEmpty(string strValue)
    {
        // Treats null and empty alike when deciding whether text or marker has leftover.
        return ((strValue == null) || (strValue == string.Empty));
    }

    private void OnEndItemLayout(PdfListItem item, PdfPageBase nextPage)
    {
        EndItemLayoutEventArgs in_args = new EndItemLayoutEventArgs(item, nextPage);
        // Item events are raised on the root list element even while items of a nested sublist are
        // laid out.
        this.CurrentList.OnEndItemLayout(in_args);
    }

    private void OnBeginItemLayout(PdfListItem item, PdfPageBase nextPage)
    {
        BeginItemLayoutEventArgs in_args = new BeginItemLayoutEventArgs(item, nextPage);
        this.CurrentList.OnBeginItemLayout(in_args);
    }

    private ListEndPageLayoutEventArgs OnEndPageLayout(RectangleF bounds, PdfPageBase nextPage, PdfListBase list)
    {
        ListEndPageLayoutEventArgs args = null;
        // No event without a page or without the raise flag; the null return then counts as not
        // cancelled.
        if (this.CurrentList.RaiseEndPageLayout && nextPage != null)
        {
            PdfLayoutResult result = new PdfLayoutResult(nextPage, bounds);
            args = new ListEndPageLayoutEventArgs(result, list);
            this.CurrentList.OnEndPageLayout(args);
        }
        return args;
    }

    private bool OnBeginPageLayout(RectangleF bounds, PdfPageBase nextPage, PdfListBase list)
    {
        ListBeginPageLayoutEventArgs args = null;
        // The handler can replace the bounds through args.Bounds. Clearing m_isFirstPageLayout
        // stops Layout from applying paginate bounds later.
        if (this.CurrentList.RaiseBeginPageLayout && nextPage != null)
        {
            args = new ListBeginPageLayoutEventArgs(bounds, nextPage, list);
            this.CurrentList.OnBeginPageLayout(args);
            bool state = args.Cancel;
            m_bounds = args.Bounds;
            m_isFirstPageLayout = false;
            return state;
        }
        return false;
    }

    /// <summary>
    /// Lays out the marker of the item.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="list">The list.</param>
    /// <param name="markerInfos">The marker infos.</param>
    /// <returns></returns>
    private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase list, Stack<ListLevel> markerInfos, PdfListItem item)
    {
        PdfStringLayoutResult result = null;
        // Lists that are not sorted lists are treated as bullet lists.
        if (!(list is PdfSortedList))
        {
            SizeF markerSize = SizeF.Empty;
            // The size filled in by the ref parameter is not used here; the marker's own Size
            // carries it to DrawItem.
            result = this.CreateUnorderedMarkerResult(list, item, ref markerSize);
        }
        else
        {
            result = this.CreateOrderedMarkerResult(list, item, index, markerInfos, false);
        }
        return result;
    }

    private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase list, PdfListItem item, ref SizeF markerSize)
    {
        PdfMarker marker = (list as PdfList).Marker;
        PdfStringLayoutResult result = null;
        PdfFontBase font = this.GetMarkerFont(marker, item);
        PdfStringFormat format = this.GetMarkerStringFormat(marker, item);
        PdfStringLayouter layouter = new PdfStringLayouter();

        switch (marker.Style)
        {
            // A custom-string marker is laid out as text within the remaining area.
            case PdfUnorderedMarkerStyle.CustomString:
                result = layouter.Layout(marker.Text, font, format, this.actual_bounds);
                break;
            case PdfUnorderedMarkerStyle.CustomImage:
                // Image and template markers return a null result and become a square as wide as
                // the font size.
                markerSize = new SizeF(font.Size, font.Size);
                marker.Size = markerSize;
                break;
            case PdfUnorderedMarkerStyle.CustomTemplate:
                markerSize = new SizeF(font.Size, font.Size);
                marker.Size = markerSize;
                break;
            default:
                // Built-in bullet styles are laid out as a ZapfDingbats glyph at the marker font's
                // size.
                PdfFont customFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                result = layouter.Layout(marker.GetMarkerText(), customFont, null, this.actual_bounds);
                marker.Size = result.ActualSize;
                if (marker.Pen != null)
                {
                    // The result grows by the pen width on each side, so a 10x10 glyph with a pen
                    // of width 1 measures 12x12. The marker's Size keeps the unpadded 10x10.
                    result.m_actualSize = new SizeF(result.ActualSize.Width + 2f * marker.Pen.Width,
                        result.ActualSize.Height + 2f * marker.Pen.Width);
                }
                break;
        }
        return result;
    }

    private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list, PdfListItem item, int index,
        Stack<ListLevel> markerInfos, bool measureOnly)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        // This sets the shared marker's index, so the generated string depends on the index passed
        // in.
        marker.CurrentIndex = index;
        string markerString = String.Empty;

        if (sortedList.Marker.Style != PdfNumberStyle.None)
        {
            // With no number style the own part stays empty, while parent prefixes can still be
            // added.
            markerString = sortedList.Marker.GenerateMarkerString() + sortedList.Marker.Suffix;
        }

        if (sortedList.MarkerHierarchy)
        {
            // The ToArray of a stack lists the top entry first, so the nearest parent is prefixed
            // first. An own string "3." with a parent string "2" and delimiter "." becomes "2.3.".
            ListLevel[] markerInfoArray = markerInfos.ToArray();
            for (int i = 0; i < markerInfoArray.Length; i++)
            {
                ListLevel infoMarker = markerInfoArray[i];
                sortedList = infoMarker.GetList() as PdfSortedList;

                // The chain stops at a parent that is not numbered or has no number style.
                if (sortedList == null || sortedList.Marker.Style == PdfNumberStyle.None)
                {
                    break;
                }

                marker = sortedList.Marker;
                markerString = infoMarker.GetString() + marker.Delimiter + markerString;
                // A parent that does not show its hierarchy contributes its own number but no
                // further ancestors.
                if (sortedList.MarkerHierarchy == false)
                {
                    break;
                }
            }
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        // Reset to the list's own marker, because the loop above reassigned both variables to
        // parent lists.
        sortedList = list as PdfSortedList;
        marker = sortedList.Marker;
        PdfFontBase font = this.GetMarkerFont(marker, item);
        PdfStringFormat format = this.GetMarkerStringFormat(marker, item);
        SizeF maxSize = new SizeF(this.actual_bounds.Width, this.actual_bounds.Height);

        // When drawing, the marker is fitted to the shared column width with the column alignment.
        // When measuring, it uses the full remaining area.
        if (!measureOnly)
        {
            maxSize.Width = m_markerMaxWidth;
            format = this.GetCurrentStringFormat(marker, format);
        }

        return layouter.Layout(markerString, font, format, maxSize);
    }

    private PdfStringFormat GetCurrentStringFormat(PdfOrderedMarker marker, PdfStringFormat format)
    {
        if (format != null)
        {
            // The format is cloned so the marker's or item's format object keeps its alignment.
            format = (PdfStringFormat)format.Clone();
        }
        else
        {
            format = new PdfStringFormat();
        }

        // Without an explicit marker format, numbers are right-aligned against the text, or
        // left-aligned for right-to-left.
        if (marker.StringFormat == null)
        {
            format.Alignment = PdfTextAlignment.Right;
            if (marker.RightToLeft)
            {
                format.Alignment = PdfTextAlignment.Left;
            }
        }

        // Without a page the alignment is forced to left, overriding the choice above.
        if (m_page == null)
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }

        return format;
    }

    /// <summary>
    /// Draws the marker.
    /// </summary>
    /// <param name="list">The list.</param>
    /// <param name="result">The result.</param>
    /// <param name="x">The x.</param>
    /// <param name="y">The y.</param>
    /// <returns></returns>
    private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult result, float y, float x)
    {
        // A marker shorter than the list font is moved down by half the difference. A 16-point
        // font with a 10-unit marker shifts y by 3.
        if (list.Font != null && result != null && list.Font.Size > result.m_actualSize.Height)
        {
            y += list.Font.Size / 2f - result.m_actualSize.Height / 2f;
            result.m_actualSize.Height += y;
        }

        // Always reports the marker as drawn.
        if (list is PdfSortedList)
        {
            this.DrawOrderedMarker(list, result, item, x, y);
        }
        else
        {
            this.DrawUnorderedMarker(list, result, item, x, y);
        }
        return true;
    }

    private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult result, PdfListItem item, float x, float y)
    {
        PdfList list2 = list as PdfList;
        PdfMarker marker = list2.Marker;
        PdfFontBase font = this.GetMarkerFont(marker, item);
        PdfPen pen = this.GetPen(marker, item);
        PdfBrush brush = this.GetBrush(marker, item);
        PdfStringFormat format = this.GetMarkerStringFormat(marker, item);
        if (result != null)
        {
            // The marker is placed to the left of x, ending where the text region starts.
            PointF location = new PointF(x - result.ActualSize.Width, y);
            marker.Size = result.ActualSize;
            if (marker.Style != PdfUnorderedMarkerStyle.CustomString)
            {
                // Built-in bullets draw themselves with a ZapfDingbats font at the marker's font
                // size.
                marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                marker.Draw(m_graphics, location, brush, pen);
                return null;
            }
            RectangleF bounds = new RectangleF(location, result.ActualSize);
            m_graphics.DrawStringLayoutResult(result, font, pen, brush, bounds, format);
        }
        else
        {
            // Image and template markers are drawn as a font-size square ending at x.
            marker.Size = new SizeF(font.Size, font.Size);
            PointF location = new PointF(x - font.Size, y);
            marker.Draw(m_graphics, location, brush, pen);
        }
        return null;
    }

    private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult result, PdfListItem item, float x, float y)
    {
        PdfSortedList list2 = list as PdfSortedList;
        PdfOrderedMarker marker = list2.Marker;
        PdfFontBase font = this.GetMarkerFont(marker, item);
        PdfStringFormat format = this.GetMarkerStringFormat(marker, item);
        PdfPen pen = this.GetPen(marker, item);
        PdfBrush brush = this.GetBrush(marker, item);
        // The marker box spans the shared column and ends at x. The result must not be null here.
        PointF location = new PointF(x - m_markerMaxWidth, y);
        RectangleF bounds = new RectangleF(location, result.ActualSize);
        bounds.Width = m_markerMaxWidth;
        format = this.GetCurrentStringFormat(marker, format);
        m_graphics.DrawStringLayoutResult(result, font, pen, brush, bounds, format);

        return result;
    }

    /// <summary>
    /// Gets the marker font.
    /// </summary>
    /// <param name="marker">The marker.</param>
    /// <param name="item">The item.</param>
    /// <returns></returns>
    private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
    {
        PdfFontBase font = null;
        // Resolution order is marker, then item, then the inherited font.
        if (marker.Font != null)
        {
            font = marker.Font;
        }
        else if (item.Font != null)
        {
            font = item.Font;
        }
        else
        {
            font = this.m_markerFont;
        }

        // The resolved font is stored on the marker, so later items of the same list find the
        // marker font already set and keep it over their own.
        marker.Font = font;
        return font;
    }

    /// <summary>
    /// Gets the marker string format.
    /// </summary>
    /// <param name="marker">The marker.</param>
    /// <param name="item">The item.</param>
    /// <returns></returns>
    private PdfStringFormat GetMarkerStringFormat(PdfMarkerBase marker, PdfListItem item)
    {
        PdfStringFormat format = null;
        // Resolution order is marker, then item, then the inherited format. Unlike the font,
        // nothing is written back to the marker.
        if (marker.StringFormat != null)
        {
            format = marker.StringFormat;
        }
        else if (item.StringFormat != null)
        {
            format = item.StringFormat;
        }
        else
        {
            format = this.m_markerFormat;
        }
        return format;
    }

    /// <summary>
    /// Gets the pen.
    /// </summary>
    /// <param name="marker">The marker.</param>
    /// <param name="item">The item.</param>
    /// <returns></returns>
    private PdfPen GetPen(PdfMarkerBase marker, PdfListItem item)
    {
        PdfPen pen = null;
        // Resolution order is marker, then item, then the inherited pen, which can still be null
        // when no level set one.
        if (marker.Pen != null)
        {
            pen = marker.Pen;
        }
        else if (item.Pen != null)
        {
            pen = item.Pen;
        }
        else
        {
            pen = this.m_markerPen;
        }
        return pen;
    }

    /// <summary>
    /// Gets the brush.
    /// </summary>
    /// <param name="marker">The marker.</param>
    /// <param name="item">The item.</param>
    /// <returns></returns>
    private PdfBrush GetBrush(PdfMarkerBase marker, PdfListItem item)
    {
        PdfBrush brush = null;
        // Resolution order is marker, then item, then the inherited brush, which Layout defaults
        // to black.
        if (marker.Brush != null)
        {
            brush = marker.Brush;
        }
        else if (item.Brush != null)
        {
            brush = item.Brush;
        }
        else
        {
            brush = this.m_markerBrush;
        }
        return brush;
    }
}
