/*
 * Lays out a list, including nested sublists, and draws it onto a canvas or across PDF pages,
 * marker first and then text for each item. Layout runs a page loop that calls LayoutList once per
 * page. LayoutList walks the items depth-first with an explicit stack instead of recursion: it
 * pushes a ListItemState when it enters a sublist and pops it to restore the indent, width, pen,
 * brush, font and format. LayoutItem measures and draws one item and records in ItemLayoutState
 * any text or marker text that did not fit, so the next page resumes it. Progress fields such as
 * m_currentList, m_currentListItemIndex, m_size and m_markerMaxWidth persist between passes, so
 * SetItemParams and PreLayoutSortedList must run before LayoutList.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Lists;

/// <summary>
/// Represents layouter for the lists. 
/// </summary>
internal partial class ListLayouter : LayoutBase
{
    /// <summary>
    /// Gets the list being laid out.
    /// </summary>
    public PdfListBase CurrentList
    {
        // The cast yields null when Element is not a PdfListBase, and Layout dereferences the
        // result without checking.
        get { return Element as PdfListBase; }
    }

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="ListLayouter"/> class.
    /// </summary>
    /// <param name="widget">The widget.</param>
    public ListLayouter(PdfListBase widget)
        : base(widget)
    {
        // Holds one entry per parent list, with the innermost parent on top. LayoutList pushes
        // when it descends into a sublist and pops when that sublist is exhausted, and Layout
        // clears the stack when it finishes.
        m_indentList = new Stack<ListItemState>();
        // LaunchBeginPage clears this once a begin-page handler has run. After that, Layout no
        // longer replaces the bounds with PaginateBounds.
        m_firstPageLayout = true;
    }
    #endregion

    #region Layouting
    /// <summary>
    /// Layouting method (common).
    /// </summary>
    /// <param name="g">Canvas.</param>
    /// <param name="x">x coordinate of the widget.</param>
    /// <param name="y">y coordinate of the widget.</param>
    public void DrawListAt(PdfCanvas g, float x, float y)
    {
        PointF location = new PointF(x, y);
        // An empty size tells Layout to take the size from the page client area when a page
        // exists.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        DrawList(g, bounds);
    }

    /// <summary>
    /// Layouting method (common).
    /// </summary>
    /// <param name="g">Canvas.</param>
    /// <param name="location">Location of the widget.</param>
    public void DrawListAtPoint(PdfCanvas g, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        DrawList(g, bounds);
    }
    /// <summary>
    /// Layouting method (common).
    /// </summary>
    /// <param name="g">Canvas.</param>
    /// <param name="bounds">Layout bounds.</param>
    public void DrawList(PdfCanvas g, RectangleF bounds)
    {
        if (g == null)
            throw new ArgumentNullException("g");

        // No page is supplied on this path, so Layout keeps drawing on this canvas; it replaces
        // m_canvas only when param.Page is non-null.
        m_canvas = g;
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        param.Format = new PdfTextLayout();
        // With OnePage, Layout's page loop exits after the first pass even if items remain.
        param.Format.Layout = PdfLayoutType.OnePage;
        PerformLayout(param);
    }

    /// <summary>
    /// Layouting method (common).
    /// </summary>
    /// <param name="param">Layout params.</param>
    /// <returns>Layout result.</returns>
    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        // Get the first page to draw into
        m_currentPage = param.Page;
        // m_currentBounds is changed per page (its size is recomputed and its Y is reset to 0 on
        // overflow), while param.Bounds keeps what the caller passed.
        m_currentBounds = param.Bounds;

        RectangleF currentBounds = param.Bounds;

        // Example: bounds at (50, 40) with an empty size and a 595x842 client area give width 545
        // and height 802, so the region ends at the client edge.
        if (currentBounds.Size == SizeF.Empty && m_currentPage != null)
        {
            //Get the clientsize of pdf page                        
            m_currentBounds.Size = m_currentPage.GetClientSize();
            m_currentBounds.Width -= m_currentBounds.X;
            m_currentBounds.Height -= m_currentBounds.Y;
        }

        if (m_currentPage != null)
            m_canvas = m_currentPage.Canvas;

        // The same state object carries over between pages. IsFull and the remaining texts tell
        // the next LayoutList call to resume a split item.
        ItemLayoutState state = new ItemLayoutState();
        state.IsFull = false;
        state.Y = m_currentBounds.Y;
        m_currentList = CurrentList;
        m_currentTextIndent = CurrentList.Indent;
        // The list's own pen, brush, font and format become the defaults. The two checks below
        // fill in black and the document default font when the list sets none.
        SetItemParams(CurrentList);

        if (CurrentList.Brush == null)
            m_brush = PdfBrushes.Black;

        if (CurrentList.Font == null)
            m_font = PdfNewDocument.DefaultFont;

        // For a sorted list, the widest top-level marker is measured up front so every marker
        // shares one column width.
        if (m_currentList is PdfSortedList)
            m_markerMaxWidth = PreLayoutSortedList(m_currentList as PdfSortedList, m_indentList);

        bool isOnePage = param.Format.Layout == PdfLayoutType.OnePage;

        // Only LayoutList sets m_finished, and only once every item, nested ones included, has
        // been consumed.
        while (!m_finished)
        {
            // A begin-page handler may cancel the pass or replace m_currentBounds, which is why Y
            // is re-read from the bounds right after.
            bool cancel = LaunchBeginPage(m_currentBounds, m_currentPage, m_currentList);
            state.Y = m_currentBounds.Y;
            ListEndPageLayoutEventArgs args = null;

            if (!cancel)
            {
                state = LayoutList(state);
                args = LaunchLayoutPage(m_currentBounds, m_currentPage, m_currentList);
                cancel = args != null && args.Cancel;
            }

            // Either event can stop layout. A one-page layout also stops here with items possibly
            // left over.
            if (isOnePage || cancel)
                break;

            // Without a page there is nothing to paginate, so the loop just re-tests m_finished.
            if (m_currentPage == null || m_finished)
                continue;

            // A page supplied by the end-page handler takes precedence over the one
            // CheckCreateNextPage returns.
            if (args != null && args.NextPage != null)
                m_currentPage = args.NextPage;
            else
                m_currentPage = CheckCreateNextPage(m_currentPage);

            m_canvas = m_currentPage.Canvas;

            // The size is recomputed only when the caller left it empty. LayoutItem has already
            // set m_currentBounds.Y to 0 on overflow, so the height becomes the full client
            // height.
            if (param.Bounds.Size == SizeF.Empty)
            {
                m_currentBounds.Size = m_currentPage.GetClientSize();
                m_currentBounds.Width -= m_currentBounds.X;
                m_currentBounds.Height -= m_currentBounds.Y;
            }

            // PaginateBounds applies only while no begin-page handler has run.
            if (param.Format != null && param.Format.UsePaginateBounds && m_firstPageLayout)
                m_currentBounds = param.Format.PaginateBounds;
        }

        // The stack is cleared so that a later layout starts without any parent states.
        m_indentList.Clear();
        // The height is m_resultHeight, which LayoutList sets to the sum of item heights from its
        // last, completing pass.
        RectangleF resultBounds = new RectangleF(m_currentBounds.X, state.Y, m_currentBounds.Width, m_resultHeight);
        return new PdfLayoutResult(m_currentPage, resultBounds);
    }


    /// <summary>
    /// Returns the widest marker among the list's items, used as the shared marker column width.
    /// Each item is measured in the full area (isSubList is true) with number i + StartNumber.
    /// Example: markers "9." (width 8) and "10." (width 12) give 12. An empty list returns -1.
    /// </summary>
    private float PreLayoutSortedList(PdfSortedList list, Stack<ListItemState> indents)
    {
        PdfStringLayoutResult prelayoutResult = null;

        //Measure the width for the first position of sublist
        float firstPosition = -1;

        for (int i = 0; i < list.Items.Count; i++)
        {
            prelayoutResult = this.TestLayoutSortedListRecursively(list, list.Items[i], i + list.Marker.StartNumber, indents, true);

            if (firstPosition < prelayoutResult.ActualSize.Width)
            {
                firstPosition = prelayoutResult.ActualSize.Width;
            }
        }

        return firstPosition;
    }

    /// <summary>
    /// Only non-null settings replace the current ones, so a list that sets nothing inherits from
    /// its parent.
    /// </summary>
    private void SetItemParams(PdfListBase list)
    {
        if (list.Pen != null)
        {
            m_pen = list.Pen;
        }

        if (list.Brush != null)
        {
            m_brush = list.Brush;
        }

        if (list.Font != null)
        {
            m_font = list.Font;
        }

        if (list.StringFormat != null)
        {
            m_stringFormat = list.StringFormat;
        }
    }

    /// <summary>
    /// Applies an item's overrides the same way. LayoutList calls this before the sublist overload,
    /// so settings on the sublist win over those on the item.
    /// </summary>
    private void SetItemParams(PdfListItem item)
    {
        if (item.Pen != null)
        {
            m_pen = item.Pen;
        }

        if (item.Brush != null)
        {
            m_brush = item.Brush;
        }

        if (item.Font != null)
        {
            m_font = item.Font;
        }

        if (item.StringFormat != null)
        {
            m_stringFormat = item.StringFormat;
        }
    }

    /// <summary>
    /// Resumes at m_currentListItemIndex in m_currentList and walks depth-first. It returns either
    /// when an item overflows the page (state.IsFull) or when every list and sublist is done.
    /// </summary>
    private ItemLayoutState LayoutList(ItemLayoutState state)
    {
        float itemHeight = 0;
        float totalHeight = 0;
        // LayoutItem advances y through its ref parameter, setting it to the top of the item it
        // just drew. Together with itemHeight, that places the next item below.
        float y = m_currentBounds.Y;
        float x = m_currentBounds.X;

        // The available width excludes the accumulated indent. LayoutItem then shrinks
        // m_size.Height by each drawn item's height.
        m_size = m_currentBounds.Size;
        m_size.Width -= m_currentTextIndent;

        while (true)
        {
            if (m_currentListItemIndex < m_currentList.Items.Count)
            {
                PdfListItem item = m_currentList.Items[m_currentListItemIndex];

                // The begin-item event is skipped when the item is being resumed from the previous
                // page.
                if (m_currentPage != null && !state.IsFull)
                    OnBeginItemLayout(item, m_currentPage);

                LayoutItem(ref state, x, m_currentList, m_currentListItemIndex, m_currentTextIndent, m_indentList, item, ref itemHeight, ref y);
                totalHeight += itemHeight;

                // Returns without advancing the index, so the same item is continued on the next
                // page from state.RemainingText.
                if (state.IsFull)
                    return state;

                if (m_currentPage != null)
                    OnEndItemLayout(item, m_currentPage);

                // Reset so the next item draws its own marker.
                state.MarkerWritten = false;

                if (item.SubList != null && item.SubList.Items.Count > 0)
                {
                    ListItemState parentState;

                    // A sorted parent records its current marker string and column width. Child
                    // markers can then be prefixed with it, and the width can be restored on
                    // return.
                    if (m_currentList is PdfSortedList)
                    {
                        PdfSortedList sortedList = m_currentList as PdfSortedList;
                        sortedList.Marker.CurrentIndex = m_currentListItemIndex;
                        parentState = new ListItemState(m_currentList, m_currentListItemIndex, sortedList.Marker.GetOrderedMarkerString());
                        parentState.SetBrush(m_brush);
                        parentState.SetFont(m_font);
                        parentState.SetStringFormat(m_stringFormat);
                        parentState.SetPen(m_pen);
                        parentState.MarkerWidth = m_markerMaxWidth;
                    }
                    else
                    {
                        parentState = new ListItemState(m_currentList, m_currentListItemIndex);
                        parentState.SetBrush(m_brush);
                        parentState.SetFont(m_font);
                        parentState.SetStringFormat(m_stringFormat);
                        parentState.SetPen(m_pen);
                    }

                    // The parent state is pushed before the list switches, so the pop below can
                    // restore the parent's list, index and drawing settings.
                    m_indentList.Push(parentState);

                    m_currentList = item.SubList;

                    if (m_currentList is PdfSortedList)
                        m_markerMaxWidth = PreLayoutSortedList(m_currentList as PdfSortedList, m_indentList);

                    // Set to -1 because the increment at the end of this branch brings it to 0,
                    // the sublist's first item.
                    m_currentListItemIndex = -1;
                    // Example: a parent indent of 10 plus a sublist indent of 15 puts the sublist
                    // text at 25 and shrinks the width by a further 15.
                    m_currentTextIndent += m_currentList.Indent;
                    m_size.Width -= m_currentList.Indent;
                    SetItemParams(item);
                    SetItemParams(m_currentList);
                }

                m_currentListItemIndex++;
            }
            else if (m_indentList.Count != 0)
            {
                // Once a sublist's last item is drawn, layout resumes at the parent item after the
                // one that owned the sublist.
                ListItemState parentState = m_indentList.Pop();
                m_currentListItemIndex = parentState.GetIndex() + 1;
                // The child's indent is removed before m_currentList switches back to the parent,
                // so exactly what was added on descent is undone.
                m_currentTextIndent -= m_currentList.Indent;
                m_size.Width += m_currentList.Indent;
                m_markerMaxWidth = parentState.MarkerWidth;
                m_brush = parentState.GetBrush();
                m_pen = parentState.GetPen();
                m_font = parentState.GetFont();
                m_stringFormat = parentState.GetStringFormat();
                m_currentList = parentState.GetList();
            }
            else
            {
                // totalHeight covers only the items drawn in this pass.
                m_resultHeight = totalHeight;
                m_finished = true;
                return state;
            }
        }
    }

    /// <summary>
    /// Draws one item's marker and text. The marker starts at posX = x + indent and the item at
    /// posY = y + the previous item's height. On return, height holds this item's height and y its
    /// top, and state records any overflow.
    /// </summary>
    private void LayoutItem(ref ItemLayoutState state, float x, PdfListBase list, int index, float indent, Stack<ListItemState> indents, PdfListItem item, ref float height, ref float y)
    {
        PdfStringLayouter layouter = new PdfStringLayouter();

        PdfStringLayoutResult markerResult = null;

        PdfStringLayoutResult textResult = null;

        float textIndent = list.TextIndent;

        float posY = height + y;

        float posX = indent + x;

        float textHeight = 0;

        float markerHeight = 0;

        SizeF textSize = m_size;

        string text = item.Text;

        string markerText = null;

        // Item-level overrides apply only to this item; the inherited fields are left untouched.
        PdfBrush tempBrush = m_brush;

        if (item.Brush != null)
        {
            tempBrush = item.Brush;
        }

        PdfPen tempPen = m_pen;

        if (item.Pen != null)
        {
            tempPen = item.Pen;
        }

        PdfFontBase tempFont = m_font;

        if (item.Font != null)
        {
            tempFont = item.Font;
        }

        PdfStringFormat tempStringFormat = m_stringFormat;

        if (item.StringFormat != null)
        {
            tempStringFormat = item.StringFormat;
        }

        // On a page, this throws when the available width is non-positive or narrower than the
        // font size. The check is skipped when drawing straight to a canvas.
        if ((m_size.Width <= 0 || m_size.Width < tempFont.Size) && m_currentPage != null)
        {
            throw new Exception(PdfKnownErrorStrings.ArgumentOutOfRangeException);
        }

        // The remaining height shrinks by the previous item's height, so it decreases cumulatively
        // down the page.
        m_size.Height -= height;

        PdfMarkerBase marker;

        // The marker is taken from the concrete list type.
        if (list is PdfList)
        {
            marker = (list as PdfList).Marker;
        }
        else
        {
            marker = (list as PdfSortedList).Marker;
        }

        // When resuming, only the leftover text and leftover marker text are laid out.
        if (state.IsFull)
        {
            text = state.RemainingText;
            markerText = state.RemainingMarkerText;
        }

        bool fits = true;

        // This branch runs only when resuming a custom-string marker that has leftover text. The
        // leftover is laid out directly and always counts as fitting.
        if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = layouter.Layout(markerText, getMarkerFont(marker, item), getMarkerStringFormat(marker, item), m_size);
            posX += markerResult.ActualSize.Width;
            state.MarkerWidth = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            fits = true;
        }
        else
        {
            // A null result means an image or template marker. Its size is then taken from
            // marker.Size.
            markerResult = TestLayoutList(index, list, indents, item);

            if (markerResult != null)
            {
                // Sorted lists use the shared column width so all text lines up. Example: "1." and
                // "10." both reserve the width of the wider, 12.
                if (list is PdfSortedList)
                {
                    posX += m_markerMaxWidth;
                    state.MarkerWidth = m_markerMaxWidth;
                }
                else
                {
                    posX += markerResult.ActualSize.Width;
                    state.MarkerWidth = markerResult.ActualSize.Width;
                }

                markerHeight = markerResult.ActualSize.Height;

                if (m_currentPage != null)
                {
                    // The marker must be strictly shorter than the remaining height to fit.
                    fits = markerHeight < m_size.Height;
                }

                if (markerResult.Empty)
                {
                    fits = false;
                }
            }
            else
            {
                PdfMarker unorderedMarker = marker as PdfMarker;
                posX += unorderedMarker.Size.Width;
                state.MarkerWidth = unorderedMarker.Size.Width;
                markerHeight = unorderedMarker.Size.Height;

                if (m_currentPage != null)
                {
                    fits = markerHeight < m_size.Height;
                }
            }
        }

        // markerText is null except when resuming, so for a fresh item fits is reset to true here.
        // The height checks above matter only for resumed markers with leftover text.
        if (StringIsNullOrEmptyCore(markerText))
        {
            fits = true;
        }

        if (text != null && fits)
        {
            textSize = m_size;
            // The text width excludes the marker and the text indent, and a non-zero item
            // TextIndent replaces the list's. Example: width 400, marker 12 and list TextIndent 5
            // leave 383.
            textSize.Width -= state.MarkerWidth;

            if (item.TextIndent != 0)
            {
                textSize.Width -= item.TextIndent;
            }
            else
            {
                textSize.Width -= textIndent;
            }

            if ((textSize.Width <= 0 || textSize.Width < tempFont.Size) && m_currentPage != null)
            {
                throw new Exception(PdfKnownErrorStrings.ArgumentOutOfRangeException);
            }

            float textX = posX;

            // For right-to-left lists, the text moves left by the marker width, and for right or
            // centre alignment also by the indent.
            if (marker.RightToLeft)
            {
                textX -= state.MarkerWidth;

                if (tempStringFormat != null && (tempStringFormat.Alignment == PdfTextAlignment.Right || tempStringFormat.Alignment == PdfTextAlignment.Center))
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
                textX += textIndent;
            }

            // Without a page, a left-aligned clone is used so the shared format object is not
            // changed.
            if (m_currentPage == null && tempStringFormat != null)
            {
                tempStringFormat = (PdfStringFormat)tempStringFormat.Clone();
                tempStringFormat.Alignment = PdfTextAlignment.Left;
            }

            textResult = layouter.Layout(text, tempFont, tempStringFormat, textSize);
            RectangleF textBounds = new RectangleF(textX, posY, textSize.Width, textSize.Height);
            m_canvas.DrawString(textResult, tempFont, tempPen, tempBrush, textBounds, tempStringFormat);
            // y becomes this item's top; the caller adds height to place the next item.
            y = posY;
            textHeight = textResult.ActualSize.Height;
        }

        height = textHeight < markerHeight ? markerHeight : textHeight;

        bool hasTextRemainder = textResult != null && !StringIsNullOrEmptyCore(textResult.Remainder);
        bool hasMarkerRemainder = markerResult != null && !StringIsNullOrEmptyCore(markerResult.Remainder);

        // The item is complete only when it fit and neither text nor marker text is left over.
        if (!hasTextRemainder && !hasMarkerRemainder && fits)
        {
            state.IsFull = false;
        }
        else
        {
            // Zeroing y and height makes the resumed item on the next page start at the top.
            y = 0;
            height = 0;

            if (textResult != null)
            {
                state.RemainingText = textResult.Remainder;

                // A remainder equal to the whole text means nothing was drawn. Clearing fits then
                // skips the marker, so it is drawn with the text on the next page.
                if (textResult.Remainder == item.Text)
                {
                    fits = false;
                }
            }
            else if (fits)
            {
                state.RemainingText = null;
            }
            else
            {
                state.RemainingText = item.Text;
            }

            state.RemainingMarkerText = markerResult != null ? markerResult.Remainder : null;
            state.IsFull = true;
            // Resetting m_currentBounds.Y makes the next page's bounds and LayoutList start at the
            // top.
            state.Y = 0;
            m_currentBounds.Y = 0;
        }

        if (textResult != null)
        {
            // TextX is where the marker is drawn. It moves with the alignment: centring with posX
            // 30, width 300 and text width 100 gives 130.
            state.TextX = posX;

            if (tempStringFormat != null)
            {
                switch (tempStringFormat.Alignment)
                {
                    case PdfTextAlignment.Center:
                        state.TextX = posX + textSize.Width / 2 - textResult.ActualSize.Width / 2;
                        break;
                    case PdfTextAlignment.Right:
                        state.TextX = posX + textSize.Width - textResult.ActualSize.Width;
                        break;
                }
            }

            // For right-to-left lists the marker goes past the end of the text plus the text
            // indent, less the indent for right or centre alignment.
            if (marker.RightToLeft)
            {
                state.TextX += textResult.ActualSize.Width;

                if (item.TextIndent != 0)
                {
                    state.TextX += item.TextIndent;
                }
                else
                {
                    state.TextX += textIndent;
                }

                if (tempStringFormat != null && (tempStringFormat.Alignment == PdfTextAlignment.Right || tempStringFormat.Alignment == PdfTextAlignment.Center))
                {
                    state.TextX -= indent;
                }
            }
        }

        // Custom-string markers are drawn whenever a layout result exists, regardless of fits or
        // MarkerWritten, and the method ends here.
        if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                DrawMarker(list, item, markerResult, posY, state.TextX);
                state.MarkerWritten = true;
                state.MarkerWidth = markerResult.ActualSize.Width;
            }
            return;
        }

        // MarkerWritten keeps a split item's marker from being drawn again on later pages;
        // LayoutList clears it after each completed item.
        if (fits && !state.MarkerWritten)
        {
            state.MarkerWritten = DrawMarker(list, item, markerResult, posY, state.TextX);

            if (list is PdfSortedList)
            {
                state.MarkerWidth = markerResult.ActualSize.Width;
            }
            else
            {
                // For unordered lists the width comes from marker.Size, which DoLayout has just
                // set.
                state.MarkerWidth = (marker as PdfMarker).Size.Width;
            }
        }
    }

    /// <summary>
    /// Vertically centres the marker on the list font when that font is taller than the marker.
    /// Example: font size 12 and marker height 8 shift y down by 2. The method always returns true.
    /// </summary>
    private bool DrawMarker(PdfListBase widget, PdfListItem item, PdfStringLayoutResult layoutResult, float y, float x)
    {
        if (widget.Font != null && layoutResult != null && widget.Font.Size > layoutResult.ActualSize.Height)
        {
            y += widget.Font.Size / 2 - layoutResult.ActualSize.Height / 2;
            layoutResult.m_actualSize.Height += y;
        }

        if (widget is PdfSortedList)
        {
            DoSortedListLayout(widget, layoutResult, item, x, y);
        }
        else
        {
            DoLayout(widget, layoutResult, item, x, y);
        }
        return true;
    }

    /// <summary>
    /// x is the marker's right edge: the marker is drawn at x minus its width so it ends where the
    /// text begins. Always returns null.
    /// </summary>
    private PdfStringLayoutResult DoLayout(PdfListBase widget, PdfStringLayoutResult layoutResult, PdfListItem item, float indent, float y)
    {
        PdfList pdfList = widget as PdfList;
        PdfMarker marker = pdfList.Marker;
        PdfFontBase markerFont = getMarkerFont(marker, item);
        PdfPen markerPen = getMarkerPen(marker, item);
        PdfBrush markerBrush = getMarkerBrush(marker, item);
        PdfStringFormat markerStringFormat = getMarkerStringFormat(marker, item);

        if (layoutResult != null)
        {
            PointF location = new PointF(indent - layoutResult.ActualSize.Width, y);
            // Records the measured size on the marker; LayoutItem reads it back as the marker
            // width.
            marker.Size = layoutResult.ActualSize;

            if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
            {
                RectangleF bounds = new RectangleF(location, layoutResult.ActualSize);
                m_canvas.DrawString(layoutResult, markerFont, markerPen, markerBrush, bounds, markerStringFormat);
            }
            else
            {
                // Symbol styles are drawn with ZapfDingbats at the marker font size, the same font
                // TestLayoutSortedList measured with.
                marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, markerFont.Size);
                marker.Draw(m_canvas, location, markerBrush, markerPen);
            }
        }
        else
        {
            // Without a layout result (image or template), the marker is a square the size of the
            // font.
            marker.Size = new SizeF(markerFont.Size, markerFont.Size);
            PointF location = new PointF(indent - markerFont.Size, y);
            marker.Draw(m_canvas, location, markerBrush, markerPen);
        }
        return null;
    }
    /// <summary>
    /// Draws the numbered marker in a column m_markerMaxWidth wide that ends at x. By default it is
    /// right-aligned, so numbers of different widths line up at their ends.
    /// </summary>
    private PdfStringLayoutResult DoSortedListLayout(PdfListBase widget, PdfStringLayoutResult layoutResult, PdfListItem item, float indent, float y)
    {
        PdfSortedList sortedlist = widget as PdfSortedList;
        PdfOrderedMarker pdfOrderdMarker = sortedlist.Marker;
        PdfFontBase markerFont = getMarkerFont(pdfOrderdMarker, item);
        PdfStringFormat markerStringFormat = getMarkerStringFormat(pdfOrderdMarker, item);
        PdfPen markerPen = getMarkerPen(pdfOrderdMarker, item);
        PdfBrush markerBrush = getMarkerBrush(pdfOrderdMarker, item);
        PointF location = new PointF(indent - m_markerMaxWidth, y);
        RectangleF bounds = new RectangleF(location, layoutResult.ActualSize);
        bounds.Width = m_markerMaxWidth;

        markerStringFormat = this.getMarkerStringFormat(pdfOrderdMarker, markerStringFormat);

        m_canvas.DrawString(layoutResult, markerFont, markerPen, markerBrush, bounds, markerStringFormat);
        return layoutResult;
    }

    /// <summary>
    /// Resolves the font with precedence marker, then item, then inherited. The choice is written
    /// back to marker.Font, so later calls find a non-null marker font and return it.
    /// </summary>
    private PdfFontBase getMarkerFont(PdfMarkerBase marker, PdfListItem item)
    {
        PdfFontBase font = null;
        if (marker.Font == null)
        {
            if (item.Font == null)
            {
                font = m_font;
            }
            else
            {
                font = item.Font;
            }
        }
        else
        {
            font = marker.Font;
        }
        marker.Font = font;
        return font;
    }

    /// <summary>
    /// Same precedence as the font lookup, but nothing is written back to the marker.
    /// </summary>
    private PdfStringFormat getMarkerStringFormat(PdfMarkerBase marker, PdfListItem item)
    {
        PdfStringFormat stringFormat;
        if (marker.StringFormat == null)
        {
            if (item.StringFormat == null)
            {
                stringFormat = m_stringFormat;
            }
            else
            {
                stringFormat = item.StringFormat;
            }
        }
        else
        {
            stringFormat = marker.StringFormat;
        }
        return stringFormat;
    }

    /// <summary>
    /// Marker pen, else item pen, else the inherited pen.
    /// </summary>
    private PdfPen getMarkerPen(PdfMarkerBase marker, PdfListItem item)
    {
        PdfPen pen;
        if (marker.Pen == null)
        {
            if (item.Pen == null)
            {
                pen = m_pen;
            }
            else
            {
                pen = item.Pen;
            }
        }
        else
        {
            pen = marker.Pen;
        }
        return pen;
    }

    /// <summary>
    /// Marker brush, else item brush, else the inherited brush.
    /// </summary>
    private PdfBrush getMarkerBrush(PdfMarkerBase marker, PdfListItem item)
    {
        PdfBrush brush;
        if (marker.Brush == null)
        {
            if (item.Brush == null)
            {
                brush = m_brush;
            }
            else
            {
                brush = item.Brush;
            }
        }
        else
        {
            brush = marker.Brush;
        }
        return brush;
    }

    private static bool StringIsNullOrEmptyCore(string s)
    {
        return s == null || s == string.Empty;
    }

    /// <summary>
    /// Raised on the top-level list, even for items of nested sublists.
    /// </summary>
    private void OnEndItemLayout(PdfListItem item, PdfPageBase page)
    {
        EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
        CurrentList.OnEndItemLayout(args);
    }

    /// <summary>
    /// Also raised on the top-level list for items at any depth.
    /// </summary>
    private void OnBeginItemLayout(PdfListItem item, PdfPageBase page)
    {
        BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
        CurrentList.OnBeginItemLayout(args);
    }

    /// <summary>
    /// Returns null when the event is disabled or there is no page, and Layout treats null as not
    /// cancelled.
    /// </summary>
    private ListEndPageLayoutEventArgs LaunchLayoutPage(RectangleF rect, PdfPageBase page, PdfListBase widget)
    {
        ListEndPageLayoutEventArgs args = null;
        if ((this.CurrentList.RaiseEndPageLayout) && (page != null))
        {
            PdfLayoutResult result = new PdfLayoutResult(page, rect);
            args = new ListEndPageLayoutEventArgs(result, widget);
            this.CurrentList.OnEndPageLayout(args);
        }
        return args;
    }

    /// <summary>
    /// A handler can cancel the pass and replace m_currentBounds. Running one also clears
    /// m_firstPageLayout.
    /// </summary>
    private bool LaunchBeginPage(RectangleF rect, PdfPageBase page, PdfListBase widget)
    {
        bool flag = false;
        if ((this.CurrentList.RaiseBeginPageLayout) && (page != null))
        {
            ListBeginPageLayoutEventArgs e = new ListBeginPageLayoutEventArgs(rect, page, widget);
            this.CurrentList.OnBeginPageLayout(e);
            flag = e.Cancel;
            this.m_currentBounds = e.Bounds;
            m_firstPageLayout = false;
        }
        return flag;
    }

    #region List pre-layout

    /// <summary>
    /// Sorted lists get their numbered marker text. Unordered lists go through
    /// TestLayoutSortedList, which works on PdfList markers.
    /// </summary>
    private PdfStringLayoutResult TestLayoutList(int index, PdfListBase widget, Stack<ListItemState> indents, PdfListItem item)
    {
        if (widget is PdfSortedList)
        {
            return TestLayoutSortedListRecursively(widget, item, index, indents, false);
        }

        SizeF markerSize = SizeF.Empty;
        return TestLayoutSortedList(widget, item, ref markerSize);
    }

    /// <summary>
    /// Measures an unordered marker. It returns null for image and template styles after setting
    /// their size to a font-sized square.
    /// </summary>
    private PdfStringLayoutResult TestLayoutSortedList(PdfListBase widget, PdfListItem item, ref SizeF markerLayoutSize)
    {
        PdfMarker marker;
        PdfStringLayoutResult layoutResult;
        PdfFontBase markerFont;
        PdfStringFormat markerStringFormat;
        PdfStringLayouter layouter;
        PdfFont symbolFont;

        marker = (widget as PdfList).Marker;
        layoutResult = null;
        markerFont = getMarkerFont(marker, item);
        markerStringFormat = getMarkerStringFormat(marker, item);
        layouter = new PdfStringLayouter();

        switch (marker.Style)
        {
            case PdfUnorderedMarkerStyle.CustomString:
                // A custom string is measured within the remaining item area.
                layoutResult = layouter.Layout(marker.Text, markerFont, markerStringFormat, m_size);
                break;
            case PdfUnorderedMarkerStyle.CustomImage:
                markerLayoutSize = new SizeF(markerFont.Size, markerFont.Size);
                marker.Size = markerLayoutSize;
                break;
            case PdfUnorderedMarkerStyle.CustomTemplate:
                markerLayoutSize = new SizeF(markerFont.Size, markerFont.Size);
                marker.Size = markerLayoutSize;
                break;
            default:
                symbolFont = new PdfFont(PdfFontFamily.ZapfDingbats, markerFont.Size);

                layoutResult = layouter.Layout(marker.GetUnicodeChar(), symbolFont, null, m_size);
                marker.Size = layoutResult.ActualSize;

                // A pen outline adds its width on each side, so 10x10 with a 1-point pen becomes
                // 12x12. marker.Size keeps the unpadded size.
                if (marker.Pen != null)
                {
                    layoutResult.m_actualSize = new SizeF(layoutResult.ActualSize.Width + 2 * marker.Pen.Width, layoutResult.ActualSize.Height + 2 * marker.Pen.Width);
                }
                break;
        }
        return layoutResult;
    }

    /// <summary>
    /// Builds a marker string from the number plus its suffix, e.g. "1.". With MarkerHierarchy,
    /// parents' markers are prefixed: parent "2" with delimiter "." gives "2.1.".
    /// </summary>
    private PdfStringLayoutResult TestLayoutSortedListRecursively(PdfListBase widget, PdfListItem item, int index, Stack<ListItemState> indents, bool isSubList)
    {
        PdfSortedList list;
        PdfOrderedMarker pdfOrderedMarker;
        ListItemState[] listIndents;
        string marker;
        PdfStringLayouter layouter;
        PdfStringLayoutResult layoutResult;

        PdfFontBase markerFont;
        PdfStringFormat markerStringFormat;
        SizeF layoutRegion;

        int i;

        list = widget as PdfSortedList;
        pdfOrderedMarker = list.Marker;
        // CurrentIndex is set on the shared marker before it is formatted, so the string reflects
        // this item's number.
        pdfOrderedMarker.CurrentIndex = index;
        marker = String.Empty;

        if (list.Marker.Style != PdfNumberStyle.None)
        {
            marker = list.Marker.GetOrderedMarkerString() + list.Marker.Suffix;
        }

        if (list.MarkerHierarchy)
        {
            // The array lists the innermost parent first. Prepending each entry in turn leaves the
            // outermost number leftmost.
            listIndents = indents.ToArray();
            for (i = 0; i < listIndents.Length; i++)
            {
                ListItemState orderedListIndentState = listIndents[i];

                PdfSortedList sortedList = orderedListIndentState.GetList() as PdfSortedList;

                // The chain stops at the first ancestor that is unordered or unnumbered.
                if (sortedList == null || sortedList.Marker.Style == PdfNumberStyle.None)
                    break;

                marker = orderedListIndentState.GetMarkerText() + sortedList.Marker.Delimiter + marker;

                // An ancestor without MarkerHierarchy still adds its own marker but ends the
                // chain.
                if (!sortedList.MarkerHierarchy)
                    break;
            }
        }

        layouter = new PdfStringLayouter();

        PdfSortedList sortedList1 = widget as PdfSortedList;

        pdfOrderedMarker = sortedList1.Marker;

        markerFont = this.getMarkerFont(pdfOrderedMarker, item);
        markerStringFormat = this.getMarkerStringFormat(pdfOrderedMarker, item);

        layoutRegion = new SizeF(m_size.Width, m_size.Height);

        // When drawing, the region is the shared column width with a right-aligned format.
        // Pre-layout passes true to measure natural widths in the full area.
        if (!isSubList)
        {
            layoutRegion.Width = m_markerMaxWidth;
            markerStringFormat = this.getMarkerStringFormat(pdfOrderedMarker, markerStringFormat);
        }

        layoutResult = layouter.Layout(marker, markerFont, markerStringFormat, layoutRegion);

        return layoutResult;
    }

    /// <summary>
    /// Works on a clone so the caller's format is not modified. It defaults to right alignment
    /// (left for right-to-left) unless the marker has its own format, and forces left alignment
    /// when there is no page.
    /// </summary>
    private PdfStringFormat getMarkerStringFormat(PdfOrderedMarker marker, PdfStringFormat format)
    {
        if (format != null)
            format = (PdfStringFormat)format.Clone();
        else
            format = new PdfStringFormat();

        if (marker.StringFormat == null)
        {
            format.Alignment = PdfTextAlignment.Right;

            if (marker.RightToLeft)
                format.Alignment = PdfTextAlignment.Left;
        }

        if (m_currentPage == null)
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }
        return format;
    }

    #endregion
    #endregion
}
