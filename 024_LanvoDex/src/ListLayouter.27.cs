/*
 * Lays out a list, nested sub-lists included, at a point, in bounds or across pages, and draws
 * each item's marker and text through a PdfStringLayouter and the canvas. Layout runs a page loop
 * that raises begin and end page events and calls LayoutOnPage. LayoutOnPage walks items
 * depth-first, using listHierarchy as an explicit stack of saved parent states, and calls DrawItem
 * for each item. When an item does not fit, DrawItem stores its leftover text and marker in the
 * LayoutState so the next page resumes that item. Font, brush, pen and format cascade from list to
 * item to marker, and ordered levels share one precomputed marker column width.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Lists;

/// <summary>
/// Layouts a list element.
/// </summary>
internal class ListLayouter : BaseLayouter
{
    /// <summary>
    /// Drawing target for markers and text, taken from LayoutInBounds or from the current page's
    /// Canvas.
    /// </summary>
    private PdfCanvas currentGraphics;
    /// <summary>
    /// Set only by LayoutOnPage once every item at every nesting level is processed; it ends the
    /// page loop in Layout.
    /// </summary>
    private bool finished;
    /// <summary>
    /// List whose items are being walked; it switches to a sub-list on descent and back to the
    /// parent when a saved state is popped.
    /// </summary>
    private PdfListBase currentList;
    /// <summary>
    /// One saved state per open parent list, with the immediate parent on top.
    /// CreateOrderedMarkerResult reads it to build hierarchical marker text.
    /// </summary>
    private Stack<SavedListState> listHierarchy;
    /// <summary>
    /// Index into currentList.Items. It keeps its value across pages so layout resumes at the item
    /// that overflowed; it is set to -1 on descent so the following increment yields 0.
    /// </summary>
    private int processedItemIndex;
    /// <summary>
    /// Sum of the Indent of the root list and of every sub-list currently entered; it is the x
    /// offset of the marker column.
    /// </summary>
    private float currentIndent;
    /// <summary>
    /// Set from LayoutOnPage's running total only when layout finishes, so it holds the height of
    /// the last page's items.
    /// </summary>
    private float resultHeight;
    private RectangleF currentBounds;
    /// <summary>
    /// When null, no page events are raised, the width and height fit checks are skipped and the
    /// page loop cannot advance pages.
    /// </summary>
    private PdfPageBase currentPage;
    /// <summary>
    /// Space left for the current item: width minus the accumulated indents, height reduced in
    /// DrawItem by each preceding item's height.
    /// </summary>
    private SizeF currentSize;
    /// <summary>
    /// Cleared once a begin-page handler has run, so bounds set by the handler are not replaced by
    /// PaginateBounds on later pages.
    /// </summary>
    private bool usePaginateBounds;
    /// <summary>
    /// The four storage fields hold the inherited style; list settings overwrite them, and they are
    /// saved and restored around each sub-list.
    /// </summary>
    private PdfBrush currentBrushStorage;
    private PdfPen currentPenStorage;
    private PdfFontBase currentFontStorage;
    private PdfStringFormat currentStringFormatStorage;
    /// <summary>
    /// Widest marker of the current ordered level; every marker of that level is drawn in a box
    /// this wide.
    /// </summary>
    private float markerMaxWidth;

    /// <summary>
    /// Initializes a new instance of the <see cref="ListLayouter"/> class.
    /// </summary>
    /// <param name="element">The PdfListBase.</param>
    public ListLayouter(PdfListBase element)
        : base(element)
    {
        listHierarchy = new Stack<SavedListState>();
        // Paginate bounds apply to new pages until a begin-page handler supplies its own bounds.
        usePaginateBounds = true;
    }

    /// <summary>
    /// Gets the list to layout.
    /// </summary>
    /// <value>The list to layout.</value>
    public PdfListBase ParentList
    {
        get
        {
            // Yields the element returned by ggu() cast with as, so it is null if that element is
            // not a PdfListBase.
            return ggu() as PdfListBase;
        }
    }
    #region Public members

    /// <summary>
    /// Layouts the list on the specified page at the specified location.
    /// </summary>
    /// <param name="graphics">The graphics.</param>
    /// <param name="x">The x.</param>
    /// <param name="y">The y.</param>
    public void LayoutAtPoint(PdfCanvas graphics, float x, float y)
    {
        // The empty size makes Layout fill the rest of the page client area when a page is
        // present.
        PointF location = new PointF(x, y);
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(graphics, bounds);
    }

    /// <summary>
    /// Layouts the list on the specified page at the specified location.
    /// </summary>
    /// <param name="graphics">The graphics.</param>
    /// <param name="location">The location of the list.</param>
    public void LayoutAtPoint(PdfCanvas graphics, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(graphics, bounds);
    }

    /// <summary>
    /// Layouts the list on the specified page at the specified location.
    /// </summary>
    /// <param name="graphics">The graphics.</param>
    /// <param name="bounds">The location of the list.</param>
    public void LayoutInBounds(PdfCanvas graphics, RectangleF bounds)
    {
        // Must be checked first, because every marker and text draw goes through currentGraphics.
        if (graphics == null)
        {
            throw new ArgumentNullException("graphics");
        }
        this.currentGraphics = graphics;
        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = bounds;
        layoutParams.Format = new PdfTextLayout();
        // OnePage makes the loop in Layout stop after a single LayoutOnPage pass.
        layoutParams.Format.Layout = PdfLayoutType.OnePage;
        ggx(layoutParams);
    }
    #endregion

    #region Layouting
    /// <summary>
    /// Runs the page loop. Each pass may be cancelled by a begin-page handler, lays out what fits,
    /// then moves to the handler-supplied NextPage or to ggx(currentPage). It stops when finished,
    /// on cancel, or after one pass for OnePage layouts.
    /// </summary>
    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        currentPage = param.Page;
        currentBounds = param.Bounds;
        RectangleF bounds = param.Bounds;
        // An empty size means fill to the page edge: with a client size of 500 by 700 and bounds
        // at (50, 100), the width becomes 450 and the height 600.
        if (bounds.Size == SizeF.Empty && currentPage != null)
        {
            currentBounds.Size = currentPage.GetClientSize();
            currentBounds.Width -= currentBounds.X;
            currentBounds.Height -= currentBounds.Y;
        }
        if (currentPage != null)
        {
            currentGraphics = currentPage.Canvas;
        }

        LayoutState pageState = new LayoutState();
        pageState.prg = false;
        // The result's Y comes from this value unless an overflow resets it to 0.
        pageState.prh = currentBounds.Y;
        currentList = ParentList;
        currentIndent = ParentList.Indent;
        SetSettingsFromList(ParentList);

        // Defaults apply only when the list has none; SetSettingsFromList has already copied any
        // value the list does set.
        if (ParentList.Brush == null)
        {
            currentBrushStorage = PdfBrushes.Black;
        }
        if (ParentList.Font == null)
        {
            currentFontStorage = PdfNewDocument.DefaultFont;
        }
        // The ordered marker column width must be known before any item is drawn, so all markers
        // of the level line up.
        if (currentList is PdfSortedList)
        {
            markerMaxWidth = CalculateMostIndentSubList(currentList as PdfSortedList, listHierarchy);
        }

        bool isOnePage = param.Format.Layout == PdfLayoutType.OnePage;

        while (!finished)
        {
            // The handler may replace currentBounds and can cancel the page, in which case nothing
            // is laid out.
            bool breakList = OnBeginPageLayout(currentBounds, currentPage, currentList);
            // Re-read after the handler, which may have moved the bounds.
            pageState.prh = currentBounds.Y;
            ListEndPageLayoutEventArgs endArgs = null;
            if (!breakList)
            {
                pageState = LayoutOnPage(pageState);
                endArgs = OnEndPageLayout(currentBounds, currentPage, currentList);
                breakList = endArgs != null && endArgs.Cancel;
            }

            if (isOnePage || breakList)
            {
                break;
            }
            // With no page there is nothing to advance to, so the loop just calls LayoutOnPage
            // again until finished.
            if (currentPage == null || finished)
            {
                continue;
            }

            // A NextPage set by an end-page handler takes precedence over ggx(currentPage).
            if (endArgs != null && endArgs.NextPage != null)
            {
                currentPage = endArgs.NextPage;
            }
            else
            {
                currentPage = ggx(currentPage);
            }
            currentGraphics = currentPage.Canvas;

            bounds = param.Bounds;
            // Same fill-to-edge rule as for the first page, using the current X and Y, which
            // DrawItem resets to 0 Y after an overflow.
            if (bounds.Size == SizeF.Empty)
            {
                currentBounds.Size = currentPage.GetClientSize();
                currentBounds.Width -= currentBounds.X;
                currentBounds.Height -= currentBounds.Y;
            }
            if (param.Format != null && param.Format.UsePaginateBounds && usePaginateBounds)
            {
                currentBounds = param.Format.PaginateBounds;
            }
        }

        // Clears any saved parent states left on the stack when the loop exits on cancel or after
        // a single pass.
        listHierarchy.Clear();
        RectangleF resultBounds = new RectangleF(currentBounds.X, pageState.prh, currentBounds.Width, resultHeight);
        return new PdfLayoutResult(currentPage, resultBounds);
    }
    #endregion

    /// <summary>
    /// Measures every item's marker of an ordered level at full available width and returns the
    /// widest; with no items it returns -1. Numbers start at Marker.StartNumber, so with
    /// StartNumber 1, item 0 is measured as number 1, and markers 8 and 14 wide yield 14.
    /// </summary>
    private float CalculateMostIndentSubList(PdfSortedList levelList, Stack<SavedListState> listHierarchy)
    {
        PdfStringLayoutResult layoutResult = null;
        int index = 0;
        float previousListIndent = -1;
        while (index < levelList.Items.Count)
        {
            // CreateOrderedMarkerResult also sets Marker.CurrentIndex as a side effect, so after
            // this loop it points at the last item.
            layoutResult = CreateOrderedMarkerResult(levelList, levelList.Items[index], index + levelList.Marker.StartNumber, listHierarchy, true);
            if (previousListIndent < layoutResult.ActualSize.Width)
            {
                previousListIndent = layoutResult.ActualSize.Width;
            }
            index++;
        }
        return previousListIndent;
    }
    #region ListLayouter Members
    /// <summary>
    /// Sets the current font from PdfListBase.
    /// </summary>
    /// <param name="list">The PdfListBase.</param>
    private void SetSettingsFromList(PdfListBase list)
    {
        // Only non-null values overwrite storage, so settings the list leaves unset are inherited
        // from the parent list or the item.
        if (list.Font != null)
        {
            currentFontStorage = list.Font;
        }
        if (list.Brush != null)
        {
            currentBrushStorage = list.Brush;
        }
        if (list.Pen != null)
        {
            currentPenStorage = list.Pen;
        }
        if (list.StringFormat != null)
        {
            currentStringFormatStorage = list.StringFormat;
        }
    }

    /// <summary>
    /// Sets the <see cref="LanvoDex.Lists.PdfListItem"/> settings from list item.
    /// </summary>
    /// <param name="item">The list item.</param>
    private void SetSettingsListFromListItem(PdfListItem item)
    {
        // Called before SetSettingsFromList for the sub-list, so the sub-list's own values win
        // over the parent item's.
        if (item.Brush != null)
        {
            currentBrushStorage = item.Brush;
        }
        if (item.Font != null)
        {
            currentFontStorage = item.Font;
        }
        if (item.Pen != null)
        {
            currentPenStorage = item.Pen;
        }
        if (item.StringFormat != null)
        {
            currentStringFormatStorage = item.StringFormat;
        }
    }
    #endregion

    /// <summary>
    /// Layouts the list items on the current page.
    /// </summary>
    /// <param name="pageState">The layouting state of the previous page.</param>
    /// <returns>The layouting state after the current page.</returns>
    private LayoutState LayoutOnPage(LayoutState pageState)
    {
        // Passed by ref into DrawItem, which adds it to y to place the next item; it therefore
        // always holds the previous item's height.
        float itemHeight = 0f;
        float totalHeight = 0f;
        float y = currentBounds.Y;
        float x = currentBounds.X;
        currentSize = currentBounds.Size;
        // Leaves only the width to the right of the accumulated indent.
        currentSize.Width -= currentIndent;

        while (true)
        {
            if (processedItemIndex < currentList.Items.Count)
            {
                PdfListItem item = currentList.Items[processedItemIndex];
                // While resuming a split item the begin event is skipped, so it fires once per
                // item, on the page where the item starts.
                if (currentPage != null && !pageState.prg)
                {
                    OnBeginItemLayout(item, currentPage);
                }

                DrawItem(ref pageState, x, currentList, processedItemIndex, currentIndent, listHierarchy, item, ref itemHeight, ref y);
                totalHeight += itemHeight;

                // The item overflowed: return without advancing processedItemIndex so the next
                // page resumes the same item.
                if (pageState.prg)
                {
                    return pageState;
                }

                if (currentPage != null)
                {
                    OnEndItemLayout(item, currentPage);
                }
                // Lets the next item draw its marker; DrawItem skips the marker while this flag is
                // set.
                pageState.prk = false;

                // Descends only into non-empty sub-lists, saving the parent so its walk resumes
                // after this item.
                if (item.SubList != null && item.SubList.Items.Count > 0)
                {
                    if (currentList is PdfSortedList)
                    {
                        PdfSortedList sortedList = currentList as PdfSortedList;
                        // CurrentIndex is set to this item before bxi() is captured into the saved
                        // state that sub-list markers read.
                        sortedList.Marker.CurrentIndex = processedItemIndex;
                        SavedListState sortedState = new SavedListState(currentList, processedItemIndex, sortedList.Marker.bxi());
                        sortedState.pra(currentBrushStorage);
                        sortedState.pra(currentFontStorage);
                        sortedState.pra(currentStringFormatStorage);
                        sortedState.pra(currentPenStorage);
                        // The parent level's column width is saved so it can be restored after the
                        // sub-list.
                        sortedState.pqy = markerMaxWidth;
                        listHierarchy.Push(sortedState);
                    }
                    else
                    {
                        SavedListState savedState = new SavedListState(currentList, processedItemIndex);
                        savedState.pra(currentBrushStorage);
                        savedState.pra(currentFontStorage);
                        savedState.pra(currentStringFormatStorage);
                        savedState.pra(currentPenStorage);
                        listHierarchy.Push(savedState);
                    }

                    currentList = item.SubList;
                    if (currentList is PdfSortedList)
                    {
                        // A sorted sub-list gets its own marker column width, measured with the
                        // new parent already on the stack.
                        markerMaxWidth = CalculateMostIndentSubList(currentList as PdfSortedList, listHierarchy);
                    }

                    // Becomes 0 after the increment below, so the sub-list starts at its first
                    // item.
                    processedItemIndex = -1;
                    currentIndent += currentList.Indent;
                    currentSize.Width -= currentList.Indent;
                    SetSettingsListFromListItem(item);
                    SetSettingsFromList(currentList);
                }

                processedItemIndex++;
            }
            else if (listHierarchy.Count != 0)
            {
                // Resumes the parent at the item after the one that owned the sub-list.
                SavedListState previous = listHierarchy.Pop();
                processedItemIndex = previous.pqz() + 1;
                // Indent is undone with the child's Indent, so this must come before currentList
                // is replaced.
                currentIndent -= currentList.Indent;
                currentSize.Width += currentList.Indent;
                markerMaxWidth = previous.pqy;
                currentBrushStorage = previous.prd();
                currentPenStorage = previous.pra();
                currentFontStorage = previous.pre();
                currentStringFormatStorage = previous.prf();
                currentList = previous.prb();
            }
            else
            {
                // Nothing left at any level: record the height of this page and end the page loop.
                resultHeight = totalHeight;
                finished = true;
                return pageState;
            }
        }
    }

    /// <summary>
    /// Draws the marker and the text of a list item.
    /// </summary>
    private void DrawItem(ref LayoutState pageState, float x, PdfListBase list, int index, float indent,
                          Stack<SavedListState> hierarchy, PdfListItem item, ref float height, ref float y)
    {
        // Lays out one item, or the remainder of a split item, at the given x and the running y,
        // then draws marker and text. It reports the item's height through height, updates y, and
        // records in pageState whether the item overflowed, what text and marker remain and where
        // the marker goes.
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult textResult = null;
        float textIndent = list.TextIndent;
        // Stacks items: with y 100 and a previous height of 20 this item starts at 120.
        float posY = height + y;
        float posX = indent + x;
        float textHeight = 0f;
        float markerHeight = 0f;
        SizeF textSize = currentSize;
        string text = item.Text;
        string markerText = null;

        // Item settings override storage for this draw only and leave the storage fields
        // untouched.
        PdfBrush brush = currentBrushStorage;
        if (item.Brush != null)
        {
            brush = item.Brush;
        }
        PdfPen pen = currentPenStorage;
        if (item.Pen != null)
        {
            pen = item.Pen;
        }
        PdfFontBase font = currentFontStorage;
        if (item.Font != null)
        {
            font = item.Font;
        }
        PdfStringFormat format = currentStringFormatStorage;
        if (item.StringFormat != null)
        {
            format = item.StringFormat;
        }

        // Fails if the width left after indents is non-positive or narrower than one font size;
        // skipped when there is no page.
        if ((currentSize.Width <= 0f || currentSize.Width < font.Size) && currentPage != null)
        {
            throw new Exception("Can't layout the specified list using the given parameters.");
        }

        // Deducts the previous item's height from the remaining page height.
        currentSize.Height -= height;
        PdfMarkerBase marker = null;
        if (list is PdfList)
        {
            marker = (list as PdfList).Marker;
        }
        else
        {
            marker = (list as PdfSortedList).Marker;
        }

        // When resuming on a new page, only the leftover text and marker text saved at the
        // overflow are drawn.
        if (pageState.prg)
        {
            text = pageState.pri;
            markerText = pageState.prj;
        }

        bool canDraw = true;
        PdfMarker unorderedMarker = marker as PdfMarker;
        // Only a custom-string marker with leftover text is laid out again from that remainder.
        if (markerText != null && unorderedMarker != null && unorderedMarker.Style == PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = layouter.Layout(markerText, SetDrawMarkerFormat(marker, item), SetDrawStringFormat(marker, item), currentSize);
            posX += markerResult.ActualSize.Width;
            pageState.prl = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
        }
        else
        {
            markerResult = CreateMarkerResult(index, list, hierarchy, item);
            if (markerResult != null)
            {
                // Ordered markers all take the shared column width rather than their own width.
                if (list is PdfSortedList)
                {
                    posX += markerMaxWidth;
                    pageState.prl = markerMaxWidth;
                }
                else
                {
                    posX += markerResult.ActualSize.Width;
                    pageState.prl = markerResult.ActualSize.Width;
                }
                markerHeight = markerResult.ActualSize.Height;
                if (currentPage != null)
                {
                    // The marker must fit in the remaining page height.
                    canDraw = markerHeight < currentSize.Height;
                }
                if (markerResult.Empty)
                {
                    canDraw = false;
                }
            }
            else
            {
                // A null result comes from image and template markers, which have no text layout;
                // the square size stored by CreateUnorderedMarkerResult is used.
                posX += unorderedMarker.Size.Width;
                pageState.prl = unorderedMarker.Size.Width;
                markerHeight = unorderedMarker.Size.Height;
                if (currentPage != null)
                {
                    canDraw = markerHeight < currentSize.Height;
                }
            }
        }

        // Marker text is only set when resuming, so for a fresh item this forces canDraw back to
        // true and the height checks above only apply while resuming.
        if (markerText == null || markerText == string.Empty)
        {
            canDraw = true;
        }

        if (text != null && canDraw)
        {
            // Text width is the remaining width minus the marker and a text indent, with the
            // item's TextIndent used when non-zero: 400 wide, a 14 marker and an indent of 5 give
            // 381.
            textSize = currentSize;
            textSize.Width -= pageState.prl;
            if (item.TextIndent != 0f)
            {
                textSize.Width -= item.TextIndent;
            }
            else
            {
                textSize.Width -= textIndent;
            }

            if ((textSize.Width <= 0f || textSize.Width < font.Size) && currentPage != null)
            {
                throw new Exception("Can't layout the specified list using the given parameters.");
            }

            float textX = posX;
            // Right-to-left text is moved back over the marker width, and further by the indent
            // for right or center alignment.
            if (marker.RightToLeft)
            {
                textX -= pageState.prl;
                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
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

            // With no page the text is left-aligned; the clone keeps the shared format unchanged.
            if (currentPage == null && format != null)
            {
                format = (PdfStringFormat)format.Clone();
                format.Alignment = PdfTextAlignment.Left;
            }

            textResult = layouter.Layout(text, font, format, textSize);
            RectangleF textBounds = new RectangleF(textX, posY, textSize.Width, textSize.Height);
            currentGraphics.amkh(textResult, font, pen, brush, textBounds, format);
            // y moves to this item's top; adding height on the next call places the following item
            // below it.
            y = posY;
            textHeight = textResult.ActualSize.Height;
        }

        // The item is as tall as the taller of its text and marker.
        height = textHeight < markerHeight ? markerHeight : textHeight;

        // Any leftover text, leftover marker text or a marker that would not fit splits the item
        // across pages.
        if ((textResult != null && !IsNullOrEmpty(textResult.Remainder))
            || (markerResult != null && !IsNullOrEmpty(markerResult.Remainder))
            || !canDraw)
        {
            // Zeroing y, height, prh and currentBounds.Y makes the continuation start at the top
            // of the next page.
            y = 0f;
            height = 0f;
            if (textResult != null)
            {
                pageState.pri = textResult.Remainder;
                // If nothing of the text fit, canDraw is cleared so the marker is not drawn on
                // this page either.
                if (textResult.Remainder == item.Text)
                {
                    canDraw = false;
                }
            }
            else if (canDraw)
            {
                pageState.pri = null;
            }
            else
            {
                pageState.pri = item.Text;
            }

            if (markerResult != null)
            {
                pageState.prj = markerResult.Remainder;
            }
            else
            {
                pageState.prj = null;
            }

            // Makes LayoutOnPage return and leaves processedItemIndex on this item.
            pageState.prg = true;
            pageState.prh = 0f;
            currentBounds.Y = 0f;
        }
        else
        {
            pageState.prg = false;
        }

        if (textResult != null)
        {
            // Marker x follows the text's left edge: with posX 60, text box 300 and text width
            // 100, Center gives 160 and Right gives 260.
            pageState.prm = posX;
            if (format != null)
            {
                switch (format.Alignment)
                {
                    case PdfTextAlignment.Center:
                        pageState.prm = posX + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
                        break;
                    case PdfTextAlignment.Right:
                        pageState.prm = posX + textSize.Width - textResult.ActualSize.Width;
                        break;
                }
            }

            // Right-to-left puts the marker past the text's right end, adding the text width and
            // text indent.
            if (marker.RightToLeft)
            {
                pageState.prm += textResult.ActualSize.Width;
                if (item.TextIndent != 0f)
                {
                    pageState.prm += item.TextIndent;
                }
                else
                {
                    pageState.prm += textIndent;
                }

                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                {
                    pageState.prm -= indent;
                }
            }
        }

        // Custom-string markers are drawn whenever they have a layout result, including on resumed
        // pages.
        if (unorderedMarker != null && unorderedMarker.Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                DrawMarker(list, item, markerResult, posY, pageState.prm);
                pageState.prk = true;
                pageState.prl = markerResult.ActualSize.Width;
            }
            return;
        }

        // Skips the marker when the item did not fit or a marker for this item is already drawn.
        if (!canDraw || pageState.prk)
        {
            return;
        }

        // DrawMarker returns true, so prk stays set until LayoutOnPage clears it after the item.
        pageState.prk = DrawMarker(list, item, markerResult, posY, pageState.prm);
        if (list is PdfSortedList)
        {
            pageState.prl = markerResult.ActualSize.Width;
        }
        else
        {
            pageState.prl = unorderedMarker.Size.Width;
        }
    }

    /// <summary>
    /// Gives the same result as string.IsNullOrEmpty.
    /// </summary>
    private static bool IsNullOrEmpty(string text)
    {
        if (text == null)
        {
            return true;
        }
        return text == string.Empty;
    }

    private void OnEndItemLayout(PdfListItem item, PdfPageBase page)
    {
        EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
        // Raised after the item is fully drawn, including any split pages.
        ParentList.bxy(args);
    }

    private void OnBeginItemLayout(PdfListItem item, PdfPageBase page)
    {
        BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
        ParentList.bxy(args);
    }

    /// <summary>
    /// Returns null when RaiseEndPageLayout is false or there is no page; Layout treats null as no
    /// cancel and no NextPage.
    /// </summary>
    private ListEndPageLayoutEventArgs OnEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        ListEndPageLayoutEventArgs args = null;
        if (ParentList.RaiseEndPageLayout && page != null)
        {
            PdfLayoutResult result = new PdfLayoutResult(page, bounds);
            args = new ListEndPageLayoutEventArgs(result, list);
            ParentList.buu(args);
        }
        return args;
    }

    private bool OnBeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        bool cancel = false;
        if (ParentList.RaiseBeginPageLayout && page != null)
        {
            ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(bounds, page, list);
            ParentList.buu(args);
            cancel = args.Cancel;
            // The handler's Bounds replace the current bounds whether or not it cancels.
            currentBounds = args.Bounds;
            usePaginateBounds = false;
        }
        return cancel;
    }

    private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase list, Stack<SavedListState> hierarchy, PdfListItem item)
    {
        PdfStringLayoutResult result = null;
        if (list is PdfSortedList)
        {
            result = CreateOrderedMarkerResult(list, item, index, hierarchy, false);
        }
        else
        {
            SizeF markerSize = SizeF.Empty;
            // The local markerSize is not used afterwards; the size stays on marker.Size.
            result = CreateUnorderedMarkerResult(list, item, ref markerSize);
        }
        return result;
    }

    /// <summary>
    /// Returns a text layout for custom-string and default symbol markers, and null for image and
    /// template markers. Those markers get a font-sized square in marker.Size, which DrawItem and
    /// DrawMarkerUnordered read.
    /// </summary>
    private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase list, PdfListItem item, ref SizeF markerSize)
    {
        PdfMarker marker = (list as PdfList).Marker;
        PdfStringLayoutResult result = null;
        PdfFontBase font = SetDrawMarkerFormat(marker, item);
        PdfStringFormat format = SetDrawStringFormat(marker, item);
        PdfStringLayouter layouter = new PdfStringLayouter();

        switch (marker.Style)
        {
            case PdfUnorderedMarkerStyle.CustomString:
                result = layouter.Layout(marker.Text, font, format, currentSize);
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
                // Default styles draw the glyph from bzw() in ZapfDingbats at the marker font
                // size.
                PdfFont symbolFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                result = layouter.Layout(marker.bzw(), symbolFont, null, currentSize);
                marker.Size = result.ActualSize;
                // With a pen, amsx is the actual size enlarged by twice the pen width: 10 by 10
                // with a 1-point pen gives 12 by 12.
                if (marker.Pen != null)
                {
                    result.amsx = new SizeF(result.ActualSize.Width + 2f * marker.Pen.Width,
                                            result.ActualSize.Height + 2f * marker.Pen.Width);
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// Builds and measures an ordered marker's text for the item at index. findMaxWidth measures at
    /// the full width with the plain format; otherwise the width is limited to markerMaxWidth and
    /// the marker format is used.
    /// </summary>
    private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list, PdfListItem item, int index,
                                                            Stack<SavedListState> hierarchy, bool findMaxWidth)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        marker.CurrentIndex = index;
        string markerText = string.Empty;

        // With number style None the marker text stays empty, so the marker takes no width.
        if (sortedList.Marker.Style != PdfNumberStyle.None)
        {
            markerText = string.Concat(sortedList.Marker.bxi(), sortedList.Marker.Suffix);
        }

        if (sortedList.MarkerHierarchy)
        {
            // ToArray lists the stack top first, so prepending walks from the immediate parent
            // outwards: parent text A, delimiter D and own text B give A D B.
            SavedListState[] states = hierarchy.ToArray();
            for (int i = 0; i < states.Length; i++)
            {
                SavedListState state = states[i];
                sortedList = state.prb() as PdfSortedList;
                // Stops at a non-sorted or unnumbered ancestor, and after an ancestor that does
                // not use MarkerHierarchy, that ancestor's text still included.
                if (sortedList == null || sortedList.Marker.Style == PdfNumberStyle.None)
                {
                    break;
                }
                marker = sortedList.Marker;
                markerText = string.Concat(state.prc(), marker.Delimiter, markerText);
                if (!sortedList.MarkerHierarchy)
                {
                    break;
                }
            }
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        // Resets sortedList and marker, which the loop above pointed at ancestors.
        sortedList = list as PdfSortedList;
        marker = sortedList.Marker;
        PdfFontBase font = SetDrawMarkerFormat(marker, item);
        PdfStringFormat format = SetDrawStringFormat(marker, item);
        SizeF size = new SizeF(currentSize.Width, currentSize.Height);
        if (!findMaxWidth)
        {
            size.Width = markerMaxWidth;
            format = GetMarkerStringFormat(marker, format);
        }
        return layouter.Layout(markerText, font, format, size);
    }

    #region Getting Formats

    /// <summary>
    /// Returns a copy, never the caller's instance. Without a marker format the text is
    /// right-aligned, left-aligned for right-to-left, and without a page it is forced to the left.
    /// </summary>
    private PdfStringFormat GetMarkerStringFormat(PdfOrderedMarker marker, PdfStringFormat sf)
    {
        if (sf != null)
        {
            sf = sf.Clone() as PdfStringFormat;
        }
        else
        {
            sf = new PdfStringFormat();
        }
        if (marker.StringFormat == null)
        {
            sf.Alignment = PdfTextAlignment.Right;
            if (marker.RightToLeft)
            {
                sf.Alignment = PdfTextAlignment.Left;
            }
        }
        if (currentPage == null && sf != null)
        {
            sf = sf.Clone() as PdfStringFormat;
            sf.Alignment = PdfTextAlignment.Left;
        }
        return sf;
    }

    #endregion

    /// <summary>
    /// When the list font is larger than the marker, the marker is centered on it vertically: a
    /// size 12 font and a marker 8 high move y down by 2.
    /// </summary>
    private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult result, float y, float x)
    {
        if (list.Font != null && result != null && list.Font.Size > result.amsx.Height)
        {
            y += (list.Font.Size / 2) - (result.amsx.Height / 2);
            result.amsx.Height += y;
        }
        if (list is PdfSortedList)
        {
            DrawMarkerOrdered(list, result, item, x, y);
        }
        else
        {
            DrawMarkerUnordered(list, result, item, x, y);
        }
        return true;
    }

    private PdfStringLayoutResult DrawMarkerUnordered(PdfListBase list, PdfStringLayoutResult result, PdfListItem item, float x, float y)
    {
        PdfList unorderedList = list as PdfList;
        PdfMarker marker = unorderedList.Marker;
        PdfFontBase currentfont = SetDrawMarkerFormat(marker, item);
        PdfPen currentpen = DrawMarkerPen(marker, item);
        PdfBrush currentbrush = DrawMarkerBrush(marker, item);
        PdfStringFormat currentformat = SetDrawStringFormat(marker, item);
        if (result != null)
        {
            // The marker ends at x, so it sits just left of the text.
            PointF location = new PointF(x - result.ActualSize.Width, y);
            marker.Size = result.ActualSize;
            if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
            {
                RectangleF bounds = new RectangleF(location, result.ActualSize);
                currentGraphics.amkh(result, currentfont, currentpen, currentbrush, bounds, currentformat);
            }
            else
            {
                // The symbol font is set on the marker before bzw draws it.
                marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, currentfont.Size);
                marker.bzw(currentGraphics, location, currentbrush, currentpen);
            }
        }
        else
        {
            // Image and template markers are drawn as a font-sized square ending at x.
            marker.Size = new SizeF(currentfont.Size, currentfont.Size);
            PointF p = new PointF(x - currentfont.Size, y);
            marker.bzw(currentGraphics, p, currentbrush, currentpen);
        }
        return null;
    }

    /// <summary>
    /// Draws marker in case of OrderedList.
    /// </summary>
    private PdfStringLayoutResult DrawMarkerOrdered(
        PdfListBase list,
        PdfStringLayoutResult result,
        PdfListItem item,
        float x, float y)
    {
        PdfSortedList l = list as PdfSortedList;
        PdfOrderedMarker marker = l.Marker;
        PdfFontBase cFont = SetDrawMarkerFormat(marker, item);
        PdfStringFormat currentStringFormat = SetDrawStringFormat(marker, item);
        PdfPen currentPen = DrawMarkerPen(marker, item);
        PdfBrush currentBrush = DrawMarkerBrush(marker, item);
        // The box starts markerMaxWidth left of x and is that wide, so right-aligned numbers of a
        // level line up on their right edge.
        PointF loc = new PointF(x - markerMaxWidth, y);
        RectangleF rct = new RectangleF(loc, result.ActualSize);
        rct.Width = markerMaxWidth;
        currentStringFormat = GetMarkerStringFormat(marker, currentStringFormat);
        currentGraphics.amkh(result, cFont, currentPen, currentBrush, rct, currentStringFormat);
        return result;
    }

    #region Setting markers
    /// <summary>
    /// Font precedence is marker, then item, then storage. Writing it back to marker.Font makes
    /// that font stick for later items sharing the marker.
    /// </summary>
    private PdfFontBase SetDrawMarkerFormat(PdfMarkerBase marker, PdfListItem item)
    {
        PdfFontBase cFont = marker.Font;
        if (cFont == null)
        {
            cFont = item.Font;
            if (cFont == null)
            {
                cFont = currentFontStorage;
            }
        }
        marker.Font = cFont;
        return cFont;
    }

    /// <summary>
    /// Format precedence is marker, then item, then storage; the result may be null.
    /// </summary>
    private PdfStringFormat SetDrawStringFormat(PdfMarkerBase marker, PdfListItem item)
    {
        PdfStringFormat cformat = null;

        if (marker.StringFormat != null)
        {
            cformat = marker.StringFormat;
        }
        else if (item.StringFormat != null)
        {
            cformat = item.StringFormat;
        }
        else
        {
            cformat = currentStringFormatStorage;
        }

        return cformat;
    }

    /// <summary>
    /// Pen precedence is marker, then item, then storage.
    /// </summary>
    private PdfPen DrawMarkerPen(PdfMarkerBase marker, PdfListItem item)
    {
        if (marker.Pen != null)
        {
            return marker.Pen;
        }
        if (item.Pen != null)
        {
            return item.Pen;
        }

        return currentPenStorage;
    }

    /// <summary>
    /// Brush precedence is marker, then item, then storage, which falls back to black when the list
    /// has no brush.
    /// </summary>
    private PdfBrush DrawMarkerBrush(PdfMarkerBase marker, PdfListItem item)
    {
        if (marker.Brush != null)
        {
            return marker.Brush;
        }
        else if (item.Brush != null)
        {
            return item.Brush;
        }

        return currentBrushStorage;
    }
    #endregion
}
