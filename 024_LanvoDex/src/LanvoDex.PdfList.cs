/*
 * Lays out a list and its nested sublists onto one page or across several pages, drawing each
 * item's marker and text on a canvas. LayoutContent runs a page loop: it raises the begin-page
 * event, calls LayoutItems to draw as many items as fit, raises the end-page event, then moves to
 * the next page until the items are finished, the layout is one-page, or an event cancels.
 * LayoutItems walks the item tree depth-first with an explicit stack of ListFrame entries. The
 * current list, item index, indent, available size and inherited brush, pen, font and format are
 * kept in fields, so a broken item resumes on the next page. DrawItem measures and draws one item
 * and records any text left over after a break in a LayoutState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using System.Drawing;
using LanvoDex.Lists;
using LanvoDex.General;

/// <summary>
/// Lays out a <see cref="PdfList"/> or <see cref="PdfSortedList"/> object page by page.
/// </summary>
internal partial class PageListLayouter
    : GridLayoutBase
{
    #region Properties

    /// <summary>
    /// Gets the list being laid out.
    /// </summary>
    public PdfListBase CurrentList
    {
        get
        {
            // Returns null when the element given to the base is not a PdfListBase; the layout
            // methods dereference it directly, so the element must be a list.
            return Element as PdfListBase;
        }
    }

    #endregion

    #region Ctor

    public PageListLayouter(PdfListBase list)
        : base(list)
    {
        // The stack holds one frame per open parent list while nested sublists are drawn.
        listStack = new Stack<ListFrame>();
        // Paginate bounds apply to later pages until BeginPageLayout raises its event, which turns
        // this off so bounds chosen by the handler are kept.
        usePaginateBounds = true;
    }

    #endregion

    #region Public_Methods

    /// <summary>
    /// Lays out the list at the specified point.
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="x">The x.</param>
    /// <param name="y">The y.</param>
    public void LayoutAtPoint(PdfCanvas canvas, float x, float y)
    {
        PointF location = new PointF(x, y);
        // An empty size tells LayoutContent to derive width and height from the page's client area
        // when a page is present.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(canvas, bounds);
    }

    /// <summary>
    /// Lays out the list at the specified location.
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="location">The location.</param>
    public void LayoutAtLocation(PdfCanvas canvas, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(canvas, bounds);
    }

    /// <summary>
    /// Lays out the list within the specified bounds.
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="bounds">The bounds.</param>
    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        int stringKey = 16;
        // The canvas is required because without a page LayoutContent keeps drawing to this
        // canvas.
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x003F巤ꔮᜰ㔲⼴꠶", stringKey));
        }
        this.canvas = canvas;
        PdfLayoutParams layoutParams = new PdfLayoutParams()
        {
            Bounds = bounds,
            Format = new PdfTextLayout()
        };
        // OnePage makes the loop in LayoutContent stop after the first pass instead of moving on
        // to further pages.
        layoutParams.Format.Layout = PdfLayoutType.OnePage;
        Layout(layoutParams);
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Entry point from the base layout: sets up page, bounds, canvas and style fields, then
    /// repeats the begin-event, LayoutItems, end-event sequence once per page. Returns the last
    /// page used and a rectangle at the final Y, as wide as the bounds, with the accumulated item
    /// height.
    /// </summary>
    protected override PdfLayoutResult LayoutContent(PdfLayoutParams param)
    {
        currentPage = param.Page;
        currentBounds = param.Bounds;
        RectangleF bounds = param.Bounds;
        // With empty bounds the area runs from the given origin to the page's client edge; for
        // example a client size of 500 by 700 with origin (50, 20) gives 450 by 680.
        if (bounds.Size == SizeF.Empty && currentPage != null)
        {
            currentBounds.Size = currentPage.GetClientSize();
            currentBounds.Width -= currentBounds.X;
            currentBounds.Height -= currentBounds.Y;
        }
        if (currentPage != null)
        {
            // Drawing targets the page canvas, replacing the one passed to LayoutInBounds.
            canvas = currentPage.Canvas;
        }

        LayoutState state = new LayoutState();
        state.IsBroken = false;
        state.Y = currentBounds.Y;
        curList = CurrentList;
        indent = CurrentList.Indent;
        // The list style seeds the current brush, pen, font and format; black and the document
        // default font fill in where the list sets none, since DrawItem reads the font size for
        // every item.
        ApplyListStyle(CurrentList);
        if (CurrentList.Brush == null)
        {
            currentBrush = PdfBrushes.Black;
        }
        if (CurrentList.Font == null)
        {
            currentFont = PdfNewDocument.DefaultFont;
        }
        if (curList is PdfSortedList)
        {
            // Sorted lists measure all their markers up front so every number fits one column as
            // wide as the widest marker.
            markerMaxWidth = GetMarkerMaxWidth(curList as PdfSortedList, listStack);
        }
        bool onePage = param.Format.Layout == PdfLayoutType.OnePage;

        while (!finished)
        {
            // A handler may cancel the page or replace its bounds; Y restarts at the top of the
            // current bounds in either case.
            bool cancel = BeginPageLayout(currentBounds, currentPage, curList);
            state.Y = currentBounds.Y;
            ListEndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = LayoutItems(state);
                endArgs = EndPageLayout(currentBounds, currentPage, curList);
                cancel = endArgs != null && endArgs.Cancel;
            }
            // A one-page layout or a cancel ends the loop here even if items remain.
            if (onePage || cancel)
            {
                break;
            }
            // Without a page there is no next page to fetch, so the loop goes straight back to its
            // finished test; the same applies once all items are done.
            if (currentPage == null || finished)
            {
                continue;
            }
            // A next page supplied by the end-page handler takes precedence over the default next
            // page.
            if (endArgs != null && endArgs.NextPage != null)
            {
                currentPage = endArgs.NextPage;
            }
            else
            {
                currentPage = GetNextPage(currentPage);
            }
            canvas = currentPage.Canvas;
            bounds = param.Bounds;
            // Empty bounds are derived again from the new page's client area.
            if (bounds.Size == SizeF.Empty)
            {
                currentBounds.Size = currentPage.GetClientSize();
                currentBounds.Width -= currentBounds.X;
                currentBounds.Height -= currentBounds.Y;
            }
            // Paginate bounds replace the derived area only if no begin-page handler has run.
            if (param.Format != null && param.Format.UsePaginateBounds && usePaginateBounds)
            {
                currentBounds = param.Format.PaginateBounds;
            }
        }

        // Frames left over from a cancelled or one-page pass are discarded before returning.
        listStack.Clear();
        // resultHeight is the total of item heights recorded when LayoutItems reached the end of
        // the tree; state.Y is where the last page's layout left off.
        RectangleF resultBounds = new RectangleF(currentBounds.X, state.Y, currentBounds.Width, resultHeight);
        return new PdfLayoutResult(currentPage, resultBounds);
    }

    #endregion

    #region Implementation

    /// <summary>
    /// Lays out every item's marker text in measure-only mode and returns the widest width found.
    /// Numbers run from the marker's start number, so a list starting at 1 with 12 items measures
    /// markers for 1 through 12. Returns -1 for an empty list.
    /// </summary>
    private float GetMarkerMaxWidth(PdfSortedList list, Stack<ListFrame> stack)
    {
        float width = -1f;
        for (int index = 0; index < list.Items.Count; index++)
        {
            PdfStringLayoutResult result = CreateOrderedMarkerResult(list, list.Items[index], index + list.Marker.StartNumber, stack, true);
            if (width < result.ActualSize.Width)
            {
                width = result.ActualSize.Width;
            }
        }
        return width;
    }

    /// <summary>
    /// Overrides only the style parts the list sets, so unset parts keep the values inherited from
    /// the parent list or item.
    /// </summary>
    private void ApplyListStyle(PdfListBase list)
    {
        if (list.Brush != null)
        {
            currentBrush = list.Brush;
        }
        if (list.Pen != null)
        {
            currentPen = list.Pen;
        }
        if (list.Font != null)
        {
            currentFont = list.Font;
        }
        if (list.StringFormat != null)
        {
            currentFormat = list.StringFormat;
        }
    }

    /// <summary>
    /// Called when entering a sublist, before the sublist's own style, so the sublist inherits from
    /// its parent item while its own settings win.
    /// </summary>
    private void ApplyItemStyle(PdfListItem item)
    {
        if (item.Brush != null)
        {
            currentBrush = item.Brush;
        }
        if (item.Pen != null)
        {
            currentPen = item.Pen;
        }
        if (item.Font != null)
        {
            currentFont = item.Font;
        }
        if (item.StringFormat != null)
        {
            currentFormat = item.StringFormat;
        }
    }

    /// <summary>
    /// Draws items from the saved itemIndex onward, descending into sublists and popping back out,
    /// until DrawItem reports a break or the whole tree is done. itemIndex, curList, indent and the
    /// stack are fields, so a later call for the next page resumes exactly where a break stopped.
    /// </summary>
    private LayoutState LayoutItems(LayoutState state)
    {
        float height = 0f;
        float totalHeight = 0f;
        float y = currentBounds.Y;
        float x = currentBounds.X;
        size = currentBounds.Size;
        // size is the width and height left for items; the indent of every open list level is
        // taken off its width.
        size.Width -= indent;

        while (true)
        {
            if (itemIndex < curList.Items.Count)
            {
                PdfListItem item = curList.Items[itemIndex];
                // The begin-item event fires only when an item starts fresh, not when a broken
                // item resumes on a new page.
                if (currentPage != null && !state.IsBroken)
                {
                    BeginItemLayout(item, currentPage);
                }
                DrawItem(ref state, x, curList, itemIndex, indent, listStack, item, ref height, ref y);
                totalHeight += height;
                // On a break the end-item event and sublist descent are skipped and itemIndex is
                // not advanced, so the same item continues on the next page.
                if (state.IsBroken)
                {
                    return state;
                }
                if (currentPage != null)
                {
                    EndItemLayout(item, currentPage);
                }
                // Each new item needs its own marker drawn.
                state.MarkerDrawn = false;

                // Items whose sublist has no items are treated as leaves.
                if (item.SubList != null && item.SubList.Items.Count > 0)
                {
                    if (curList is PdfSortedList)
                    {
                        PdfSortedList sortedList = curList as PdfSortedList;
                        // The parent's number for this item is saved in the frame, together with
                        // the current style and marker column width, so nested markers can prefix
                        // it and the parent state can be restored when the sublist ends.
                        sortedList.Marker.CurrentIndex = itemIndex;
                        ListFrame frame = new ListFrame(curList, itemIndex, sortedList.Marker.GetNumber());
                        frame.Brush = currentBrush;
                        frame.Font = currentFont;
                        frame.StringFormat = currentFormat;
                        frame.Pen = currentPen;
                        frame.MarkerWidth = markerMaxWidth;
                        listStack.Push(frame);
                    }
                    else
                    {
                        ListFrame frame = new ListFrame(curList, itemIndex);
                        frame.Brush = currentBrush;
                        frame.Font = currentFont;
                        frame.StringFormat = currentFormat;
                        frame.Pen = currentPen;
                        listStack.Push(frame);
                    }

                    // Entering the sublist: index -1 becomes 0 after the increment below, and the
                    // sublist's indent narrows the available width until its frame is popped.
                    curList = item.SubList;
                    if (curList is PdfSortedList)
                    {
                        // The sublist gets its own marker column width; the parent's width stays
                        // in the frame.
                        markerMaxWidth = GetMarkerMaxWidth(curList as PdfSortedList, listStack);
                    }
                    itemIndex = -1;
                    indent += curList.Indent;
                    size.Width -= curList.Indent;
                    ApplyItemStyle(item);
                    ApplyListStyle(curList);
                }
                itemIndex++;
            }
            else if (listStack.Count != 0)
            {
                // When a sublist runs out, the parent frame restores the parent's style and column
                // width and resumes at the item after the one that held the sublist. The indent is
                // removed before curList is switched back, because it must be the sublist's indent
                // that is taken off.
                ListFrame frame = listStack.Pop();
                itemIndex = frame.Index + 1;
                indent -= curList.Indent;
                size.Width += curList.Indent;
                markerMaxWidth = frame.MarkerWidth;
                currentBrush = frame.Brush;
                currentPen = frame.Pen;
                currentFont = frame.Font;
                currentFormat = frame.StringFormat;
                curList = frame.List;
            }
            else
            {
                // LayoutContent reads finished to end the page loop and resultHeight to size the
                // result.
                resultHeight = totalHeight;
                finished = true;
                return state;
            }
        }
    }

    /// <summary>
    /// Measures and draws one item's text and marker, sets height to the taller of the two, and on
    /// overflow stores the leftover text and marker in state and marks it broken. height and y come
    /// in as the previous item's height and top, so this item starts at their sum.
    /// </summary>
    private void DrawItem(ref LayoutState state, float x, PdfListBase list, int index, float listIndent, Stack<ListFrame> stack, PdfListItem item, ref float height, ref float y)
    {
        int stringKey = 16;
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult textResult = null;
        float textIndent = list.TextIndent;
        float posY = height + y;
        float posX = listIndent + x;
        float textHeight = 0f;
        float markerHeight = 0f;
        SizeF itemSize = size;
        string text = item.Text;
        string markerText = null;

        // Item-level style overrides the inherited style for this item only; the current style
        // fields are left unchanged.
        PdfBrush brush = currentBrush;
        if (item.Brush != null)
        {
            brush = item.Brush;
        }
        PdfPen pen = currentPen;
        if (item.Pen != null)
        {
            pen = item.Pen;
        }
        PdfFontBase font = currentFont;
        if (item.Font != null)
        {
            font = item.Font;
        }
        PdfStringFormat format = currentFormat;
        if (item.StringFormat != null)
        {
            format = item.StringFormat;
        }

        // Throws when the width left after indents is not positive or is narrower than one font
        // size, but only while drawing on a page.
        if ((size.Width <= 0f || size.Width < font.Size) && currentPage != null)
        {
            throw new Exception(PdfNamedAction.b("", stringKey));
        }

        // The available height shrinks by the previous item's height; size is a field, so the
        // reduction carries over to later items on the same page.
        size.Height -= height;
        PdfMarkerBase marker = null;
        // Any list that is not a PdfList is cast as a sorted list.
        if (list is PdfList)
        {
            marker = (list as PdfList).Marker;
        }
        else
        {
            marker = (list as PdfSortedList).Marker;
        }

        // A resumed item lays out only its remaining text and marker text.
        if (state.IsBroken)
        {
            text = state.ItemText;
            markerText = state.MarkerText;
        }

        bool canDraw = true;
        // A leftover custom-string marker is laid out again from its remaining text.
        if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), size);
            posX += markerResult.ActualSize.Width;
            state.MarkerWidth = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            canDraw = true;
        }
        else
        {
            markerResult = CreateMarkerResult(index, list, stack, item);
            if (markerResult != null)
            {
                // Sorted markers always reserve the shared column width, so the text of every item
                // in the list starts at the same x.
                if (list is PdfSortedList)
                {
                    posX += markerMaxWidth;
                    state.MarkerWidth = markerMaxWidth;
                }
                else
                {
                    posX += markerResult.ActualSize.Width;
                    state.MarkerWidth = markerResult.ActualSize.Width;
                }
                markerHeight = markerResult.ActualSize.Height;
                if (currentPage != null)
                {
                    canDraw = markerHeight < size.Height;
                }
                // When the marker layout reports Empty, nothing of it fit, so the item cannot be
                // drawn here.
                if (markerResult.Empty)
                {
                    canDraw = false;
                }
            }
            else
            {
                // Image and template markers produce no layout result; their size was set to a
                // font-size square by CreateUnorderedMarkerResult.
                PdfMarker unorderedMarker = marker as PdfMarker;
                posX += unorderedMarker.Size.Width;
                state.MarkerWidth = unorderedMarker.Size.Width;
                markerHeight = unorderedMarker.Size.Height;
                if (currentPage != null)
                {
                    canDraw = markerHeight < size.Height;
                }
            }
        }

        // markerText is set only when resuming a broken item, so a fresh item's text is always
        // laid out below.
        if (markerText == null || markerText == string.Empty)
        {
            canDraw = true;
        }

        if (text != null && canDraw)
        {
            // The text width is what remains after the marker width and the item's text indent, or
            // the list's text indent when the item's is zero.
            itemSize = size;
            itemSize.Width -= state.MarkerWidth;
            if (item.TextIndent != 0f)
            {
                itemSize.Width -= item.TextIndent;
            }
            else
            {
                itemSize.Width -= textIndent;
            }

            if ((itemSize.Width <= 0f || itemSize.Width < font.Size) && currentPage != null)
            {
                throw new Exception(PdfNamedAction.b("", stringKey));
            }

            float textX = posX;
            // Right-to-left moves the text back over the marker width, and further back by the
            // list indent for right or center alignment.
            if (marker.RightToLeft)
            {
                textX -= state.MarkerWidth;
                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                {
                    textX -= listIndent;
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

            // Without a page the format is cloned before forcing left alignment, so the shared
            // format object keeps its alignment.
            if (currentPage == null && format != null)
            {
                format = format.Clone() as PdfStringFormat;
                format.Alignment = PdfTextAlignment.Left;
            }

            // The layouter wraps the text into itemSize; whatever does not fit comes back as
            // Remainder.
            textResult = layouter.Layout(text, font, format, itemSize);
            RectangleF textBounds = new RectangleF(textX, posY, itemSize.Width, itemSize.Height);
            canvas.DrawStringLayoutResult(textResult, font, pen, brush, textBounds, format);
            // y becomes this item's top so the next item adds this item's height to it.
            y = posY;
            textHeight = textResult.ActualSize.Height;
        }

        height = textHeight < markerHeight ? markerHeight : textHeight;

        // A break happens when the text or marker text overflows or the marker did not fit.
        bool pageBreak = (textResult != null && !IsNullOrEmpty(textResult.Remainder))
            || (markerResult != null && !IsNullOrEmpty(markerResult.Remainder))
            || !canDraw;

        if (pageBreak)
        {
            // Layout on the next page restarts at Y 0 with no previous height, and currentBounds.Y
            // is zeroed so the following page starts at its top.
            y = 0f;
            height = 0f;
            if (textResult != null)
            {
                state.ItemText = textResult.Remainder;
                // If none of the text fit, the marker is not drawn on this page either.
                if (textResult.Remainder == item.Text)
                {
                    canDraw = false;
                }
            }
            else if (canDraw)
            {
                state.ItemText = null;
            }
            else
            {
                state.ItemText = item.Text;
            }

            if (markerResult != null)
            {
                state.MarkerText = markerResult.Remainder;
            }
            else
            {
                state.MarkerText = null;
            }

            state.IsBroken = true;
            state.Y = 0f;
            currentBounds.Y = 0f;
        }
        else
        {
            state.IsBroken = false;
        }

        // TextStart is the left edge of the drawn text and serves as the marker's right edge;
        // center and right alignment shift it by the free space, for example width 200, text 80
        // and center alignment give posX + 100 - 40 = posX + 60.
        if (textResult != null)
        {
            state.TextStart = posX;
            if (format != null)
            {
                switch (format.Alignment)
                {
                    case PdfTextAlignment.Center:
                        state.TextStart = posX + itemSize.Width / 2f - textResult.ActualSize.Width / 2f;
                        break;
                    case PdfTextAlignment.Right:
                        state.TextStart = posX + itemSize.Width - textResult.ActualSize.Width;
                        break;
                }
            }

            // In right-to-left the marker goes after the text, so its reference point moves past
            // the text width and indent.
            if (marker.RightToLeft)
            {
                state.TextStart += textResult.ActualSize.Width;
                if (item.TextIndent != 0f)
                {
                    state.TextStart += item.TextIndent;
                }
                else
                {
                    state.TextStart += textIndent;
                }
                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                {
                    state.TextStart -= listIndent;
                }
            }
        }

        // Custom-string markers are drawn from their laid-out text every time, including leftovers
        // on a new page, and the method ends there.
        if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                DrawMarker(list, item, markerResult, posY, state.TextStart);
                state.MarkerDrawn = true;
                state.MarkerWidth = markerResult.ActualSize.Width;
            }
            return;
        }

        // Other markers are drawn once per item, and not when the item was pushed to the next
        // page.
        if (!canDraw || state.MarkerDrawn)
        {
            return;
        }

        // For sorted lists markerResult is never null here, since CreateOrderedMarkerResult always
        // returns a layout; unordered lists read the marker size instead.
        state.MarkerDrawn = DrawMarker(list, item, markerResult, posY, state.TextStart);
        if (list is PdfSortedList)
        {
            state.MarkerWidth = markerResult.ActualSize.Width;
        }
        else
        {
            state.MarkerWidth = (marker as PdfMarker).Size.Width;
        }
    }

    private static bool IsNullOrEmpty(string value)
    {
        return value == null || value == string.Empty;
    }

    private void EndItemLayout(PdfListItem item, PdfPageBase page)
    {
        // Item events are raised on the root list, even for items that belong to a sublist.
        EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
        CurrentList.OnEndItemLayout(args);
    }

    private void BeginItemLayout(PdfListItem item, PdfPageBase page)
    {
        BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
        CurrentList.OnBeginItemLayout(args);
    }

    private ListEndPageLayoutEventArgs EndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        ListEndPageLayoutEventArgs args = null;
        // Returns null when the event is turned off or there is no page, which LayoutContent reads
        // as not cancelled.
        if (CurrentList.RaiseEndPageLayout && page != null)
        {
            PdfLayoutResult result = new PdfLayoutResult(page, bounds);
            args = new ListEndPageLayoutEventArgs(result, list);
            CurrentList.OnEndPageLayout(args);
        }
        return args;
    }

    private bool BeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        bool cancel = false;
        // The handler may change the bounds, and once it has run, paginate bounds are no longer
        // applied.
        if (CurrentList.RaiseBeginPageLayout && page != null)
        {
            ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(bounds, page, list);
            CurrentList.OnBeginPageLayout(args);
            cancel = args.Cancel;
            currentBounds = args.Bounds;
            usePaginateBounds = false;
        }
        return cancel;
    }

    private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase list, Stack<ListFrame> stack, PdfListItem item)
    {
        PdfStringLayoutResult result = null;
        if (list is PdfSortedList)
        {
            result = CreateOrderedMarkerResult(list, item, index, stack, false);
        }
        else
        {
            // The size filled in by CreateUnorderedMarkerResult is not used here; image and
            // template sizes are read from the marker afterwards.
            SizeF markerSize = SizeF.Empty;
            result = CreateUnorderedMarkerResult(list, item, ref markerSize);
        }
        return result;
    }

    /// <summary>
    /// Custom-string and built-in glyph styles return a layout result; image and template styles
    /// return null and set the marker size to a square of the font size, for example 10 by 10 for a
    /// 10-point font. Glyph styles are laid out in ZapfDingbats at the marker font size, and a pen
    /// grows the result by twice its width on each axis after the marker size is stored, so a
    /// 1-point pen adds 2 to width and height.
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
                result = layouter.Layout(marker.Text, font, format, size);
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
                result = layouter.Layout(marker.GetMarkerText(), markerFont, null, size);
                marker.Size = result.ActualSize;
                if (marker.Pen != null)
                {
                    result.actualSize = new SizeF(result.ActualSize.Width + 2f * marker.Pen.Width, result.ActualSize.Height + 2f * marker.Pen.Width);
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// Builds the marker text as number plus suffix; with MarkerHierarchy it prepends saved parent
    /// numbers from the stack, each followed by that parent's delimiter. Stack.ToArray lists the
    /// innermost parent first, so prefixes build outward, and the walk stops at a parent that is
    /// unsorted, unnumbered or not hierarchical itself. A parent frame with text 2 and delimiter
    /// "." in front of "3)" gives "2.3)".
    /// </summary>
    private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list, PdfListItem item, int number, Stack<ListFrame> stack, bool measureOnly)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        // Setting CurrentIndex selects which number GetNumber returns for this item.
        marker.CurrentIndex = number;
        string text = string.Empty;

        if (sortedList.Marker.Style != PdfNumberStyle.None)
        {
            text = marker.GetNumber() + marker.Suffix;
        }

        if (sortedList.MarkerHierarchy)
        {
            ListFrame[] frames = stack.ToArray();
            for (int i = 0; i < frames.Length; i++)
            {
                ListFrame frame = frames[i];
                sortedList = frame.List as PdfSortedList;
                if (sortedList == null || sortedList.Marker.Style == PdfNumberStyle.None)
                {
                    break;
                }
                marker = sortedList.Marker;
                text = frame.Text + marker.Delimiter + text;
                if (!sortedList.MarkerHierarchy)
                {
                    break;
                }
            }
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        // The loop above may have moved to a parent list, so the item's own list and marker are
        // taken again for font and format.
        sortedList = list as PdfSortedList;
        marker = sortedList.Marker;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat format = GetMarkerFormat(marker, item);
        SizeF layoutSize = new SizeF(size.Width, size.Height);
        // In measure mode the text is laid out in the full available size; for drawing it is
        // confined to the marker column and aligned within it.
        if (!measureOnly)
        {
            layoutSize.Width = markerMaxWidth;
            format = SetMarkerAlignment(marker, format);
        }
        return layouter.Layout(text, font, format, layoutSize);
    }

    /// <summary>
    /// Clones or creates a format so the marker's own format object is left as it is. When the
    /// marker sets no format the number is right-aligned against the text, or left-aligned in
    /// right-to-left; without a page it is always left-aligned.
    /// </summary>
    private PdfStringFormat SetMarkerAlignment(PdfOrderedMarker marker, PdfStringFormat format)
    {
        if (format != null)
        {
            format = format.Clone() as PdfStringFormat;
        }
        else
        {
            format = new PdfStringFormat();
        }

        if (marker.StringFormat == null)
        {
            format.Alignment = PdfTextAlignment.Right;
            if (marker.RightToLeft)
            {
                format.Alignment = PdfTextAlignment.Left;
            }
        }

        if (currentPage == null && format != null)
        {
            format = format.Clone() as PdfStringFormat;
            format.Alignment = PdfTextAlignment.Left;
        }
        return format;
    }

    /// <summary>
    /// When the list font is taller than the marker result, the marker moves down by half the
    /// difference to center it on the line, for example a 12-point font and an 8-point marker shift
    /// it by 2. Always returns true.
    /// </summary>
    private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult result, float y, float x)
    {
        if (list.Font != null && result != null && list.Font.Size > result.actualSize.Height)
        {
            y += list.Font.Size / 2f - result.actualSize.Height / 2f;
            result.actualSize.Height += y;
        }

        if (list is PdfSortedList)
        {
            DrawOrderedMarker(list, result, item, x, y);
        }
        else
        {
            DrawUnorderedMarker(list, result, item, x, y);
        }
        return true;
    }

    /// <summary>
    /// Draws the marker with its right edge at x, the text start. Glyph styles are drawn by the
    /// marker itself with a ZapfDingbats font; a null result means an image or template marker,
    /// drawn as a square of the font size. Always returns null.
    /// </summary>
    private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult result, PdfListItem item, float x, float y)
    {
        PdfList pdfList = list as PdfList;
        PdfMarker marker = pdfList.Marker;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfPen pen = GetMarkerPen(marker, item);
        PdfBrush brush = GetMarkerBrush(marker, item);
        PdfStringFormat format = GetMarkerFormat(marker, item);

        if (result != null)
        {
            PointF location = new PointF(x - result.ActualSize.Width, y);
            marker.Size = result.ActualSize;
            if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
            {
                RectangleF markerBounds = new RectangleF(location, result.ActualSize);
                canvas.DrawStringLayoutResult(result, font, pen, brush, markerBounds, format);
            }
            else
            {
                marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                marker.Draw(canvas, location, brush, pen);
            }
        }
        else
        {
            marker.Size = new SizeF(font.Size, font.Size);
            PointF location = new PointF(x - font.Size, y);
            marker.Draw(canvas, location, brush, pen);
        }
        return null;
    }

    private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult result, PdfListItem item, float x, float y)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat format = GetMarkerFormat(marker, item);
        PdfPen pen = GetMarkerPen(marker, item);
        PdfBrush brush = GetMarkerBrush(marker, item);
        // The column spans markerMaxWidth to the left of x, and SetMarkerAlignment right-aligns
        // the number inside it so numbers of different widths line up.
        PointF location = new PointF(x - markerMaxWidth, y);
        RectangleF markerBounds = new RectangleF(location, result.ActualSize);
        markerBounds.Width = markerMaxWidth;
        format = SetMarkerAlignment(marker, format);
        canvas.DrawStringLayoutResult(result, font, pen, brush, markerBounds, format);
        return result;
    }

    /// <summary>
    /// The marker font falls back to the item font, then the current font; the chosen font is
    /// written back to the marker, so later items reuse it even if their own font differs.
    /// </summary>
    private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
    {
        PdfFontBase font = marker.Font;
        if (marker.Font == null)
        {
            font = item.Font;
            if (item.Font == null)
            {
                font = currentFont;
            }
        }
        marker.Font = font;
        return font;
    }

    /// <summary>
    /// Uses the same fallback order as the font, but the result is not stored on the marker.
    /// </summary>
    private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
    {
        PdfStringFormat format = marker.StringFormat;
        if (marker.StringFormat == null)
        {
            format = item.StringFormat;
            if (item.StringFormat == null)
            {
                format = currentFormat;
            }
        }
        return format;
    }

    /// <summary>
    /// Falls back from marker pen to item pen to the current pen, without storing the result.
    /// </summary>
    private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
    {
        PdfPen pen = marker.Pen;
        if (marker.Pen == null)
        {
            pen = item.Pen;
            if (item.Pen == null)
            {
                pen = currentPen;
            }
        }
        return pen;
    }

    /// <summary>
    /// Falls back from marker brush to item brush to the current brush, without storing the result.
    /// </summary>
    private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
    {
        PdfBrush brush = marker.Brush;
        if (marker.Brush == null)
        {
            brush = item.Brush;
            if (item.Brush == null)
            {
                brush = currentBrush;
            }
        }
        return brush;
    }

    #endregion
}
