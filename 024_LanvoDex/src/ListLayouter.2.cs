/*
 * Lays out a list's items and their markers on one or more PDF pages, or on a bare canvas. The
 * three public entry points wrap a canvas and a rectangle into one-page layout params and pass
 * them to the base DoLayout. LayoutPaginated, which overrides the base's paginated layout step,
 * runs one pass per page: it raises page events, calls LayoutOnPage and picks the next page.
 * LayoutOnPage walks the items depth-first, using a stack to enter and leave sub-lists. The fields
 * m_index, m_indent, m_curList and the current brush, pen, font and format carry the position and
 * the inherited styling from one page to the next. DrawItem draws one item and stores in the state
 * object any text that did not fit, so the next page can resume it.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Lists;
using System;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// List layouter.
/// </summary>
internal class ListLayouter : LayoutProcessor
{
    /// <summary>
    /// Canvas being drawn on; when a page exists it is replaced by that page's canvas on every page
    /// change.
    /// </summary>
    private PdfCanvas m_graphics;
    /// <summary>
    /// Set only when LayoutOnPage has used up every item and every nesting level; it ends the page
    /// loop.
    /// </summary>
    private bool m_finish;
    /// <summary>
    /// List currently being walked; it switches to a sub-list and back as nesting is entered and
    /// left.
    /// </summary>
    private PdfListBase m_curList;
    /// <summary>
    /// One entry per open parent list, holding that list, the owning item's index and the styling
    /// to restore.
    /// </summary>
    private Stack<ListNestingState> m_nestingStack;
    /// <summary>
    /// Index of the next item in m_curList; it is set to -1 before entering a sub-list so the
    /// following increment lands on 0.
    /// </summary>
    private int m_index;
    /// <summary>
    /// Accumulated horizontal offset: the host list's Indent plus the Indent of each open sub-list.
    /// </summary>
    private float m_indent;
    /// <summary>
    /// Summed item heights of the last page pass, reported as the height of the result.
    /// </summary>
    private float m_resultHeight;
    /// <summary>
    /// Working layout rectangle; DrawItem sets its Y to 0 after an overflow so that continuation
    /// pages start at the top.
    /// </summary>
    private RectangleF m_bounds;
    private PdfPageBase m_currentPage;
    /// <summary>
    /// Space left on the current page: width minus the indent, and height reduced by each item
    /// already drawn.
    /// </summary>
    private SizeF m_size;
    /// <summary>
    /// Cleared once a begin-page handler has run, so the bounds it supplied are not replaced by
    /// PaginateBounds.
    /// </summary>
    private bool m_usePaginateBounds;
    /// <summary>
    /// Inherited styling, taken first from the host list, then overridden by items and sub-lists,
    /// and restored when a nesting level is popped.
    /// </summary>
    private PdfBrush m_currentBrush;
    private PdfPen m_currentPen;
    private PdfFontBase m_currentFont;
    private PdfStringFormat m_currentFormat;
    /// <summary>
    /// Widest ordered marker of the current sorted list; every number is drawn in a column of this
    /// width so the numbers line up.
    /// </summary>
    private float m_markerMaxWidth;

    /// <summary>
    /// Gets the list that is laid out.
    /// </summary>
    public PdfListBase HostList
    {
        get
        {
            // The cast yields null if the widget is not a PdfListBase, but the constructor only
            // accepts a PdfListBase.
            return GetLayoutWidget() as PdfListBase;
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ListLayouter"/> class.
    /// </summary>
    /// <param name="element">Element to layout.</param>
    public ListLayouter(PdfListBase element) : base(element)
    {
        m_nestingStack = new Stack<ListNestingState>();
        m_usePaginateBounds = true;
    }

    #region Public & Internals

    /// <summary>
    /// Internal. Layouts the element on the specified page.
    /// </summary>
    /// <param name="graphics">The Pdf graphics context.</param>
    /// <param name="x">The X co-ordinate of the layout point.</param>
    /// <param name="y">The Y co-ordinate of the layout point.</param>
    public void LayoutAtCoordinates(PdfCanvas graphics, float x, float y)
    {
        // An empty size tells LayoutPaginated to take the size from the page's client area when a
        // page is present.
        PointF location = new PointF(x, y);
        RectangleF layoutRectangle = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(graphics, layoutRectangle);
    }

    /// <summary>
    ///  Internal. Layouts the element on the specified page.
    /// </summary>
    /// <param name="graphics">The Pdf graphics context.</param>
    /// <param name="location">Location.</param>
    public void LayoutAtPoint(PdfCanvas graphics, PointF location)
    {
        RectangleF layoutRectangle = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(graphics, layoutRectangle);
    }

    /// <summary>
    /// Internal. Layouts the element on the specified page.
    /// </summary>
    /// <param name="graphics">The Pdf graphics context.</param>
    /// <param name="layoutRectangle">Layout rectangle.</param>
    public void LayoutInBounds(PdfCanvas graphics, RectangleF layoutRectangle)
    {
        // Rejects a missing canvas before any layout state is touched.
        if (graphics == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        m_graphics = graphics;

        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = layoutRectangle;
        param.Format = new PdfTextLayout();
        // OnePage makes the page loop stop after its first pass, so items that do not fit are not
        // carried to another page.
        param.Format.Layout = PdfLayoutType.OnePage;

        DoLayout(param);
    }

    /// <summary>
    ///  Internal. Layouts the element on the specified page.
    /// </summary>
    /// <param name="param">The param.</param>
    protected override PdfLayoutResult LayoutPaginated(PdfLayoutParams param)
    {
        m_currentPage = param.Page;
        m_bounds = param.Bounds;
        RectangleF bounds = param.Bounds;
        // Example: a client size of 500x700 with bounds at X=50, Y=100 gives a usable area of
        // 450x600.
        if (bounds.Size == SizeF.Empty && m_currentPage != null)
        {
            m_bounds.Size = m_currentPage.GetClientSize();
            m_bounds.Width -= m_bounds.X;
            m_bounds.Height -= m_bounds.Y;
        }
        if (m_currentPage != null)
            m_graphics = m_currentPage.Canvas;

        // xlc tracks the top Y of the content, and xlb marks an item that overflowed the page.
        ListLayoutState state = new ListLayoutState();
        state.xlb = false;
        state.xlc = m_bounds.Y;
        m_curList = HostList;
        m_indent = HostList.Indent;
        SetCurrentParameters(HostList);
        // Defaults are applied after SetCurrentParameters, so any brush or font set on the list
        // takes precedence.
        if (HostList.Brush == null)
            m_currentBrush = PdfBrushes.Black;
        if (HostList.Font == null)
            m_currentFont = PdfNewDocument.DefaultFont;
        // The marker column width is measured before drawing, so even the first number is aligned
        // to the widest one.
        if (m_curList is PdfSortedList)
            m_markerMaxWidth = GetMarkerMaxWidth(m_curList as PdfSortedList, m_nestingStack);

        bool isOnePage = param.Format.Layout == PdfLayoutType.OnePage;

        // Each iteration lays out one page.
        while (!m_finish)
        {
            bool cancel = RaiseBeginPageLayout(m_bounds, m_currentPage, m_curList);
            // Reread because a begin-page handler may have replaced m_bounds, or DrawItem may have
            // reset its Y to 0.
            state.xlc = m_bounds.Y;
            ListEndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = LayoutOnPage(state);
                endArgs = RaiseEndPageLayout(m_bounds, m_currentPage, m_curList);
                cancel = endArgs != null && endArgs.Cancel;
            }

            // Cancelling from either page event ends the layout, even if items remain undrawn.
            if (isOnePage || cancel)
                break;

            if (m_currentPage != null && !m_finish)
            {
                // A NextPage supplied by the end-page handler takes precedence over the page
                // obtained from LayoutPages.
                if (endArgs == null || endArgs.NextPage == null)
                    m_currentPage = LayoutPages(m_currentPage);
                else
                    m_currentPage = endArgs.NextPage;

                m_graphics = m_currentPage.Canvas;
                RectangleF pageBounds = param.Bounds;
                // Tests the caller's original bounds; the new size uses the working X and Y, so
                // after an overflow (Y=0) the full client height is available.
                if (pageBounds.Size == SizeF.Empty)
                {
                    m_bounds.Size = m_currentPage.GetClientSize();
                    m_bounds.Width -= m_bounds.X;
                    m_bounds.Height -= m_bounds.Y;
                }

                // PaginateBounds replace the bounds on continuation pages unless a begin-page
                // handler has supplied its own.
                if (param.Format != null && param.Format.UsePaginateBounds && m_usePaginateBounds)
                    m_bounds = param.Format.PaginateBounds;
            }
        }

        // Cleared so that a later layout with this instance does not start with stale nesting
        // levels.
        m_nestingStack.Clear();

        // The result starts at the top of the final page's content and is as tall as the items
        // placed on that page.
        RectangleF resultBounds = new RectangleF(m_bounds.X, state.xlc, m_bounds.Width, m_resultHeight);
        return new PdfLayoutResult(m_currentPage, resultBounds);
    }

    #endregion

    #region Implementation

    /// <summary>
    /// Lays out each item's marker text at the full available size and keeps the widest; an empty
    /// list returns -1. With StartNumber 1 and 12 items, the numbers 1 through 12 are measured. The
    /// nesting stack is passed so that hierarchical prefixes count toward the width.
    /// </summary>
    private float GetMarkerMaxWidth(PdfSortedList list, Stack<ListNestingState> stack)
    {
        float width = -1f;
        for (int i = 0; i < list.Items.Count; i++)
        {
            PdfStringLayoutResult result = CreateOrderedMarkerResult(list, list.Items[i], i + list.Marker.StartNumber, stack, true);
            if (width < result.ActualSize.Width)
                width = result.ActualSize.Width;
        }
        return width;
    }

    /// <summary>
    /// Only non-null values override; a null keeps the value inherited from the parent level.
    /// </summary>
    private void SetCurrentParameters(PdfListBase list)
    {
        if (list.Brush != null)
            m_currentBrush = list.Brush;
        if (list.Pen != null)
            m_currentPen = list.Pen;
        if (list.Font != null)
            m_currentFont = list.Font;
        if (list.StringFormat != null)
            m_currentFormat = list.StringFormat;
    }

    private void SetCurrentParameters(PdfListItem item)
    {
        if (item.Brush != null)
            m_currentBrush = item.Brush;
        if (item.Pen != null)
            m_currentPen = item.Pen;
        if (item.Font != null)
            m_currentFont = item.Font;
        if (item.StringFormat != null)
            m_currentFormat = item.StringFormat;
    }

    /// <summary>
    /// Continues from m_index until an item overflows the page (returning with xlb set) or all
    /// items and levels are finished.
    /// </summary>
    private ListLayoutState LayoutOnPage(ListLayoutState state)
    {
        // Holds the previous item's height; DrawItem places the next item at y plus this value.
        float height = 0f;
        float resultHeight = 0f;
        float y = m_bounds.Y;
        float x = m_bounds.X;
        m_size = m_bounds.Size;
        m_size.Width -= m_indent;

        while (true)
        {
            if (m_index < m_curList.Items.Count)
            {
                PdfListItem item = m_curList.Items[m_index];

                // When an overflowed item is being resumed, xlb is still set, so the begin-item
                // event is not raised a second time for it.
                if (m_currentPage != null && !state.xlb)
                    RaiseBeginItemLayout(item, m_currentPage);

                DrawItem(ref state, x, m_curList, m_index, m_indent, m_nestingStack, item, ref height, ref y);
                resultHeight += height;

                // The item did not fit; m_index is left unchanged so the same item resumes on the
                // next page.
                if (state.xlb)
                    return state;

                if (m_currentPage != null)
                    RaiseEndItemLayout(item, m_currentPage);

                // Clearing xlf lets the next item draw its marker; it stays set while an item's
                // remainder is being continued.
                state.xlf = false;

                // Descends into the sub-list after its parent item is drawn, first saving the
                // parent list, the index and the current styling.
                if (item.SubList != null && item.SubList.Items.Count > 0)
                {
                    if (m_curList is PdfSortedList)
                    {
                        PdfSortedList sortedList = m_curList as PdfSortedList;
                        // CurrentIndex is set to this item before axhr() is read, so the value
                        // stored in the nesting state belongs to this item.
                        sortedList.Marker.CurrentIndex = m_index;
                        ListNestingState nesting = new ListNestingState(m_curList, m_index, sortedList.Marker.axhr());
                        nesting.xku(m_currentBrush);
                        nesting.xku(m_currentFont);
                        nesting.xku(m_currentFormat);
                        nesting.xku(m_currentPen);
                        // The parent's marker column width is saved so it can be restored when the
                        // sub-list ends.
                        nesting.xkt = m_markerMaxWidth;
                        m_nestingStack.Push(nesting);
                    }
                    else
                    {
                        ListNestingState nesting = new ListNestingState(m_curList, m_index);
                        nesting.xku(m_currentBrush);
                        nesting.xku(m_currentFont);
                        nesting.xku(m_currentFormat);
                        nesting.xku(m_currentPen);
                        m_nestingStack.Push(nesting);
                    }

                    m_curList = item.SubList;
                    if (m_curList is PdfSortedList)
                        m_markerMaxWidth = GetMarkerMaxWidth(m_curList as PdfSortedList, m_nestingStack);

                    m_index = -1;
                    // Example: a host indent of 10 and a sub-list indent of 15 place the sub-items
                    // at 25, with the width narrowed by the same 15.
                    m_indent += m_curList.Indent;
                    m_size.Width -= m_curList.Indent;
                    // Item styling is applied first and the sub-list's own second, so the
                    // sub-list's values win.
                    SetCurrentParameters(item);
                    SetCurrentParameters(m_curList);
                }

                m_index++;
            }
            else if (m_nestingStack.Count != 0)
            {
                // The sub-list is finished: resume the parent at the item after its owner. The
                // child's Indent is removed before m_curList switches back to the parent.
                ListNestingState nesting = m_nestingStack.Pop();
                m_index = nesting.xku() + 1;
                m_indent -= m_curList.Indent;
                m_size.Width += m_curList.Indent;
                m_markerMaxWidth = nesting.xkt;
                m_currentBrush = nesting.xkx();
                m_currentPen = nesting.xky();
                m_currentFont = nesting.xkz();
                m_currentFormat = nesting.xla();
                m_curList = nesting.xkv();
            }
            else
            {
                // Every item and level is done; record this page's item height and end the page
                // loop.
                m_resultHeight = resultHeight;
                m_finish = true;
                return state;
            }
        }
    }

    /// <summary>
    /// Draws one item's text and marker at y plus the previous item's height (y=100 and height=14
    /// gives 114), then returns this item's height through height.
    /// </summary>
    private void DrawItem(ref ListLayoutState state, float x, PdfListBase list, int index, float indent, Stack<ListNestingState> stack, PdfListItem item, ref float height, ref float y)
    {
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult result = null;
        float textIndent = list.TextIndent;
        float posY = height + y;
        float posX = indent + x;
        float textHeight = 0f;
        float markerHeight = 0f;
        SizeF size = m_size;
        string text = item.Text;
        string markerText = null;

        PdfBrush brush = m_currentBrush;
        if (item.Brush != null)
            brush = item.Brush;

        PdfPen pen = m_currentPen;
        if (item.Pen != null)
            pen = item.Pen;

        PdfFontBase font = m_currentFont;
        if (item.Font != null)
            font = item.Font;

        PdfStringFormat format = m_currentFormat;
        if (item.StringFormat != null)
            format = item.StringFormat;

        // Without usable width no text can be placed; this check applies only when drawing to a
        // page.
        if ((m_size.Width <= 0f || m_size.Width < font.Size) && m_currentPage != null)
            throw new Exception(PdfNamedAction.b("", 12));

        // Removes the previous item's height, so the fit checks compare against the space that is
        // actually left.
        m_size.Height -= height;

        PdfMarkerBase marker;
        if (list is PdfList)
            marker = (list as PdfList).Marker;
        else
            marker = (list as PdfSortedList).Marker;

        // Resuming an overflowed item: use the text and marker remainders stored on the previous
        // page.
        if (state.xlb)
        {
            text = state.xld;
            markerText = state.xle;
        }

        bool canDraw = true;

        // For a custom string marker with a remainder, only the remaining marker text is laid out
        // again.
        if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), m_size);
            posX += markerResult.ActualSize.Width;
            state.xlg = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            canDraw = true;
        }
        else
        {
            // Returns null for image and template markers; their size then comes from marker.Size,
            // which CreateUnorderedMarkerResult sets to a font-size square.
            markerResult = CreateMarkerResult(index, list, stack, item);
            if (markerResult == null)
            {
                posX += (marker as PdfMarker).Size.Width;
                state.xlg = (marker as PdfMarker).Size.Width;
                markerHeight = (marker as PdfMarker).Size.Height;
                // On a page, the marker must fit in the remaining height.
                if (m_currentPage != null)
                    canDraw = markerHeight < m_size.Height;
            }
            else
            {
                // Sorted lists reserve the shared column width, so every item's text starts at the
                // same X.
                if (list is PdfSortedList)
                {
                    posX += m_markerMaxWidth;
                    state.xlg = m_markerMaxWidth;
                }
                else
                {
                    posX += markerResult.ActualSize.Width;
                    state.xlg = markerResult.ActualSize.Width;
                }

                markerHeight = markerResult.ActualSize.Height;
                if (m_currentPage != null)
                    canDraw = markerHeight < m_size.Height;
                // An Empty layout result means no part of the marker fit.
                if (markerResult.Empty)
                    canDraw = false;
            }
        }

        // Without a marker remainder, drawing is always allowed, so the height checks above matter
        // only when a marker remainder is being resumed.
        if (markerText == null || markerText == string.Empty)
            canDraw = true;

        if (text != null && canDraw)
        {
            // Text width is the remaining width minus the marker width minus the text indent; a
            // non-zero item TextIndent replaces the list's. Example: 400 - 20 - 5 = 375.
            size = m_size;
            size.Width -= state.xlg;
            if (item.TextIndent != 0f)
                size.Width -= item.TextIndent;
            else
                size.Width -= textIndent;

            if ((size.Width <= 0f || size.Width < font.Size) && m_currentPage != null)
                throw new Exception(PdfNamedAction.b("", 12));

            float textX = posX;
            // In right-to-left mode the text moves back over the marker space, and right- or
            // center-aligned text is also shifted left by the indent.
            if (marker.RightToLeft)
            {
                textX -= state.xlg;
                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                    textX -= indent;
            }
            else if (item.TextIndent != 0f)
            {
                textX += item.TextIndent;
            }
            else
            {
                textX += textIndent;
            }

            // Without a page, alignment is forced to left on a clone, leaving the shared format
            // object unchanged.
            if (m_currentPage == null && format != null)
            {
                format = (PdfStringFormat)format.Clone();
                format.Alignment = PdfTextAlignment.Left;
            }

            result = layouter.Layout(text, font, format, size);
            RectangleF rect = new RectangleF(textX, posY, size.Width, size.Height);
            // The laid-out result, bounding rectangle and styles are passed to the canvas's awwx.
            m_graphics.awwx(result, font, pen, brush, rect, format);
            y = posY;
            textHeight = result.ActualSize.Height;
        }

        // The item's height is the taller of its text and its marker.
        height = (textHeight < markerHeight) ? markerHeight : textHeight;

        // The item is complete only if neither the text nor the marker left a remainder and
        // drawing was allowed; otherwise the remainders are stored for the next page.
        if ((result == null || IsNullOrEmptyText(result.Remainder))
            && (markerResult == null || IsNullOrEmptyText(markerResult.Remainder))
            && canDraw)
        {
            state.xlb = false;
        }
        else
        {
            y = 0f;
            height = 0f;

            // With no text result, the whole text is deferred when drawing was blocked; otherwise
            // there was no text to carry.
            if (result == null)
            {
                if (canDraw)
                    state.xld = null;
                else
                    state.xld = item.Text;
            }
            else
            {
                state.xld = result.Remainder;
                // If none of the text fit, the marker is not drawn on this page.
                if (result.Remainder == item.Text)
                    canDraw = false;
            }

            if (markerResult == null)
                state.xle = null;
            else
                state.xle = markerResult.Remainder;

            // xlb makes LayoutOnPage return, and the zeroed Y values start the next page at its
            // top.
            state.xlb = true;
            state.xlc = 0f;
            m_bounds.Y = 0f;
        }

        // xlh becomes the X where the marker ends. Example for centered text: posX 50, width 300,
        // text 100 gives 50+150-50 = 150, so the marker sits next to the centered text.
        if (result != null)
        {
            state.xlh = posX;
            if (format != null)
            {
                switch (format.Alignment)
                {
                    case PdfTextAlignment.Center:
                        state.xlh = posX + size.Width / 2f - result.ActualSize.Width / 2f;
                        break;
                    case PdfTextAlignment.Right:
                        state.xlh = posX + size.Width - result.ActualSize.Width;
                        break;
                }
            }

            // In right-to-left mode, xlh moves past the end of the text plus its indent, so the
            // marker is placed after the text.
            if (marker.RightToLeft)
            {
                state.xlh += result.ActualSize.Width;
                if (item.TextIndent != 0f)
                    state.xlh += item.TextIndent;
                else
                    state.xlh += textIndent;

                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                    state.xlh -= indent;
            }
        }

        // A custom string marker is drawn whenever it has a result, including its remainder; other
        // markers are drawn once per item, and only when drawing is allowed.
        if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                DrawMarker(list, item, markerResult, posY, state.xlh);
                state.xlf = true;
                state.xlg = markerResult.ActualSize.Width;
            }
        }
        else if (canDraw && !state.xlf)
        {
            state.xlf = DrawMarker(list, item, markerResult, posY, state.xlh);
            // After drawing, xlg is updated to the marker's actual width rather than the reserved
            // column width.
            if (list is PdfSortedList)
                state.xlg = markerResult.ActualSize.Width;
            else
                state.xlg = (marker as PdfMarker).Size.Width;
        }
    }

    private static bool IsNullOrEmptyText(string value)
    {
        return value == null || value == string.Empty;
    }

    /// <summary>
    /// Item events go through the host list's axif, even for items of nested lists.
    /// </summary>
    private void RaiseEndItemLayout(PdfListItem item, PdfPageBase page)
    {
        EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
        HostList.axif(args);
    }

    private void RaiseBeginItemLayout(PdfListItem item, PdfPageBase page)
    {
        BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
        HostList.axif(args);
    }

    /// <summary>
    /// Returns null when the event is disabled or there is no page; callers treat null as "not
    /// cancelled, no NextPage".
    /// </summary>
    private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        ListEndPageLayoutEventArgs args = null;
        if (HostList.RaiseEndPageLayout && page != null)
        {
            PdfLayoutResult result = new PdfLayoutResult(page, bounds);
            args = new ListEndPageLayoutEventArgs(result, list);
            HostList.atd(args);
        }
        return args;
    }

    /// <summary>
    /// The handler may replace the bounds; after it runs, PaginateBounds are no longer applied.
    /// </summary>
    private bool RaiseBeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        bool cancel = false;
        if (HostList.RaiseBeginPageLayout && page != null)
        {
            ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(bounds, page, list);
            HostList.atd(args);
            cancel = args.Cancel;
            m_bounds = args.Bounds;
            m_usePaginateBounds = false;
        }
        return cancel;
    }

    /// <summary>
    /// Ordered markers use the index as given; the size produced for unordered markers is discarded
    /// here.
    /// </summary>
    private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase list, Stack<ListNestingState> stack, PdfListItem item)
    {
        PdfStringLayoutResult result = null;
        if (list is PdfSortedList)
        {
            result = CreateOrderedMarkerResult(list, item, index, stack, false);
        }
        else
        {
            SizeF markerSize = SizeF.Empty;
            result = CreateUnorderedMarkerResult(list, item, ref markerSize);
        }
        return result;
    }

    /// <summary>
    /// Custom strings lay out the marker text. Images and templates get no layout result, only a
    /// font-size square. Other styles lay out a ZapfDingbats glyph. A pen enlarges axdo by its
    /// width on each side: 10x12 with a pen width of 1 becomes 12x14.
    /// </summary>
    private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase list, PdfListItem item, ref SizeF markerSize)
    {
        PdfMarker marker = (list as PdfList).Marker;
        PdfStringLayoutResult result = null;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat format = GetMarkerFormat(marker, item);
        PdfStringLayouter layouter = new PdfStringLayouter();

        switch (marker.Style)
        {
            case PdfUnorderedMarkerStyle.CustomString:
                result = layouter.Layout(marker.Text, font, format, m_size);
                break;
            case PdfUnorderedMarkerStyle.CustomImage:
            case PdfUnorderedMarkerStyle.CustomTemplate:
                markerSize = new SizeF(font.Size, font.Size);
                marker.Size = markerSize;
                break;
            default:
                PdfFont dingbatsFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                result = layouter.Layout(marker.axkl(), dingbatsFont, null, m_size);
                marker.Size = result.ActualSize;
                if (marker.Pen != null)
                {
                    result.axdo = new SizeF(result.ActualSize.Width + 2f * marker.Pen.Width, result.ActualSize.Height + 2f * marker.Pen.Width);
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// Builds the marker's number text plus its suffix. With MarkerHierarchy, each ancestor's
    /// stored value and delimiter are prepended, nearest parent first, so the outermost level ends
    /// up leftmost. The walk stops at a non-sorted or unnumbered ancestor, or after one that has no
    /// hierarchy of its own.
    /// </summary>
    private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list, PdfListItem item, int index, Stack<ListNestingState> stack, bool findMaxWidth)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        marker.CurrentIndex = index;
        string text = string.Empty;

        if (sortedList.Marker.Style != PdfOrderedMarkerStyle.None)
            text = string.Concat(sortedList.Marker.axhr(), sortedList.Marker.Suffix);

        if (sortedList.MarkerHierarchy)
        {
            ListNestingState[] levels = stack.ToArray();
            for (int i = 0; i < levels.Length; i++)
            {
                ListNestingState level = levels[i];
                sortedList = level.xkv() as PdfSortedList;
                if (sortedList == null || sortedList.Marker.Style == PdfOrderedMarkerStyle.None)
                    break;

                marker = sortedList.Marker;
                text = string.Concat(level.xkw(), marker.Delimiter, text);

                if (!sortedList.MarkerHierarchy)
                    break;
            }
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        // Reset to this list's own marker, because the hierarchy loop reassigned both variables.
        sortedList = list as PdfSortedList;
        marker = sortedList.Marker;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat format = GetMarkerFormat(marker, item);
        SizeF size = new SizeF(m_size.Width, m_size.Height);

        // When drawing, the width is limited to the shared column width and the marker alignment
        // rules are applied; when measuring, the full size is used.
        if (!findMaxWidth)
        {
            size.Width = m_markerMaxWidth;
            format = GetMarkerStringFormat(marker, format);
        }

        return layouter.Layout(text, font, format, size);
    }

    /// <summary>
    /// Works on a clone so the caller's format is not changed. The default is right alignment (left
    /// for right-to-left), used only when the marker has no format of its own. Without a page,
    /// alignment is forced to left.
    /// </summary>
    private PdfStringFormat GetMarkerStringFormat(PdfOrderedMarker marker, PdfStringFormat format)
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

        if (m_currentPage == null && format != null)
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }

        return format;
    }

    /// <summary>
    /// Centers the marker vertically when the list font is larger; font 14 with an axdo height of
    /// 10 moves it down by 2. It always returns true, which DrawItem stores in xlf.
    /// </summary>
    private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult, float posY, float posX)
    {
        if (list is PdfSortedList)
        {
            if (list.Font != null && markerResult != null && list.Font.Size > markerResult.axdo.Height)
            {
                posY += list.Font.Size / 2f - markerResult.axdo.Height / 2f;
                markerResult.axdo.Height += posY;
            }
            DrawOrderedMarker(list, markerResult, item, posX, posY);
        }
        else
        {
            if (list.Font != null && markerResult != null && list.Font.Size > markerResult.axdo.Height)
            {
                posY += list.Font.Size / 2f - markerResult.axdo.Height / 2f;
                markerResult.axdo.Height += posY;
            }
            DrawUnorderedMarker(list, markerResult, item, posX, posY);
        }
        return true;
    }

    /// <summary>
    /// Image and template markers have no layout result and are drawn through axkj, one font size
    /// left of posX. Both paths return null.
    /// </summary>
    private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float posX, float posY)
    {
        PdfList unorderedList = list as PdfList;
        PdfMarker marker = unorderedList.Marker;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfPen pen = GetMarkerPen(marker, item);
        PdfBrush brush = GetMarkerBrush(marker, item);
        PdfStringFormat format = GetMarkerFormat(marker, item);

        if (markerResult == null)
        {
            marker.Size = new SizeF(font.Size, font.Size);
            PointF point = new PointF(posX - font.Size, posY);
            marker.axkj(m_graphics, point, brush, pen);
            return null;
        }

        PointF location = new PointF(posX - markerResult.ActualSize.Width, posY);
        marker.Size = markerResult.ActualSize;

        if (marker.Style != PdfUnorderedMarkerStyle.CustomString)
        {
            marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
            marker.axkj(m_graphics, location, brush, pen);
        }
        else
        {
            RectangleF rect = new RectangleF(location, markerResult.ActualSize);
            m_graphics.awwx(markerResult, font, pen, brush, rect, format);
        }
        return null;
    }

    /// <summary>
    /// Draws the number in a box the width of the shared column that ends at posX; the default
    /// right alignment lines up the numbers at the column's right edge.
    /// </summary>
    private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float posX, float posY)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat format = GetMarkerFormat(marker, item);
        PdfPen pen = GetMarkerPen(marker, item);
        PdfBrush brush = GetMarkerBrush(marker, item);
        PointF location = new PointF(posX - m_markerMaxWidth, posY);
        RectangleF rect = new RectangleF(location, markerResult.ActualSize);
        rect.Width = m_markerMaxWidth;
        format = GetMarkerStringFormat(marker, format);
        m_graphics.awwx(markerResult, font, pen, brush, rect, format);
        return markerResult;
    }

    /// <summary>
    /// Resolves the font from the marker, then the item, then the current font, and writes the
    /// result back into marker.Font, so later calls see it as the marker's own font.
    /// </summary>
    private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
    {
        PdfFontBase font = marker.Font;
        if (font == null)
        {
            font = item.Font;
            if (item.Font == null)
                font = m_currentFont;
        }
        marker.Font = font;
        return font;
    }

    /// <summary>
    /// Uses the same marker, item, current order as GetMarkerFont, as do the pen and brush
    /// resolvers below, but without writing the result back.
    /// </summary>
    private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
    {
        PdfStringFormat format = marker.StringFormat;
        if (format == null)
        {
            format = item.StringFormat;
            if (item.StringFormat == null)
                format = m_currentFormat;
        }
        return format;
    }

    private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
    {
        PdfPen pen = marker.Pen;
        if (pen == null)
        {
            pen = item.Pen;
            if (item.Pen == null)
                pen = m_currentPen;
        }
        return pen;
    }

    private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
    {
        PdfBrush brush = marker.Brush;
        if (brush == null)
        {
            brush = item.Brush;
            if (item.Brush == null)
                brush = m_currentBrush;
        }
        return brush;
    }

    #endregion
}
