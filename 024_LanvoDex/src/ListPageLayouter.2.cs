/*
 * Lays out a PDF list's items and markers on a canvas and continues them across pages when they
 * overflow. The drawing entry points wrap a point or rectangle in one-page layout parameters and
 * pass them to the inherited Layout. The LayoutPages override runs the page loop. Each pass calls
 * LayoutOnPage, which walks items depth-first with an explicit stack of ListNestingState rather
 * than recursion, and DrawItem measures and draws each item's text and marker. Fields such as
 * currentList, currentIndex, indentWidth, availableSize and the inherited brush, pen, font and
 * format keep the walk's position between pages, while ListItemLayoutState carries the unplaced
 * text and marker of an item split by a page break.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Lists;

/// <summary>
/// Lays out PDF lists on one or more pages.
/// </summary>
internal class ListPageLayouter : ElementLayouter
{
    #region Fields

    /// <summary>
    /// Target of all drawing; LayoutPages replaces it with the page's canvas whenever a page is
    /// present.
    /// </summary>
    private PdfCanvas canvas;
    /// <summary>
    /// Set by LayoutOnPage once the root list and every nested sublist are exhausted; the page loop
    /// in LayoutPages runs while it is false.
    /// </summary>
    private bool pendingPageBreak;
    /// <summary>
    /// List whose items are being walked now; it moves to a sublist when descending and is restored
    /// from savedStates when that sublist ends.
    /// </summary>
    private PdfListBase currentList;
    /// <summary>
    /// One entry per enclosing list level, the top being the direct parent of currentList; it also
    /// supplies parent numbers for hierarchical ordered markers.
    /// </summary>
    private Stack<ListNestingState> savedStates;
    /// <summary>
    /// Position inside currentList; it survives between pages so a page break resumes at the same
    /// item.
    /// </summary>
    private int currentIndex;
    /// <summary>
    /// Sum of the Indent values of every level from the root down to currentList; it is the x
    /// offset of the marker column.
    /// </summary>
    private float indentWidth;
    /// <summary>
    /// Total item height laid out on the final page, set only when the walk completes.
    /// </summary>
    private float contentHeight;
    /// <summary>
    /// Area on the current page; DrawItem sets its Y to 0 on a page break so continuation pages
    /// start at the top.
    /// </summary>
    private RectangleF layoutBounds;
    private PdfPageBase currentPage;
    /// <summary>
    /// Width is layoutBounds width minus indentWidth; DrawItem reduces the height by each previous
    /// item's height as the page fills.
    /// </summary>
    private SizeF availableSize;
    /// <summary>
    /// Cleared the first time the begin-page event is raised; while still true, PaginateBounds may
    /// replace the bounds of continuation pages.
    /// </summary>
    private bool isFirstPage;
    /// <summary>
    /// Together with pen, font and stringFormat, this holds the values inherited down the list
    /// chain; they are saved with each nesting level and restored on the way back up.
    /// </summary>
    private PdfBrush brush;
    private PdfPen pen;
    private PdfFontBase font;
    private PdfStringFormat stringFormat;
    /// <summary>
    /// Widest marker of the current ordered list, so every number of that list is drawn in one
    /// fixed-width column.
    /// </summary>
    private float markerWidth;

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ListPageLayouter"/> class.
    /// </summary>
    /// <param name="element">The element.</param>
    public ListPageLayouter(PdfListBase element)
        : base(element)
    {
        savedStates = new Stack<ListNestingState>();
        isFirstPage = true;
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Gets the list being laid out.
    /// </summary>
    public PdfListBase CurrentList
    {
        get
        {
            // Item and page events are always raised through this property, even while currentList
            // points at a sublist.
            return Element as PdfListBase;
        }
    }

    #endregion Properties

    #region Implements

    /// <summary>
    /// Draws the element on the specified graphics context.
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="x">The x.</param>
    /// <param name="y">The y.</param>
    public void DrawList(PdfCanvas canvas, float x, float y)
    {
        PointF point = new PointF(x, y);
        // An empty size means no explicit size; LayoutPages fills it from the page's client area
        // only when the parameters carry a page.
        RectangleF bounds = new RectangleF(point, SizeF.Empty);
        this.DrawListInBounds(canvas, bounds);
    }

    /// <summary>
    /// Draws the element on the specified graphics context.
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="point">The point.</param>
    public void DrawListAt(PdfCanvas canvas, PointF point)
    {
        RectangleF bounds = new RectangleF(point, SizeF.Empty);
        this.DrawListInBounds(canvas, bounds);
    }

    /// <summary>
    /// Draws the element on the specified graphics context.
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="bounds">The bounds.</param>
    public void DrawListInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        // Stored before layout so DrawItem and the marker drawers have a target when no page
        // supplies its own canvas.
        this.canvas = canvas;
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        param.Format = new PdfTextLayout();
        // OnePage makes LayoutPages leave its loop after the first pass, so drawing directly on a
        // canvas never creates new pages.
        param.Format.Layout = PdfLayoutType.OnePage;

        this.Layout(param);
    }

    #endregion Implements

    #region Overrides

    /// <summary>
    /// Lays out the list page by page.
    /// </summary>
    /// <param name="param">The PdfLayoutParams object.</param>
    /// <returns>Result of the layout.</returns>
    protected override PdfLayoutResult LayoutPages(PdfLayoutParams param)
    {
        currentPage = param.Page;
        layoutBounds = param.Bounds;
        RectangleF bounds = param.Bounds;

        // With no explicit size, the area runs from the origin to the page edge; for a 500×700
        // client area and origin (50, 100) the size becomes 450×600.
        if (bounds.Size == SizeF.Empty && currentPage != null)
        {
            //Get page default size
            layoutBounds.Size = currentPage.GetClientSize();
            layoutBounds.Width -= layoutBounds.X;
            layoutBounds.Height -= layoutBounds.Y;
        }

        if (currentPage != null)
        {
            // A page's canvas takes precedence over any canvas stored by the Draw methods.
            canvas = currentPage.Canvas;
        }

        ListItemLayoutState state = new ListItemLayoutState();
        state.IsPageBreak = false;
        state.Y = layoutBounds.Y;
        currentList = CurrentList;
        indentWidth = CurrentList.Indent;
        // Copies only the root list's non-null brush, pen, font and format; the fallbacks below
        // cover a missing brush or font, while pen and format may remain null.
        SetCurrentParameters(CurrentList);

        if (CurrentList.Brush == null)
        {
            brush = PdfBrushes.Black;
        }

        if (CurrentList.Font == null)
        {
            font = PdfNewDocument.DefaultFont;
        }

        if (currentList is PdfSortedList)
        {
            // The marker column width must be known before the first item, because DrawItem
            // positions every ordered marker and its text against it.
            markerWidth = GetMarkerMaxWidth(currentList as PdfSortedList, savedStates);
        }

        bool onePage = param.Format.Layout == PdfLayoutType.OnePage;

        // Each pass lays out one page; the loop ends when LayoutOnPage reports completion, on
        // one-page layout, or on a cancel from either page event.
        while (!pendingPageBreak)
        {
            // The begin-page handler may cancel this page and may replace layoutBounds; Y is
            // reread afterwards so a replaced origin is honoured.
            bool cancel = CallLayoutArgsBegin(layoutBounds, currentPage, currentList);
            state.Y = layoutBounds.Y;
            ListEndPageLayoutEventArgs endPageArgs = null;

            if (!cancel)
            {
                // LayoutOnPage either finishes the list, setting pendingPageBreak, or returns
                // early with state.IsPageBreak and the split item's remainders.
                state = LayoutOnPage(state);
                endPageArgs = CallLayoutArgsEnd(layoutBounds, currentPage, currentList);
                cancel = endPageArgs != null && endPageArgs.Cancel;
            }

            // Stops even when items remain, so one-page layout or a cancelled page leaves the rest
            // of the list undrawn.
            if (onePage || cancel)
            {
                break;
            }

            // With no page there is nothing to advance to, so the loop repeats on the same canvas
            // and bounds; a finished layout also lands here and ends through the loop condition.
            if (currentPage == null || pendingPageBreak)
            {
                continue;
            }

            // A next page supplied by the end-page handler takes precedence over creating one.
            if (endPageArgs != null && endPageArgs.NextPage != null)
            {
                currentPage = endPageArgs.NextPage;
            }
            else
            {
                currentPage = NewPage(currentPage);
            }

            canvas = currentPage.Canvas;

            // The size is recomputed only when the caller gave none; layoutBounds.Y was already
            // reset to 0 by DrawItem, so the full client height is used.
            if (param.Bounds.Size == SizeF.Empty)
            {
                layoutBounds.Size = currentPage.GetClientSize();
                layoutBounds.Width -= layoutBounds.X;
                layoutBounds.Height -= layoutBounds.Y;
            }

            // PaginateBounds applies only while the begin-page event has never fired, because
            // CallLayoutArgsBegin clears isFirstPage.
            if (param.Format != null && param.Format.UsePaginateBounds && isFirstPage)
            {
                layoutBounds = param.Format.PaginateBounds;
            }
        }

        // Also empties levels left open when the loop ended early through a cancel or one-page
        // layout.
        savedStates.Clear();
        // The result height is contentHeight, which is the height on the last page only, not the
        // whole list.
        RectangleF finalRect = new RectangleF(layoutBounds.X, state.Y, layoutBounds.Width, contentHeight);
        return new PdfLayoutResult(currentPage, finalRect);
    }

    #endregion Overrides

    #region Helpers

    /// <summary>
    /// Gets the widest marker of the sorted list.
    /// </summary>
    private float GetMarkerMaxWidth(PdfSortedList list, Stack<ListNestingState> states)
    {
        // Starts at -1, so a list with no items yields -1.
        float width = -1f;

        for (int i = 0; i < list.Items.Count; i++)
        {
            // Measures each item's full marker text against the available width, numbering from
            // the marker's StartNumber upward; measureOnly keeps the column width and alignment
            // out of the measurement.
            PdfStringLayoutResult result = CreateOrderedMarkerResult(list, list.Items[i],
                i + list.Marker.StartNumber, states, true);

            if (width < result.ActualSize.Width)
            {
                width = result.ActualSize.Width;
            }
        }

        return width;
    }

    /// <summary>
    /// Lays out the list items on the current page.
    /// </summary>
    private ListItemLayoutState LayoutOnPage(ListItemLayoutState state)
    {
        // itemHeight and y are handed to DrawItem by ref; DrawItem places each item at height + y,
        // so with y = 100 and a 14-high first item, the next item starts at 114.
        float itemHeight = 0f;
        float totalHeight = 0f;
        float y = layoutBounds.Y;
        float x = layoutBounds.X;
        availableSize = layoutBounds.Size;
        // The cumulative indent is taken off before any item, and the width is adjusted again as
        // sublists are entered and left.
        availableSize.Width -= indentWidth;

        while (true)
        {
            // Reaching the end of currentList means either the whole root list is done or a
            // sublist ends and its parent resumes.
            if (currentIndex >= currentList.Items.Count)
            {
                if (savedStates.Count == 0)
                {
                    contentHeight = totalHeight;
                    pendingPageBreak = true;
                    return state;
                }

                // Resumes with the parent's item after the one that owned the sublist; the indent
                // is removed using the sublist's own Indent, so this must happen before
                // currentList is replaced.
                ListNestingState saved = savedStates.Pop();
                currentIndex = saved.Index + 1;
                indentWidth -= currentList.Indent;
                availableSize.Width += currentList.Indent;
                markerWidth = saved.MarkerWidth;
                brush = saved.Brush;
                pen = saved.Pen;
                font = saved.Font;
                stringFormat = saved.StringFormat;
                currentList = saved.List;
                continue;
            }

            PdfListItem item = currentList.Items[currentIndex];

            // Skipped while resuming a split item, so each item raises its begin event only once;
            // the end event is raised only after the item finishes without a page break.
            if (currentPage != null && !state.IsPageBreak)
            {
                BeginItemLayout(item, currentPage);
            }

            DrawItem(ref state, x, currentList, currentIndex, indentWidth, savedStates, item,
                ref itemHeight, ref y);
            totalHeight += itemHeight;

            // Returns without advancing currentIndex, so the next page redraws the same item from
            // the remainders kept in state.
            if (state.IsPageBreak)
            {
                return state;
            }

            if (currentPage != null)
            {
                EndItemLayout(item, currentPage);
            }

            // Reset so the next item draws its own marker.
            state.IsMarkerDrawn = false;

            // Descends only into non-empty sublists. For an ordered parent, CurrentIndex is set
            // first so GetNumber returns this item's number, which is stored for hierarchical
            // child markers.
            if (item.SubList != null && item.SubList.Items.Count > 0)
            {
                if (currentList is PdfSortedList)
                {
                    PdfSortedList sortedList = currentList as PdfSortedList;
                    sortedList.Marker.CurrentIndex = currentIndex;
                    ListNestingState nestingState = new ListNestingState(currentList, currentIndex,
                        sortedList.Marker.GetNumber());
                    nestingState.Brush = brush;
                    nestingState.Font = font;
                    nestingState.StringFormat = stringFormat;
                    nestingState.Pen = pen;
                    nestingState.MarkerWidth = markerWidth;
                    savedStates.Push(nestingState);
                }
                else
                {
                    ListNestingState nestingState = new ListNestingState(currentList, currentIndex);
                    nestingState.Brush = brush;
                    nestingState.Font = font;
                    nestingState.StringFormat = stringFormat;
                    nestingState.Pen = pen;
                    savedStates.Push(nestingState);
                }

                currentList = item.SubList;

                if (currentList is PdfSortedList)
                {
                    markerWidth = GetMarkerMaxWidth(currentList as PdfSortedList, savedStates);
                }

                // Set to -1 because the increment at the end of the loop brings it to the
                // sublist's first item.
                currentIndex = -1;
                indentWidth += currentList.Indent;
                availableSize.Width -= currentList.Indent;
                // The item's non-null values are applied first and the sublist's afterwards, so
                // the sublist's own settings win over those of the item that owns it.
                SetCurrentParameters(item);
                SetCurrentParameters(currentList);
            }

            currentIndex++;
        }
    }

    /// <summary>
    /// Draws the list item with its marker.
    /// </summary>
    private void DrawItem(ref ListItemLayoutState state, float x, PdfListBase list, int index,
        float indent, Stack<ListNestingState> states, PdfListItem item,
        ref float height, ref float y)
    {
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult textResult = null;
        float textIndent = list.TextIndent;
        // Starts directly below the previous item: the previous item's top plus its height.
        float posY = height + y;
        // Starts at the indent; the marker width is added below, so posX ends at the marker's
        // right edge, which is where the text indent begins.
        float posX = indent + x;
        float textHeight = 0f;
        float markerHeight = 0f;
        SizeF textSize = availableSize;
        string text = item.Text;
        string markerText = null;

        // Each item-level value overrides the inherited one for this item only, without changing
        // the fields.
        PdfBrush itemBrush = brush;
        if (item.Brush != null)
        {
            itemBrush = item.Brush;
        }

        PdfPen itemPen = pen;
        if (item.Pen != null)
        {
            itemPen = item.Pen;
        }

        PdfFontBase itemFont = font;
        if (item.Font != null)
        {
            itemFont = item.Font;
        }

        PdfStringFormat format = stringFormat;
        if (item.StringFormat != null)
        {
            format = item.StringFormat;
        }

        // Throws only when laying out on a page; without a page, a too-narrow area is laid out
        // anyway.
        if (availableSize.Width <= 0f || availableSize.Width < itemFont.Size)
        {
            if (currentPage != null)
            {
                throw new Exception("There is not enough space to draw the list item.");
            }
        }

        // Remaining page height shrinks by the previous item's height; with 600 available and
        // 14-high items it goes 600, 586, 572 and so on.
        availableSize.Height -= height;

        PdfMarkerBase marker = null;
        // Any list that is not a PdfList is treated as a PdfSortedList.
        if (list is PdfList)
        {
            marker = (list as PdfList).Marker;
        }
        else
        {
            marker = (list as PdfSortedList).Marker;
        }

        // When resuming a split item, only the unplaced parts of its text and marker are laid out.
        if (state.IsPageBreak)
        {
            text = state.ItemText;
            markerText = state.MarkerText;
        }

        bool fits = true;

        // A leftover custom-string marker from a split item is laid out again from its remainder.
        if (markerText != null && marker is PdfMarker
            && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item),
                GetMarkerFormat(marker, item), availableSize);
            posX += markerResult.ActualSize.Width;
            state.MarkerWidth = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            fits = true;
        }
        else
        {
            // The result is null for image and template unordered markers, which have no text
            // layout.
            markerResult = CreateMarkerResult(index, list, states, item);

            if (markerResult != null)
            {
                if (list is PdfSortedList)
                {
                    // Ordered markers use the shared column width so the text of every item starts
                    // at the same x.
                    posX += markerWidth;
                    state.MarkerWidth = markerWidth;
                }
                else
                {
                    posX += markerResult.ActualSize.Width;
                    state.MarkerWidth = markerResult.ActualSize.Width;
                }

                markerHeight = markerResult.ActualSize.Height;

                if (currentPage != null)
                {
                    // The marker must fit strictly within the remaining height on a page.
                    fits = markerHeight < availableSize.Height;
                }

                // An Empty marker layout result also counts as not fitting.
                if (markerResult.Empty)
                {
                    fits = false;
                }
            }
            else
            {
                // For image and template markers, CreateUnorderedMarkerResult has already set Size
                // to a square of the marker font size.
                PdfMarker unorderedMarker = marker as PdfMarker;
                posX += unorderedMarker.Size.Width;
                state.MarkerWidth = unorderedMarker.Size.Width;
                markerHeight = unorderedMarker.Size.Height;

                if (currentPage != null)
                {
                    fits = markerHeight < availableSize.Height;
                }
            }
        }

        // markerText is null except when resuming a split item, so for a fresh item the height
        // checks above never stop its text from being laid out.
        if (IsEmptyText(markerText))
        {
            fits = true;
        }

        if (text != null && fits)
        {
            // The text width loses the marker width and a text indent; the item's own TextIndent
            // replaces the list's when it is non-zero.
            textSize = availableSize;
            textSize.Width -= state.MarkerWidth;

            if (item.TextIndent != 0f)
            {
                textSize.Width -= item.TextIndent;
            }
            else
            {
                textSize.Width -= textIndent;
            }

            if (textSize.Width <= 0f || textSize.Width < itemFont.Size)
            {
                if (currentPage != null)
                {
                    throw new Exception("There is not enough space to draw the list item.");
                }
            }

            float textX = posX;

            // Right-to-left text moves left by the marker width, and also by the indent when it is
            // right- or center-aligned.
            if (marker.RightToLeft)
            {
                textX -= state.MarkerWidth;

                if (format != null && (format.Alignment == PdfTextAlignment.Right
                    || format.Alignment == PdfTextAlignment.Center))
                {
                    textX -= indent;
                }
            }
            else if (item.TextIndent != 0f)
            {
                textX += item.TextIndent;
            }
            else
            {
                textX += textIndent;
            }

            // Without a page, the text is forced to left alignment on a clone, leaving the shared
            // format unchanged.
            if (currentPage == null && format != null)
            {
                format = (PdfStringFormat)format.Clone();
                format.Alignment = PdfTextAlignment.Left;
            }

            // Lays out within the remaining area; whatever does not fit comes back as the
            // Remainder and continues on the next page.
            textResult = layouter.Layout(text, itemFont, format, textSize);
            RectangleF textBounds = new RectangleF(textX, posY, textSize.Width, textSize.Height);
            canvas.DrawStringLayoutResult(textResult, itemFont, itemPen, itemBrush, textBounds, format);
            // Recording the item's top here makes the next item's posY equal this top plus the
            // height computed below.
            y = posY;
            textHeight = textResult.ActualSize.Height;
        }

        // The item is as tall as the taller of its text and its marker.
        height = textHeight < markerHeight ? markerHeight : textHeight;

        // A split happens when text or marker text is left over, or when the marker did not fit.
        if ((textResult != null && !IsEmptyText(textResult.Remainder))
            || (markerResult != null && !IsEmptyText(markerResult.Remainder))
            || !fits)
        {
            // Zeroing y and height makes the continuation start at posY 0 on the next page.
            y = 0f;
            height = 0f;

            if (textResult != null)
            {
                state.ItemText = textResult.Remainder;

                // If the whole text is left over, nothing was placed on this page, so fits becomes
                // false and the marker waits for the next page too.
                if (textResult.Remainder == item.Text)
                {
                    fits = false;
                }
            }
            else if (fits)
            {
                // With no text laid out, the whole text moves to the next page unless nothing is
                // pending.
                state.ItemText = null;
            }
            else
            {
                state.ItemText = item.Text;
            }

            state.MarkerText = markerResult != null ? markerResult.Remainder : null;
            state.IsPageBreak = true;
            state.Y = 0f;
            // Layout on the next page starts at the top.
            layoutBounds.Y = 0f;
        }
        else
        {
            state.IsPageBreak = false;
        }

        if (textResult != null)
        {
            // MarkerX is the x of the marker's right edge, since both marker drawers subtract the
            // marker width from it.
            state.MarkerX = posX;

            if (format != null)
            {
                switch (format.Alignment)
                {
                    case PdfTextAlignment.Center:
                        // Moves the marker next to the aligned text: with posX 100, a 300 width
                        // and 100-wide text, Center gives 200 and Right gives 300.
                        state.MarkerX = posX + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
                        break;
                    case PdfTextAlignment.Right:
                        state.MarkerX = posX + textSize.Width - textResult.ActualSize.Width;
                        break;
                }
            }

            // For right-to-left text, the marker moves past the text's far end, plus the text
            // indent, minus the indent for right or center alignment.
            if (marker.RightToLeft)
            {
                state.MarkerX += textResult.ActualSize.Width;

                if (item.TextIndent != 0f)
                {
                    state.MarkerX += item.TextIndent;
                }
                else
                {
                    state.MarkerX += textIndent;
                }

                if (format != null && (format.Alignment == PdfTextAlignment.Right
                    || format.Alignment == PdfTextAlignment.Center))
                {
                    state.MarkerX -= indent;
                }
            }
        }

        // Custom-string markers are drawn whenever a layout result exists, even across a split;
        // the return skips the fit check below.
        if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                DrawMarker(list, item, markerResult, posY, state.MarkerX);
                state.IsMarkerDrawn = true;
                state.MarkerWidth = markerResult.ActualSize.Width;
            }
            return;
        }

        // Other markers are drawn once per item and only when they fit; IsMarkerDrawn keeps a
        // resumed item from drawing its marker again.
        if (fits && !state.IsMarkerDrawn)
        {
            state.IsMarkerDrawn = DrawMarker(list, item, markerResult, posY, state.MarkerX);

            if (list is PdfSortedList)
            {
                state.MarkerWidth = markerResult.ActualSize.Width;
            }
            else
            {
                state.MarkerWidth = (marker as PdfMarker).Size.Width;
            }
        }
    }

    /// <summary>
    /// Treats null and the empty string alike as empty.
    /// </summary>
    private static bool IsEmptyText(string text)
    {
        if (text != null)
        {
            return text == string.Empty;
        }
        return true;
    }

    private void BeginItemLayout(PdfListItem item, PdfPageBase page)
    {
        BeginItemLayoutEventArgs args =
            new BeginItemLayoutEventArgs(item, page);
        CurrentList.OnBeginItemLayout(args);
    }

    private void EndItemLayout(PdfListItem item, PdfPageBase page)
    {
        EndItemLayoutEventArgs args =
            new EndItemLayoutEventArgs(item, page);
        CurrentList.OnEndItemLayout(args);
    }

    #region Page Manipulation

    /// <summary>
    /// Invokes end listpage(s) layout event
    /// </summary>
    /// <param name="bounds"></param>
    /// <param name="page"></param>
    /// <param name="element"></param>
    /// <returns>The event arguments, or null when the event isn't raised.</returns>
    private ListEndPageLayoutEventArgs CallLayoutArgsEnd
        (RectangleF bounds,
        PdfPageBase page, PdfListBase element)
    {
        // Returns null when the end-page event is disabled or there is no page, which leaves
        // LayoutPages to create the next page itself.
        ListEndPageLayoutEventArgs ret = null;
        if (CurrentList.RaiseEndPageLayout)
        {
            if (page != null)
            {
                PdfLayoutResult results = new PdfLayoutResult(page, bounds);
                ret = new ListEndPageLayoutEventArgs(results, element);
                CurrentList.OnEndPageLayout(ret);
            }
        }

        return ret;
    }

    /// <summary>
    /// Invokes begin listpage(s) layout event
    /// </summary>
    /// <param name="bounds"></param>
    /// <param name="page"></param>
    /// <param name="element"></param>
    /// <returns>True if the layout was cancelled.</returns>
    private bool CallLayoutArgsBegin
        (RectangleF bounds,
        PdfPageBase page, PdfListBase element)
    {
        // The begin-page handler may cancel the page and may change the bounds, which are adopted
        // as the new layoutBounds.
        bool ret = false;
        if (CurrentList.RaiseBeginPageLayout)
        {
            if (page != null)
            {
                ListBeginPageLayoutEventArgs args =
                    new ListBeginPageLayoutEventArgs(bounds, page, element);
                CurrentList.OnBeginPageLayout(args);
                ret = args.Cancel;
                layoutBounds = args.Bounds;
                isFirstPage = false;
            }
        }

        return ret;
    }

    #endregion Page Manipulation

    #region Marker Objects. PdfMarker And PdfOrderedMarker

    /// <summary>
    /// Creates the layout of the item's marker.
    /// </summary>
    private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase list,
        Stack<ListNestingState> states, PdfListItem item)
    {
        PdfStringLayoutResult result = null;

        if (list is PdfSortedList)
        {
            result = CreateOrderedMarkerResult(list, item, index, states, false);
        }
        else
        {
            SizeF markerSize = SizeF.Empty;
            // The size written through markerSize is discarded here; later code reads the marker's
            // Size instead.
            result = CreateUnorderedMarkerResult(list, item, ref markerSize);
        }

        return result;
    }

    /// <summary>
    /// Creates the layout of the unordered marker.
    /// </summary>
    private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase list, PdfListItem item,
        ref SizeF markerSize)
    {
        // Assumes the list is a PdfList.
        PdfMarker marker = (list as PdfList).Marker;
        PdfStringLayoutResult result = null;
        PdfFontBase markerFont = GetMarkerFont(marker, item);
        PdfStringFormat markerFormat = GetMarkerFormat(marker, item);
        PdfStringLayouter layouter = new PdfStringLayouter();

        switch (marker.Style)
        {
            case PdfUnorderedMarkerStyle.CustomString:
                // The custom string is measured against the whole available area.
                result = layouter.Layout(marker.Text, markerFont, markerFormat, availableSize);
                break;
            case PdfUnorderedMarkerStyle.CustomImage:
            case PdfUnorderedMarkerStyle.CustomTemplate:
                // Image and template markers get a square as wide as the font size and return a
                // null result.
                markerSize = new SizeF(markerFont.Size, markerFont.Size);
                marker.Size = markerSize;
                break;
            default:
                // Built-in styles are drawn as a ZapfDingbats glyph at the marker font size.
                PdfFont symbolFont = new PdfFont(PdfFontFamily.ZapfDingbats, markerFont.Size);
                result = layouter.Layout(marker.GetStyledText(), symbolFont, null, availableSize);
                // Size is recorded before the pen padding, so it excludes the outline: a 10×10
                // glyph with a 1-wide pen gives a 12×12 result but a Size of 10×10.
                marker.Size = result.ActualSize;

                if (marker.Pen != null)
                {
                    result.m_actualSize = new SizeF(
                        result.ActualSize.Width + 2f * marker.Pen.Width,
                        result.ActualSize.Height + 2f * marker.Pen.Width);
                }
                break;
        }

        return result;
    }

    /// <summary>
    /// Creates the layout of the ordered marker.
    /// </summary>
    private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list, PdfListItem item,
        int index, Stack<ListNestingState> states, bool measureOnly)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        // Sets CurrentIndex on the shared marker as a side effect, and GetNumber formats the
        // number from it.
        marker.CurrentIndex = index;
        string text = string.Empty;

        if (sortedList.Marker.Style != PdfNumberStyle.None)
        {
            // With the None style the marker text stays empty, suffix included.
            text = sortedList.Marker.GetNumber() + sortedList.Marker.Suffix;
        }

        if (sortedList.MarkerHierarchy)
        {
            // ToArray on a Stack lists the nearest parent first, so each parent's number is
            // prepended outward; for example child text 3) under parents 2 and 1 with a dot
            // delimiter becomes 1.2.3).
            ListNestingState[] parents = states.ToArray();

            for (int i = 0; i < parents.Length; i++)
            {
                ListNestingState parent = parents[i];
                sortedList = parent.List as PdfSortedList;

                // The chain stops at an unordered parent or one with no number style.
                if (sortedList == null || sortedList.Marker.Style == PdfNumberStyle.None)
                {
                    break;
                }

                marker = sortedList.Marker;
                text = parent.Number + marker.Delimiter + text;

                // A parent without MarkerHierarchy still adds its own number but ends the chain.
                if (!sortedList.MarkerHierarchy)
                {
                    break;
                }
            }
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        // sortedList and marker were reused for the parents, so they are reset to the item's own
        // list.
        sortedList = list as PdfSortedList;
        marker = sortedList.Marker;
        PdfFontBase markerFont = GetMarkerFont(marker, item);
        PdfStringFormat markerFormat = GetMarkerFormat(marker, item);
        SizeF size = new SizeF(availableSize.Width, availableSize.Height);

        // Measuring uses the full available width; drawing confines the text to the marker column
        // and applies marker alignment.
        if (!measureOnly)
        {
            size.Width = markerWidth;
            markerFormat = SetMarkerStringFormat(marker, markerFormat);
        }

        return layouter.Layout(text, markerFont, markerFormat, size);
    }

    /// <summary>
    /// Sets the alignment of the ordered marker.
    /// </summary>
    private PdfStringFormat SetMarkerStringFormat(PdfOrderedMarker marker, PdfStringFormat format)
    {
        if (format != null)
        {
            // Cloned so changing the alignment never alters a format shared with the list or item.
            format = (PdfStringFormat)format.Clone();
        }
        else
        {
            format = new PdfStringFormat();
        }

        if (marker.StringFormat == null)
        {
            // Without a marker format of its own, numbers align right in the column so they end
            // next to the text, or left for right-to-left markers.
            format.Alignment = PdfTextAlignment.Right;

            if (marker.RightToLeft)
            {
                format.Alignment = PdfTextAlignment.Left;
            }
        }

        // Without a page, left alignment always overrides, matching the text format in DrawItem.
        if (currentPage == null && format != null)
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }

        return format;
    }

    /// <summary>
    /// Draws the marker of the item.
    /// </summary>
    private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult,
        float y, float x)
    {
        // Centers the marker on the list font size when the font is taller; with font size 20 and
        // a 12-high marker, y moves down by 4.
        if (list.Font != null && markerResult != null
            && list.Font.Size > markerResult.m_actualSize.Height)
        {
            y += list.Font.Size / 2f - markerResult.m_actualSize.Height / 2f;
            markerResult.m_actualSize.Height += y;
        }

        if (list is PdfSortedList)
        {
            DrawOrderedMarker(list, markerResult, item, x, y);
        }
        else
        {
            DrawUnorderedMarker(list, markerResult, item, x, y);
        }

        // Always reports the marker as drawn.
        return true;
    }

    /// <summary>
    /// Draws the unordered marker.
    /// </summary>
    private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list,
        PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
    {
        PdfList unorderedList = list as PdfList;
        PdfMarker marker = unorderedList.Marker;
        PdfFontBase markerFont = GetMarkerFont(marker, item);
        PdfPen markerPen = GetMarkerPen(marker, item);
        PdfBrush markerBrush = GetMarkerBrush(marker, item);
        PdfStringFormat markerFormat = GetMarkerFormat(marker, item);

        if (markerResult != null)
        {
            // The marker ends at x, so its left edge is x minus the marker width.
            PointF location = new PointF(x - markerResult.ActualSize.Width, y);
            marker.Size = markerResult.ActualSize;

            if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
            {
                RectangleF markerBounds = new RectangleF(location, markerResult.ActualSize);
                canvas.DrawStringLayoutResult(markerResult, markerFont, markerPen, markerBrush,
                    markerBounds, markerFormat);
            }
            else
            {
                // Glyph styles are drawn by the marker itself with a ZapfDingbats font at the
                // marker font size.
                marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, markerFont.Size);
                marker.Draw(canvas, location, markerBrush, markerPen);
            }
        }
        else
        {
            // With no layout result, as for image and template markers, a square as wide as the
            // font size is drawn to the left of x.
            marker.Size = new SizeF(markerFont.Size, markerFont.Size);
            PointF location = new PointF(x - markerFont.Size, y);
            marker.Draw(canvas, location, markerBrush, markerPen);
        }

        // Always returns null.
        return null;
    }

    /// <summary>
    /// Draws the ordered marker.
    /// </summary>
    private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list,
        PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        PdfFontBase markerFont = GetMarkerFont(marker, item);
        PdfStringFormat markerFormat = GetMarkerFormat(marker, item);
        PdfPen markerPen = GetMarkerPen(marker, item);
        PdfBrush markerBrush = GetMarkerBrush(marker, item);
        // The box spans the column from x minus markerWidth to x, and SetMarkerStringFormat
        // decides the alignment within it; markerResult must be non-null here.
        PointF location = new PointF(x - markerWidth, y);
        RectangleF markerBounds = new RectangleF(location, markerResult.ActualSize);
        markerBounds.Width = markerWidth;
        markerFormat = SetMarkerStringFormat(marker, markerFormat);
        canvas.DrawStringLayoutResult(markerResult, markerFont, markerPen, markerBrush,
            markerBounds, markerFormat);
        return markerResult;
    }

    #endregion Marker Objects. PdfMarker And PdfOrderedMarker

    #region Other

    /// <summary>
    /// Copies only the non-null values, so anything a list leaves unset is inherited from the level
    /// above.
    /// </summary>
    private void SetCurrentParameters(PdfListBase list)
    {
        if (list.Brush != null)
        {
            brush = list.Brush;
        }

        if (list.Pen != null)
        {
            pen = list.Pen;
        }

        if (list.Font != null)
        {
            font = list.Font;
        }

        if (list.StringFormat != null)
        {
            stringFormat = list.StringFormat;
        }
    }

    /// <summary>
    /// Same rule for an item that owns a sublist, applied before the sublist's own values.
    /// </summary>
    private void SetCurrentParameters(PdfListItem item)
    {
        if (item.Brush != null)
        {
            brush = item.Brush;
        }

        if (item.Pen != null)
        {
            pen = item.Pen;
        }

        if (item.Font != null)
        {
            font = item.Font;
        }

        if (item.StringFormat != null)
        {
            stringFormat = item.StringFormat;
        }
    }

    /// <summary>
    /// Falls back from the marker's font to the item's font, then to the inherited font.
    /// </summary>
    private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
    {
        PdfFontBase markerFont = marker.Font;

        if (markerFont == null)
        {
            markerFont = item.Font;

            if (markerFont == null)
            {
                markerFont = font;
            }
        }

        // Writing the result back means that, once set, the marker keeps this font and later
        // items' own fonts are not consulted.
        marker.Font = markerFont;
        return markerFont;
    }

    /// <summary>
    /// Same fallback chain for the format, without writing the result back to the marker.
    /// </summary>
    private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
    {
        PdfStringFormat markerFormat = marker.StringFormat;

        if (markerFormat == null)
        {
            markerFormat = item.StringFormat;

            if (markerFormat == null)
            {
                markerFormat = stringFormat;
            }
        }

        return markerFormat;
    }

    /// <summary>
    /// Same fallback chain for the pen; the result may still be null.
    /// </summary>
    private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
    {
        PdfPen markerPen = marker.Pen;

        if (markerPen == null)
        {
            markerPen = item.Pen;

            if (markerPen == null)
            {
                markerPen = pen;
            }
        }

        return markerPen;
    }

    /// <summary>
    /// Same fallback chain for the brush.
    /// </summary>
    private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
    {
        PdfBrush markerBrush = marker.Brush;

        if (markerBrush == null)
        {
            markerBrush = item.Brush;

            if (markerBrush == null)
            {
                markerBrush = brush;
            }
        }

        return markerBrush;
    }

    #endregion Other
    #endregion Helpers
}
