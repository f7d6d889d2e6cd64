/*
 * Lays out a list of items, each with a bullet or number marker, onto a PDF canvas or across a run
 * of pages. Nested sublists are walked depth-first with an explicit stack of ListStackFrame
 * objects rather than recursion. The DrawAt methods build one-page layout parameters and pass them
 * to the base DrawItems. Layout runs a page loop that calls LayoutOnPage once per page, and
 * DrawItem draws one item's marker and text. The layouter keeps shared fields across page calls so
 * layout resumes at the exact item and text remainder where the previous page stopped: the current
 * list, item index, cumulative indent, available size, marker width and the inherited brush, pen,
 * font and format.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Lists;

/// <summary>
/// Represents the functionality to draw <see cref="PdfListBase"/>.
/// </summary>
internal partial class ListLayouter : GridLayoutBase
{
    #region Implementation

    /// <summary>
    /// Gets the list to draw.
    /// </summary>
    /// <value>The list to draw.</value>
    public PdfListBase ActiveList
    {
        // Because of the "as" cast this yields null when Items is not a PdfListBase; Layout reads
        // it without a check.
        get { return Items as PdfListBase; }
    }

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="ListLayouter"/> class.
    /// </summary>
    /// <param name="list">The list to draw</param>
    public ListLayouter(PdfListBase list)
        : base(list)
    {
        // Holds one frame per open nesting level, so its count equals the current depth below the
        // root list.
        m_markerHierarchyStack = new Stack<ListStackFrame>();
        // Stays true until a begin-page-layout handler runs; while true, Layout may swap in the
        // format's paginate bounds on each new page.
        m_drawSelection = true;
    }

    /// <summary>
    /// Draws the specified list on a PDFcanvas at the specified position.
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="x">The x-co-ordinate of the upper-left corner of the
    /// drawn list.</param>
    /// <param name="y">The y-co-ordinate of the upper-left corner of the
    /// drawn list.</param>
    public void DrawAt(PdfCanvas canvas, float x, float y)
    {
        PointF point = new PointF(x, y);
        // An empty size tells Layout to size the bounds from the page's client area when a page
        // exists.
        RectangleF bounds = new RectangleF(point, SizeF.Empty);
        DrawInBounds(canvas, bounds);
    }

    /// <summary>
    /// Draws the specified list on a PDFcanvas at the specified position.
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="point">The upper-left corner of the
    /// drawn list.</param>
    public void DrawAtPoint(PdfCanvas canvas, PointF point)
    {
        RectangleF bounds = new RectangleF(point, SizeF.Empty);
        DrawInBounds(canvas, bounds);
    }

    /// <summary>
    /// Draws the specified list on a PDFcanvas in the specified bounds.
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="rect">The bounds of the
    /// drawn list.</param>
    public void DrawInBounds(PdfCanvas canvas, RectangleF rect)
    {
        // Drawing needs a target, so a null canvas is rejected before any state changes.
        if (canvas == null)
            throw new ArgumentNullException("canvas");

        // Layout swaps this for the page's canvas only when it has a page, and param.Page is not
        // set here, so output goes to this canvas.
        m_canvas = canvas;

        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = rect;
        param.Format = new PdfTextLayout();
        // OnePage makes Layout leave its page loop after the first pass, even if items remain.
        param.Format.Layout = PdfLayoutType.OnePage;

        DrawItems(param);
    }

    #region Overrides

    /// <summary>
    /// Runs the page loop: it prepares bounds and inherited styles, then lays out pages until every
    /// item is done, the layout is one-page, or a page event cancels, and returns the last page
    /// with the final position and height.
    /// </summary>
    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        m_currentPage = param.Page;
        m_currentBounds = param.Bounds;
        RectangleF originalBounds = param.Bounds;

        // Example: origin (50, 30) with an empty size on a page whose client size is 500 by 700
        // gives bounds of 450 by 670.
        if (originalBounds.Size == SizeF.Empty && m_currentPage != null)
        {
            m_currentBounds.Size = m_currentPage.GetClientSize();
            m_currentBounds.Width -= m_currentBounds.X;
            m_currentBounds.Height -= m_currentBounds.Y;
        }

        if (m_currentPage != null)
            m_canvas = m_currentPage.Canvas;

        LayoutState state = new LayoutState();
        state.Finish = false;
        state.Y = m_currentBounds.Y;
        // Layout always starts from the root list; LayoutOnPage moves m_curList into sublists and
        // back.
        m_curList = ActiveList;
        m_indent = ActiveList.Indent;
        SetCurrentParameters(ActiveList);

        // Only non-null list styles were copied above, so a list without a brush or font falls
        // back to black and the document default.
        if (ActiveList.Brush == null)
            m_brush = PdfBrushes.Black;

        if (ActiveList.Font == null)
            m_font = PdfNewDocument.DefaultFont;

        // Numbered lists share one marker column width, the widest number, so every item's text
        // starts at the same x.
        if (m_curList is PdfSortedList)
            m_markerMaxWidth = GetMaxMarkerWidth(m_curList as PdfSortedList, m_markerHierarchyStack);

        bool onePageLayout = (param.Format.Layout == PdfLayoutType.OnePage);

        // m_finished is set only by LayoutOnPage once every item and every stacked sublist is
        // exhausted.
        while (!m_finished)
        {
            // A begin-page handler can cancel the page or replace m_currentBounds, so state.Y is
            // re-read from the bounds afterwards.
            bool cancel = RaiseBeginPageLayout(m_currentBounds, m_currentPage, m_curList);
            state.Y = m_currentBounds.Y;
            ListEndPageLayoutEventArgs endArgs = null;

            if (!cancel)
            {
                state = LayoutOnPage(state);
                endArgs = RaiseEndPageLayout(m_currentBounds, m_currentPage, m_curList);
                // A null endArgs means no end event was raised, which counts as not cancelled.
                cancel = endArgs == null ? false : endArgs.Cancel;
            }

            // On one-page layout or cancel, the items not yet drawn are left undrawn.
            if (onePageLayout || cancel)
                break;

            if (m_currentPage == null || m_finished)
                continue;

            // A next page supplied by the end-page handler takes precedence over creating one.
            if (endArgs != null && endArgs.NextPage != null)
                m_currentPage = endArgs.NextPage;
            else
                m_currentPage = CreatePage(m_currentPage);

            m_canvas = m_currentPage.Canvas;

            // The test uses the caller's original size, so an empty-size request refits the bounds
            // to every new page.
            if (param.Bounds.Size == SizeF.Empty)
            {
                m_currentBounds.Size = m_currentPage.GetClientSize();
                m_currentBounds.Width -= m_currentBounds.X;
                m_currentBounds.Height -= m_currentBounds.Y;
            }

            // Paginate bounds apply only while no begin-page handler has run, because that handler
            // sets m_drawSelection to false.
            if (param.Format != null && param.Format.UsePaginateBounds && m_drawSelection)
                m_currentBounds = param.Format.PaginateBounds;
        }

        // The stack is emptied so a later Layout call on this layouter starts at the top level.
        m_markerHierarchyStack.Clear();

        // m_usedHeight covers only the last LayoutOnPage call, which is the page where the list
        // ended.
        RectangleF newBounds = new RectangleF(m_currentBounds.X, state.Y,
            m_currentBounds.Width, m_usedHeight);
        PdfLayoutResult result = new PdfLayoutResult(m_currentPage, newBounds);
        return result;
    }

    #endregion

    #region Implementation

    /// <summary>
    /// Lays out each item's full marker text, hierarchy prefix included, at the full available
    /// width and keeps the widest. Example: items numbered 1 to 10 with suffix "." give "10." as
    /// the widest. An empty list returns -1.
    /// </summary>
    private float GetMaxMarkerWidth(PdfSortedList list, Stack<ListStackFrame> hierarchy)
    {
        float width = -1;

        for (int i = 0; i < list.Items.Count; i++)
        {
            // Numbers here are offset by StartNumber; CreateOrderedMarkerResult also sets
            // marker.CurrentIndex as a side effect.
            PdfStringLayoutResult res = CreateOrderedMarkerResult(list, list.Items[i],
                i + list.Marker.StartNumber, hierarchy, true);

            if (width < res.ActualSize.Width)
                width = res.ActualSize.Width;
        }

        return width;
    }

    /// <summary>
    /// Only non-null list properties overwrite the current styles, so unset ones are inherited from
    /// the enclosing level.
    /// </summary>
    void SetCurrentParameters(PdfListBase list)
    {
        if (list.Brush != null)
            m_brush = list.Brush;
        if (list.Pen != null)
            m_pen = list.Pen;
        if (list.Font != null)
            m_font = list.Font;
        if (list.StringFormat != null)
            m_strFormat = list.StringFormat;
    }

    /// <summary>
    /// Same inheritance rule as the list overload, applied to the item that owns a sublist.
    /// </summary>
    void SetCurrentParameters(PdfListItem li)
    {
        if (li.Brush != null)
            m_brush = li.Brush;
        if (li.Pen != null)
            m_pen = li.Pen;
        if (li.Font != null)
            m_font = li.Font;
        if (li.StringFormat != null)
            m_strFormat = li.StringFormat;
    }

    /// <summary>
    /// Draws items from m_index onward, descending into sublists and climbing back out. It returns
    /// early when an item does not fit, leaving m_index on that item so the next page resumes it.
    /// </summary>
    private LayoutState LayoutOnPage(LayoutState state)
    {
        float height = 0;
        float usedHeight = 0;
        float y = m_currentBounds.Y;
        float x = m_currentBounds.X;
        m_size = m_currentBounds.Size;
        // Available width is the bounds width minus the indent accumulated through every open
        // nesting level.
        m_size.Width -= m_indent;

        while (true)
        {
            if (m_index < m_curList.Items.Count)
            {
                PdfListItem li = m_curList.Items[m_index];

                // Skipped when resuming a split item (state.Finish is true), so BeginItemLayout
                // fires once per item.
                if (m_currentPage != null && !state.Finish)
                    RaiseBeginItemLayout(li, m_currentPage);

                // DrawItem updates y and height by reference; height becomes this item's height,
                // and y and height together give the next item's top.
                DrawItem(ref state, x, m_curList, m_index, m_indent, m_markerHierarchyStack, li, ref height, ref y);
                usedHeight += height;

                // The item ran past the page; m_index is not advanced, so the next page continues
                // this item from the remainder stored in state.
                if (state.Finish)
                    return state;

                if (m_currentPage != null)
                    RaiseEndItemLayout(li, m_currentPage);

                // Cleared so the next item draws its own marker.
                state.MarkerWrote = false;

                if (li.SubList != null && li.SubList.Items.Count > 0)
                {
                    ListStackFrame frame;

                    if (m_curList is PdfSortedList)
                    {
                        PdfSortedList sortedList = m_curList as PdfSortedList;
                        // The marker must point at the parent item so GetNumber returns its
                        // number, which nested markers use as a prefix, e.g. "2" in "2.1.".
                        sortedList.Marker.CurrentIndex = m_index;
                        frame = new ListStackFrame(m_curList, m_index, sortedList.Marker.GetNumber());
                        // Saves the parent's marker column width, because the sublist computes its
                        // own below.
                        frame.MarkerWidth = m_markerMaxWidth;
                    }
                    else
                    {
                        frame = new ListStackFrame(m_curList, m_index);
                    }

                    // The current styles are saved so popping the frame restores the parent's
                    // inherited look.
                    frame.Brush = m_brush;
                    frame.Font = m_font;
                    frame.Format = m_strFormat;
                    frame.Pen = m_pen;
                    m_markerHierarchyStack.Push(frame);

                    m_curList = li.SubList;

                    if (m_curList is PdfSortedList)
                        m_markerMaxWidth = GetMaxMarkerWidth(m_curList as PdfSortedList, m_markerHierarchyStack);

                    // Set to -1 because the increment below moves it to 0, the sublist's first
                    // item.
                    m_index = -1;
                    m_indent += m_curList.Indent;
                    m_size.Width -= m_curList.Indent;
                    // Item styles are applied first and sublist styles second, so the sublist's
                    // own settings win.
                    SetCurrentParameters(li);
                    SetCurrentParameters(m_curList);
                }

                m_index++;
            }
            else if (m_markerHierarchyStack.Count != 0)
            {
                // The sublist is exhausted: resume at the item after its parent and undo the
                // indent and width.
                ListStackFrame frame = m_markerHierarchyStack.Pop();
                m_index = frame.Index + 1;
                // Must run before m_curList is restored below, since the indent to remove belongs
                // to the sublist being left.
                m_indent -= m_curList.Indent;
                m_size.Width += m_curList.Indent;
                m_markerMaxWidth = frame.MarkerWidth;
                m_brush = frame.Brush;
                m_pen = frame.Pen;
                m_font = frame.Font;
                m_strFormat = frame.Format;
                m_curList = frame.List;
            }
            else
            {
                // m_usedHeight is stored only when the whole list has been drawn.
                m_usedHeight = usedHeight;
                m_finished = true;
                return state;
            }
        }
    }

    /// <summary>
    /// Draws one item's text and marker at the current position. It records on state whether text
    /// or marker text spilled past the page and what remains of each. It also sets state.X to where
    /// the marker's right edge goes.
    /// </summary>
    private void DrawItem(ref LayoutState state, float x, PdfListBase list, int index, float indent,
        Stack<ListStackFrame> hierarchy, PdfListItem li, ref float height, ref float y)
    {
        #region Init variables
        PdfStringLayouter strLayouter = new PdfStringLayouter();
        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult res = null;
        float textIndent = list.TextIndent;
        // Example: the previous item drawn at y = 100 with height 14 puts this item at 114.
        float posY = height + y;
        float posX = indent + x;
        float textHeight = 0;
        float markerHeight = 0;
        SizeF szLine = m_size;
        string txt = li.Text;
        string markerText = null;
        #endregion

        // Item-level overrides apply to this item only and are not written back to the inherited
        // fields.
        PdfBrush brush = m_brush;
        if (li.Brush != null)
            brush = li.Brush;

        PdfPen pen = m_pen;
        if (li.Pen != null)
            pen = li.Pen;

        PdfFontBase font = m_font;
        if (li.Font != null)
            font = li.Font;

        PdfStringFormat strfmt = m_strFormat;
        if (li.StringFormat != null)
            strfmt = li.StringFormat;

        // When drawing to a page, a width below the font size cannot hold even one character, so
        // layout stops with an exception.
        if ((m_size.Width <= 0 || m_size.Width < font.Size) && m_currentPage != null)
            throw new Exception(PdfDocument.GetText(msg.FeatureIsNotImplemented));

        // Remaining height shrinks by the previous item's height before fit checks use it.
        m_size.Height -= height;

        PdfMarkerBase marker = null;
        if (list is PdfList)
            marker = (list as PdfList).Marker;
        else
            marker = (list as PdfSortedList).Marker;

        // Resuming a split item: draw only the remaining text and marker text saved on the
        // previous page.
        if (state.Finish)
        {
            txt = state.CurrentText;
            markerText = state.CurrentMarkerText;
        }

        #region Get marker and its size
        bool canDraw = true;

        // A custom-string marker that itself spilled is laid out again from its leftover text
        // only.
        if (markerText != null && marker is PdfMarker
            && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = strLayouter.Layout(markerText, GetMarkerFont(marker, li),
                GetMarkerStringFormat(marker, li), m_size);
            posX += markerResult.ActualSize.Width;
            state.MarkerWidth = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
        }
        else
        {
            markerResult = CreateMarkerResult(index, list, hierarchy, li);

            if (markerResult != null)
            {
                // Numbered lists reserve the shared column width rather than this number's own
                // width, keeping text aligned.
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

                // On a page the marker must fit in the remaining height, or the item is not drawn
                // here.
                if (m_currentPage != null)
                    canDraw = markerHeight < m_size.Height;

                if (markerResult.Empty)
                    canDraw = false;
            }
            else
            {
                // A null result comes from an image or template marker, whose Size was set to a
                // font-size square.
                PdfMarker unorderedMarker = marker as PdfMarker;
                posX += unorderedMarker.Size.Width;
                state.MarkerWidth = unorderedMarker.Size.Width;
                markerHeight = unorderedMarker.Size.Height;

                if (m_currentPage != null)
                    canDraw = markerHeight < m_size.Height;
            }
        }

        // With no pending marker text, drawing proceeds whatever the fit checks above decided.
        if (IsNullOrEmpty(markerText))
            canDraw = true;
        #endregion

        #region Draw text
        if (txt != null && canDraw)
        {
            szLine = m_size;
            // Example: width 400, marker 20 and text indent 10 leave 370 for the text. An item's
            // own non-zero indent replaces the list's.
            szLine.Width -= state.MarkerWidth;

            if (li.TextIndent != 0)
                szLine.Width -= li.TextIndent;
            else
                szLine.Width -= textIndent;

            if ((szLine.Width <= 0 || szLine.Width < font.Size) && m_currentPage != null)
                throw new Exception(PdfDocument.GetText(msg.FeatureIsNotImplemented));

            float textX = posX;

            // For right-to-left markers the text moves left by the marker width, with an extra
            // shift by the indent for right or centered text.
            if (marker.RightToLeft)
            {
                textX -= state.MarkerWidth;

                if (strfmt != null && (strfmt.Alignment == PdfTextAlignment.Right
                    || strfmt.Alignment == PdfTextAlignment.Center))
                    textX -= indent;
            }
            else
            {
                if (li.TextIndent != 0)
                    textX += li.TextIndent;
                else
                    textX += textIndent;
            }

            // Without a page, text is forced to left alignment on a copy, so the caller's format
            // is not changed.
            if (m_currentPage == null && strfmt != null)
            {
                strfmt = (PdfStringFormat)strfmt.Clone();
                strfmt.Alignment = PdfTextAlignment.Left;
            }

            res = strLayouter.Layout(txt, font, strfmt, szLine);
            RectangleF rect = new RectangleF(textX, posY, szLine.Width, szLine.Height);
            m_canvas.DrawStringLayoutResult(res, font, pen, brush, rect, strfmt);
            y = posY;
            textHeight = res.ActualSize.Height;
        }

        // The item is as tall as the taller of its text and its marker.
        height = textHeight < markerHeight ? markerHeight : textHeight;
        #endregion

        #region Check whether the item continues on the next page
        // A null result or an empty remainder means that part was fully drawn.
        bool textFinished = res == null || IsNullOrEmpty(res.Remainder);
        bool markerFinished = markerResult == null || IsNullOrEmpty(markerResult.Remainder);

        if (textFinished && markerFinished && canDraw)
        {
            state.Finish = false;
        }
        else
        {
            // The item continues on the next page, so position and height restart at the top for
            // every following page.
            y = 0;
            height = 0;

            if (res != null)
            {
                state.CurrentText = res.Remainder;

                // If none of the text fit, canDraw is cleared so a non-custom marker is left for
                // the page where the text begins.
                if (res.Remainder == li.Text)
                    canDraw = false;
            }
            else if (canDraw)
                state.CurrentText = null;
            else
                state.CurrentText = li.Text;

            // Leftover marker text is kept for the custom-string continuation path above.
            state.CurrentMarkerText = markerResult == null ? null : markerResult.Remainder;

            state.Finish = true;
            state.Y = 0;
            m_currentBounds.Y = 0;
        }
        #endregion

        #region Calculate marker position
        if (res != null)
        {
            state.X = posX;

            if (strfmt != null)
            {
                switch (strfmt.Alignment)
                {
                    case PdfTextAlignment.Center:
                        state.X = posX + szLine.Width / 2 - res.ActualSize.Width / 2;
                        break;

                    case PdfTextAlignment.Right:
                        state.X = posX + szLine.Width - res.ActualSize.Width;
                        break;
                }
            }

            // Right-to-left moves the marker anchor past the right end of the text, plus the text
            // indent.
            if (marker.RightToLeft)
            {
                state.X += res.ActualSize.Width;

                if (li.TextIndent != 0)
                    state.X += li.TextIndent;
                else
                    state.X += textIndent;

                if (strfmt != null && (strfmt.Alignment == PdfTextAlignment.Right
                    || strfmt.Alignment == PdfTextAlignment.Center))
                    state.X -= indent;
            }
        }
        #endregion

        #region Draw marker
        // Custom-string markers are drawn whenever a layout result exists, regardless of canDraw.
        if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                DrawMarker(list, li, markerResult, posY, state.X);
                state.MarkerWrote = true;
                state.MarkerWidth = markerResult.ActualSize.Width;
            }
        }
        else if (canDraw && !state.MarkerWrote)
        {
            // The marker width is refreshed after drawing; for unordered lists it comes from
            // marker.Size, which marker layout and drawing update.
            state.MarkerWrote = DrawMarker(list, li, markerResult, posY, state.X);

            if (list is PdfSortedList)
                state.MarkerWidth = markerResult.ActualSize.Width;
            else
                state.MarkerWidth = (marker as PdfMarker).Size.Width;
        }
        #endregion
    }

    /// <summary>
    /// Same result as string.IsNullOrEmpty: true for null or "".
    /// </summary>
    private static bool IsNullOrEmpty(string text)
    {
        if (text != null)
            return text == string.Empty;

        return true;
    }

    /// <summary>
    /// Item events are raised on the root list even for items of nested sublists.
    /// </summary>
    private void RaiseEndItemLayout(PdfListItem item, PdfPageBase currentPage)
    {
        EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, currentPage);
        ActiveList.OnEndItemLayout(args);
    }

    private void RaiseBeginItemLayout(PdfListItem item, PdfPageBase currentPage)
    {
        BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, currentPage);
        ActiveList.OnBeginItemLayout(args);
    }

    /// <summary>
    /// Returns null when the event is not enabled or there is no page, which Layout treats as not
    /// cancelled.
    /// </summary>
    private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF clientSize, PdfPageBase currentPage, PdfListBase list)
    {
        ListEndPageLayoutEventArgs args = null;

        if (ActiveList.RaiseEndPageLayout && currentPage != null)
        {
            PdfLayoutResult result = new PdfLayoutResult(currentPage, clientSize);
            args = new ListEndPageLayoutEventArgs(result, list);
            ActiveList.OnEndPageLayout(args);
        }

        return args;
    }

    /// <summary>
    /// Handler bounds replace m_currentBounds, and clearing m_drawSelection stops paginate bounds
    /// for all later pages.
    /// </summary>
    private bool RaiseBeginPageLayout(RectangleF currentBounds, PdfPageBase currentPage, PdfListBase list)
    {
        bool bCancel = false;

        if (ActiveList.RaiseBeginPageLayout && currentPage != null)
        {
            ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(currentBounds, currentPage, list);

            ActiveList.OnBeginPageLayout(args);

            bCancel = args.Cancel;
            m_currentBounds = args.Bounds;
            m_drawSelection = false;
        }

        return bCancel;
    }

    /// <summary>
    /// Dispatches on list type; the size produced for unordered markers is not used here.
    /// </summary>
    private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase list, Stack<ListStackFrame> hierarchy, PdfListItem li)
    {
        PdfStringLayoutResult res = null;

        if (list is PdfSortedList)
        {
            res = CreateOrderedMarkerResult(list, li, index, hierarchy, false);
        }
        else
        {
            SizeF markerSize = SizeF.Empty;
            res = CreateUnorderedMarkerResult(list, li, ref markerSize);
        }

        return res;
    }

    /// <summary>
    /// Custom strings lay out the marker text. Images and templates return null and take a
    /// font-size square. Other styles lay out a ZapfDingbats glyph, grown by twice the pen width
    /// when a pen is set. Example: an 8 by 10 glyph with a 1-wide pen becomes 10 by 12.
    /// </summary>
    private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase list, PdfListItem li, ref SizeF markerSize)
    {
        PdfMarker marker = (list as PdfList).Marker;
        PdfStringLayoutResult res = null;
        PdfFontBase font = GetMarkerFont(marker, li);
        PdfStringFormat strFormat = GetMarkerStringFormat(marker, li);
        PdfStringLayouter strLayouter = new PdfStringLayouter();

        switch (marker.Style)
        {
            case PdfUnorderedMarkerStyle.CustomString:
                res = strLayouter.Layout(marker.Text, font, strFormat, m_size);
                break;

            case PdfUnorderedMarkerStyle.CustomImage:
                markerSize = new SizeF(font.Size, font.Size);
                marker.Size = markerSize;
                break;

            case PdfUnorderedMarkerStyle.CustomTemplate:
                markerSize = new SizeF(font.Size, font.Size);
                marker.Size = markerSize;
                break;

            default:
                PdfFont markerFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                res = strLayouter.Layout(marker.GetMarkerText(), markerFont, null, m_size);
                // marker.Size keeps the glyph size measured before the pen growth below.
                marker.Size = res.ActualSize;

                if (marker.Pen != null)
                {
                    res.m_actualSize = new SizeF(res.ActualSize.Width + 2 * marker.Pen.Width,
                        res.ActualSize.Height + 2 * marker.Pen.Width);
                }
                break;
        }

        return res;
    }

    /// <summary>
    /// Builds the number text plus suffix, then prefixes ancestor numbers when MarkerHierarchy is
    /// on. Example: a parent frame number "2" with delimiter "." and this item's "1." gives "2.1.".
    /// </summary>
    private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list, PdfListItem li, int index,
        Stack<ListStackFrame> hierarchy, bool findMaxWidth)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        // GetNumber reads CurrentIndex, so it must be set first.
        marker.CurrentIndex = index;
        string txt = string.Empty;

        if (sortedList.Marker.Style != PdfNumberStyle.None)
            txt = string.Concat(sortedList.Marker.GetNumber(), sortedList.Marker.Suffix);

        #region Find string for marker
        if (sortedList.MarkerHierarchy)
        {
            // Stack ToArray yields the innermost parent first, so each prepended number builds the
            // prefix outward.
            ListStackFrame[] frames = hierarchy.ToArray();

            for (int i = 0; i < frames.Length; i++)
            {
                ListStackFrame frame = frames[i];
                sortedList = frame.List as PdfSortedList;

                // The prefix stops at an unordered or unnumbered ancestor. An ancestor with
                // MarkerHierarchy off contributes its own number and ends the chain.
                if (sortedList == null || sortedList.Marker.Style == PdfNumberStyle.None)
                    break;

                marker = sortedList.Marker;
                txt = string.Concat(frame.Number, marker.Delimiter, txt);

                if (!sortedList.MarkerHierarchy)
                    break;
            }
        }
        #endregion

        PdfStringLayouter strLayouter = new PdfStringLayouter();
        // sortedList and marker were overwritten by the ancestor loop, so this list's own marker
        // is fetched again.
        sortedList = list as PdfSortedList;
        marker = sortedList.Marker;
        PdfFontBase font = GetMarkerFont(marker, li);
        PdfStringFormat strFormat = GetMarkerStringFormat(marker, li);
        SizeF size = new SizeF(m_size.Width, m_size.Height);

        // When drawing rather than measuring, text is fitted to the shared column width with a
        // column alignment.
        if (!findMaxWidth)
        {
            size.Width = m_markerMaxWidth;
            strFormat = GetMarkerStringFormat(marker, strFormat);
        }

        return strLayouter.Layout(txt, font, strFormat, size);
    }

    /// <summary>
    /// Works on a copy so shared formats are never changed. Without a marker format, numbers are
    /// right-aligned (left for right-to-left) so their ends line up in the column. With no page,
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
    /// When the list font is taller than the marker, the marker moves down by half the difference
    /// to center it. Example: font size 12 and marker height 8 shift y by 2. It always returns
    /// true.
    /// </summary>
    private bool DrawMarker(PdfListBase list, PdfListItem li, PdfStringLayoutResult res, float y, float x)
    {
        if (list.Font != null && res != null && list.Font.Size > res.m_actualSize.Height)
        {
            y += list.Font.Size / 2 - res.m_actualSize.Height / 2;
            res.m_actualSize.Height += y;
        }

        if (list is PdfSortedList)
            DrawOrderedMarker(list, res, li, x, y);
        else
            DrawUnorderedMarker(list, res, li, x, y);

        return true;
    }

    /// <summary>
    /// Draws the marker ending at x. Image and template markers with no layout result are drawn as
    /// a font-size square. The return value is always null.
    /// </summary>
    private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult res, PdfListItem li, float x, float y)
    {
        PdfList unorderedList = list as PdfList;
        PdfMarker marker = unorderedList.Marker;
        PdfFontBase font = GetMarkerFont(marker, li);
        PdfPen pen = GetMarkerPen(marker, li);
        PdfBrush brush = GetMarkerBrush(marker, li);
        PdfStringFormat strFormat = GetMarkerStringFormat(marker, li);

        if (res != null)
        {
            // x is the marker's right edge, so the marker starts its own width to the left.
            PointF location = new PointF(x - res.ActualSize.Width, y);
            marker.Size = res.ActualSize;

            if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
            {
                RectangleF rect = new RectangleF(location, res.ActualSize);
                m_canvas.DrawStringLayoutResult(res, font, pen, brush, rect, strFormat);
            }
            else
            {
                marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                marker.Draw(m_canvas, location, brush, pen);
            }
        }
        else
        {
            marker.Size = new SizeF(font.Size, font.Size);
            PointF location = new PointF(x - font.Size, y);
            marker.Draw(m_canvas, location, brush, pen);
        }

        return null;
    }

    private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult res, PdfListItem li, float x, float y)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        PdfFontBase font = GetMarkerFont(marker, li);
        PdfStringFormat strFormat = GetMarkerStringFormat(marker, li);
        PdfPen pen = GetMarkerPen(marker, li);
        PdfBrush brush = GetMarkerBrush(marker, li);

        // The drawing rectangle spans the whole marker column ending at x, and the alignment
        // chosen by GetMarkerStringFormat places the number inside it.
        PointF location = new PointF(x - m_markerMaxWidth, y);
        RectangleF rect = new RectangleF(location, res.ActualSize);
        rect.Width = m_markerMaxWidth;

        strFormat = GetMarkerStringFormat(marker, strFormat);
        m_canvas.DrawStringLayoutResult(res, font, pen, brush, rect, strFormat);

        return res;
    }

    /// <summary>
    /// Falls back from marker font to item font to current font, then stores the choice on the
    /// marker. After the first call marker.Font is non-null, so later items reuse that font.
    /// </summary>
    private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem li)
    {
        PdfFontBase font = marker.Font;

        if (marker.Font == null)
        {
            font = li.Font;

            if (li.Font == null)
                font = m_font;
        }

        marker.Font = font;
        return font;
    }

    /// <summary>
    /// Same marker, item, current fallback as the font, but nothing is stored on the marker.
    /// </summary>
    private PdfStringFormat GetMarkerStringFormat(PdfMarkerBase marker, PdfListItem li)
    {
        PdfStringFormat format = marker.StringFormat;

        if (marker.StringFormat == null)
        {
            format = li.StringFormat;

            if (li.StringFormat == null)
                format = m_strFormat;
        }

        return format;
    }

    /// <summary>
    /// Pen fallback from marker to item to current pen, without changing the marker.
    /// </summary>
    private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem li)
    {
        PdfPen pen = marker.Pen;

        if (marker.Pen == null)
        {
            pen = li.Pen;

            if (li.Pen == null)
                pen = m_pen;
        }

        return pen;
    }

    /// <summary>
    /// Brush fallback from marker to item to current brush, without changing the marker.
    /// </summary>
    private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem li)
    {
        PdfBrush brush = marker.Brush;

        if (marker.Brush == null)
        {
            brush = li.Brush;

            if (li.Brush == null)
                brush = m_brush;
        }

        return brush;
    }

    #endregion
}
