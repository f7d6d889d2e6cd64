/*
 * Lays out and draws a list, including nested sub-lists, either once onto a bare canvas or across
 * a sequence of pages. Layout caches the page, bounds and inherited brush, pen, font and format,
 * then loops: it raises the begin-page event, runs LayoutItems for that page, raises the end-page
 * event and fetches the next page until every item is placed or a one-page layout or a cancel
 * stops it. LayoutItems walks items depth-first, pushing a ListNestingState when it enters a
 * sub-list and popping it to restore indent, marker width and graphics settings. LayoutItem
 * measures and draws one item's marker and text and stores any overflow in ItemLayoutState. The
 * fields itemIndex, currentList and nestingStack survive between pages, so the walk resumes at the
 * item that overflowed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Lists;

/// <summary>
/// All layout progress lives in instance fields, and isLayoutComplete is only ever set to true, so
/// once one Layout pass has finished the page loop does not run again on this instance.
/// </summary>
internal class PdfListLayouter : LayoutWidgetBase
{
    /// <summary>
    /// Target graphics; DrawInBounds sets it, and Layout replaces it with the current page's Canvas
    /// whenever a page exists.
    /// </summary>
    private PdfCanvas canvas;
    private bool isLayoutComplete;
    /// <summary>
    /// List being walked at the moment; it differs from the root CurrentList while inside a
    /// sub-list.
    /// </summary>
    private PdfListBase currentList;
    /// <summary>
    /// One entry per sub-list entered, holding the parent list, the index of the item that owns the
    /// sub-list, and the parent's graphics settings and marker width.
    /// </summary>
    private Stack<ListNestingState> nestingStack;
    /// <summary>
    /// Position within currentList; it is not reset between pages, so the next LayoutItems call
    /// starts at the item that overflowed.
    /// </summary>
    private int itemIndex;
    /// <summary>
    /// Sum of the root indent and the indents of every sub-list currently entered.
    /// </summary>
    private float indentWidth;
    /// <summary>
    /// Sum of the item heights from the LayoutItems pass that ran to the end; it becomes the result
    /// height.
    /// </summary>
    private float measuredHeight;
    private RectangleF layoutBounds;
    private PdfPageBase page;
    /// <summary>
    /// Space left on the current page; its width already has indentWidth taken off, and its height
    /// shrinks by each laid-out item.
    /// </summary>
    private SizeF remainingSize;
    /// <summary>
    /// Cleared once a begin-page handler runs, which stops PaginateBounds from replacing the bounds
    /// on later pages.
    /// </summary>
    private bool firstPageLayout;
    /// <summary>
    /// Inherited settings: list and item values overwrite them when non-null, and popping a nesting
    /// level restores the parent's values.
    /// </summary>
    private PdfBrush brush;
    private PdfPen pen;
    private PdfFontBase font;
    private PdfStringFormat stringFormat;
    /// <summary>
    /// Widest marker of the current sorted list, shared by all its items so their text starts at
    /// the same x.
    /// </summary>
    private float markerWidth;

    #region properties
    /// <summary>
    /// Root list handed to the constructor, read back from the base widget; events are always
    /// raised through it, even inside sub-lists.
    /// </summary>
    public PdfListBase CurrentList
    {
        get { return LayoutWidget as PdfListBase; }
    }
    #endregion

    public PdfListLayouter(PdfListBase list) : base(list)
    {
        nestingStack = new Stack<ListNestingState>();
        firstPageLayout = true;
    }
    /// <summary>
    /// An empty size makes Layout treat the location as a point with no area limit.
    /// </summary>
    public void DrawAt(PdfCanvas graphics, float x, float y)
    {
        PointF location = new PointF(x, y);
        RectangleF bounds = new RectangleF(location, SizeF.Empty);

        DrawInBounds(graphics, bounds);
    }
    public void DrawAtPoint(PdfCanvas graphics, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);

        DrawInBounds(graphics, bounds);
    }
    /// <summary>
    /// Throws ArgumentNullException when graphics is null; otherwise stores the canvas and lays out
    /// once, and since no page is set, Layout keeps this canvas.
    /// </summary>
    public void DrawInBounds(PdfCanvas graphics, RectangleF bounds)
    {
        if (graphics == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("ò1ÿìíK0Ä2Ýá¯l", 6));
        }

        canvas = graphics;

        PdfLayoutParams layoutParams = new PdfLayoutParams();

        layoutParams.Bounds = bounds;
        layoutParams.Format = new PdfTextLayout();
        // OnePage makes the page loop in Layout stop after its first pass, as a bare canvas has no
        // next page.
        layoutParams.Format.Layout = PdfLayoutType.OnePage;

        ComputeLayout(layoutParams);
    }
    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        ItemLayoutState state;
        bool onePage, cancel;
        ListEndPageLayoutEventArgs endArgs = null;

        //cache the PdfLayoutParams properties
        page = param.Page;
        layoutBounds = param.Bounds;

        // An empty size with a page means "fill the page from the location to its edge", e.g. a
        // 500 by 700 client area at (50, 20) gives 450 by 680.
        if (param.Bounds.Size == SizeF.Empty && page != null)
        {
            layoutBounds.Size = page.GetClientSize();

            layoutBounds.Width -= layoutBounds.X;
            layoutBounds.Height -= layoutBounds.Y;
        }

        // The page's canvas takes the place of any canvas set by DrawInBounds.
        if (page != null)
        {
            canvas = page.Canvas;
        }

        state = new ItemLayoutState();
        state.PageBreak = false;
        state.Y = layoutBounds.Y;

        currentList = CurrentList;
        // The root indent is the starting indentWidth, and ApplyListSettings copies only the
        // root's non-null settings.
        indentWidth = CurrentList.Indent;
        ApplyListSettings(CurrentList);

        //base brush
        if (CurrentList.Brush == null)
        {
            brush = PdfBrushes.Black;
        }

        //base font
        if (CurrentList.Font == null)
        {
            font = PdfNewDocument.DefaultFont;
        }

        // Sorted lists need the widest number measured before any item is drawn, so every item
        // aligns to it.
        if (currentList is PdfSortedList)
        {
            markerWidth = CalculateMarkerWidth(currentList as PdfSortedList, nestingStack);
        }

        onePage = param.Format.Layout == PdfLayoutType.OnePage;

        // Each pass lays out one page; LayoutItems sets isLayoutComplete only after the last item.
        while (!isLayoutComplete)
        {
            cancel = RaiseBeginPageLayout(layoutBounds, page, currentList);
            // The begin-page handler may have moved the bounds, so the top is read back after it
            // runs.
            state.Y = layoutBounds.Y;
            endArgs = null;

            if (!cancel)
            {
                state = LayoutItems(state);

                //fire the end page layout event
                endArgs = RaiseEndPageLayout(layoutBounds, page, currentList);
                // A null result means the event is disabled or there is no page, which counts as
                // not cancelled.
                cancel = endArgs == null ? false : endArgs.Cancel;
            }

            // OnePage or a cancel ends layout after this page, even if items remain unplaced.
            if (onePage || cancel)
            {
                break;
            }

            // When everything is placed, continue re-tests the loop condition and leaves; without
            // a page there is nothing to fetch.
            if (page == null || isLayoutComplete)
            {
                continue;
            }

            // A page chosen by the end-page handler is used instead of asking GetNewPage for one.
            if (endArgs != null && endArgs.NextPage != null)
            {
                page = endArgs.NextPage;
            }
            else
            {
                page = GetNewPage(page);
            }

            canvas = page.Canvas;

            // The new page's size is used only when the caller gave no explicit size.
            if (param.Bounds.Size == SizeF.Empty)
            {
                layoutBounds.Size = page.GetClientSize();

                layoutBounds.Width -= layoutBounds.X;
                layoutBounds.Height -= layoutBounds.Y;
            }

            // PaginateBounds replaces the bounds for following pages only while no begin-page
            // handler has run.
            if (param.Format != null && param.Format.UsePaginateBounds && firstPageLayout)
            {
                layoutBounds = param.Format.PaginateBounds;
            }
        }

        // Cleared so the nesting levels of this pass are gone once layout ends.
        nestingStack.Clear();

        //Let the cursor point to the left bottom of the layout.
        RectangleF resultBounds = new RectangleF(layoutBounds.X, state.Y, layoutBounds.Width, measuredHeight);
        PdfLayoutResult result = new PdfLayoutResult(page, resultBounds);

        return result;
    }

    #region layout internals
    //Calculate the width required by the marker.
    private float CalculateMarkerWidth(PdfSortedList list, Stack<ListNestingState> hierarchy)
    {
        PdfStringLayoutResult result;
        float width = -1;

        for (int i = 0; i < list.Items.Count; i++)
        {
            result = CreateOrderedMarkerResult(list, list.Items[i], list.Marker.StartNumber + i, hierarchy, true);

            if (width < result.ActualSize.Width)
            {
                width = result.ActualSize.Width;
            }
        }

        return width;
    }

    /// <summary>
    /// Only non-null values overwrite the inherited ones, so anything the list leaves unset stays
    /// inherited.
    /// </summary>
    private void ApplyListSettings(PdfListBase list)
    {
        if (list.Font != null)
        {
            font = list.Font;
        }

        if (list.Brush != null)
        {
            brush = list.Brush;
        }

        if (list.Pen != null)
        {
            pen = list.Pen;
        }

        if (list.StringFormat != null)
        {
            stringFormat = list.StringFormat;
        }
    }
    
    /// <summary>
    /// Called before ApplyListSettings when a sub-list is entered, so the owning item's settings
    /// fill gaps and the sub-list's own settings win.
    /// </summary>
    private void ApplyItemSettings(PdfListItem item)
    {
        if (item.Font != null)
        {
            font = item.Font;
        }

        if (item.Brush != null)
        { 
            brush = item.Brush;
        }

        if (item.Pen != null)
        {
            pen = item.Pen;
        }

        if (item.StringFormat != null)
        {
            stringFormat = item.StringFormat;
        }
    }
    
    /// <summary>
    /// Walks items from itemIndex depth-first, descending into sub-lists and climbing back out,
    /// until the whole tree is placed or an item overflows the page.
    /// </summary>
    private ItemLayoutState LayoutItems(ItemLayoutState state)
    {
        PdfListItem item = null;
        float itemHeight = 0;
        float heightSum = 0;

        float y = layoutBounds.Y;
        float x = layoutBounds.X;
        // Reset on every page to the full bounds, minus the indent of the current nesting depth.
        remainingSize = layoutBounds.Size;

        // Subtract the indent from width
        remainingSize.Width -= indentWidth;

        // Three cases: lay out the next item, climb out of a finished sub-list, or stop when the
        // root list is finished.
        while (true)
        {
            if (itemIndex < currentList.Items.Count)
            {
                item = currentList.Items[itemIndex];

                // When an item is resumed after a page break, its begin event has already fired
                // and is not raised again.
                if (page != null && !state.PageBreak)
                {
                    RaiseBeginItemLayout(item, page);
                }

                LayoutItem(ref state, x, currentList, itemIndex, indentWidth, nestingStack, item, ref itemHeight, ref y);

                heightSum += itemHeight;

                // Leaving without setting isLayoutComplete makes Layout fetch a new page;
                // itemIndex is unchanged, so the same item resumes there.
                if (state.PageBreak)
                {
                    return state;
                }

                //End layouting the current item.
                if (page != null)
                {
                    RaiseEndItemLayout(item, page);
                }

                // Reset so the next item draws its own marker.
                state.MarkerDrawn = false;

                if (item.SubList != null && item.SubList.Items.Count > 0)
                {
                    ListNestingState nesting;

                    if (currentList is PdfSortedList)
                    {
                        PdfSortedList sortedList = currentList as PdfSortedList;

                        // Setting CurrentIndex makes GetNumber return this item's number, which is
                        // stored as the parent marker text for hierarchical numbering.
                        sortedList.Marker.CurrentIndex = itemIndex;

                        nesting = new ListNestingState(currentList, itemIndex, sortedList.Marker.GetNumber());

                        nesting.Brush = brush;
                        nesting.Font = font;
                        nesting.StringFormat = stringFormat;
                        nesting.Pen = pen;

                        nesting.MarkerWidth = markerWidth;
                    }
                    else
                    {
                        nesting = new ListNestingState(currentList, itemIndex);

                        nesting.Brush = brush;
                        nesting.Font = font;
                        nesting.StringFormat = stringFormat;
                        nesting.Pen = pen;
                    }

                    // Pushed before currentList changes so the parent's list, index and settings
                    // can be restored on the way back out.
                    nestingStack.Push(nesting);

                    currentList = item.SubList;

                    if (currentList is PdfSortedList)
                    {
                        markerWidth = CalculateMarkerWidth(currentList as PdfSortedList, nestingStack);
                    }

                    // -1 because the increment below makes it 0, the first item of the sub-list.
                    itemIndex = -1;
                    // Indents accumulate, e.g. a root indent of 10 and a sub-list indent of 15
                    // give 25.
                    indentWidth += currentList.Indent;
                    remainingSize.Width -= currentList.Indent;

                    ApplyItemSettings(item);
                    ApplyListSettings(currentList);
                }

                itemIndex++;
            }
            else if (nestingStack.Count != 0)
            {
                // Climbs out of a finished sub-list and continues after the item that owned it.
                ListNestingState parent = nestingStack.Pop();

                itemIndex = parent.Index + 1;
                // The indent must be removed before currentList is set back to the parent, since
                // it is the sub-list's indent that was added.
                indentWidth -= currentList.Indent;
                remainingSize.Width += currentList.Indent;

                markerWidth = parent.MarkerWidth;
                brush = parent.Brush;
                pen = parent.Pen;
                font = parent.Font;
                stringFormat = parent.StringFormat;
                currentList = parent.List;
            }
            else
            {
                break;
            }
        }

        // Reached only when the tree is finished, so a pass that broke across pages never sets
        // this.
        measuredHeight = heightSum;
        isLayoutComplete = true;

        return state;
    }

    /// <summary>
    /// Measures and draws one item, with its marker to the left of the text. The value passed in as
    /// height is the previous item's height and on return it holds this item's height; y holds the
    /// previous item's top and becomes this item's top.
    /// </summary>
    private void LayoutItem(ref ItemLayoutState state, float x, PdfListBase list,
        int index, float indent, Stack<ListNestingState> hierarchy, PdfListItem item,
        ref float height, ref float y)
    {
        PdfStringLayouter layouter = new PdfStringLayouter();

        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult textResult = null;

        bool markerDrawn = false;

        float textIndent = list.TextIndent;

        // This item starts below the previous one, e.g. a top of 100 and a height of 14 give 114.
        float top = height + y;

        // The marker width is added to this value, and the text is placed after it.
        float posX = indent + x;

        float textHeight = 0;
        float markerHeight = 0;

        SizeF size = remainingSize;

        string text = item.Text;
        string markerText = null;

        bool canFit;
        float textX;

        //get the base configuration
        PdfBrush itemBrush = item.Brush == null ? brush : item.Brush;
        PdfPen itemPen = item.Pen == null ? pen : item.Pen;
        PdfFontBase itemFont = item.Font == null ? font : item.Font;
        PdfStringFormat format = item.StringFormat == null ? stringFormat : item.StringFormat;

        // Throws only when laying out onto a page and the space is narrower than the font size.
        if (remainingSize.Width <= 0 || remainingSize.Width < itemFont.Size)
        {
            if (page != null)
            {
                throw new Exception(PdfNamedAction.DecryptString("", 12));
            }
        }

        // Takes the previous item's height off what is left of the page.
        remainingSize.Height -= height;

        PdfMarkerBase marker;

        // Any list that is not a PdfList is taken to be a PdfSortedList.
        if (list is PdfList)
        {
            marker = (list as PdfList).Marker;
        }
        else
        {
            marker = (list as PdfSortedList).Marker;
        }

        //continue the text left from the previous page
        if (state.PageBreak)
        {
            text = state.RemainingText;
            markerText = state.RemainingMarkerText;
        }

        canFit = true;

        // A custom string marker that was split across pages lays out only its leftover text.
        if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), remainingSize);

            posX += markerResult.ActualSize.Width;
            state.MarkerWidth = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
        }
        else
        {
            // For image and template markers the result is null, and the size stored on the marker
            // is used.
            markerResult = CreateMarkerResult(index, list, hierarchy, item);

            if (markerResult != null)
            {
                // Sorted lists use the shared markerWidth so their text lines up whatever each
                // number's own width.
                if (list is PdfSortedList)
                {
                    posX += markerWidth;
                    state.MarkerWidth = markerWidth;
                }
                else
                {
                    posX += markerResult.ActualSize.Width;
                    state.MarkerWidth = markerResult.ActualSize.Width;
                }

                markerHeight = markerResult.ActualSize.Height;

                if (page != null)
                {
                    // The marker must fit strictly within the remaining page height.
                    canFit = markerHeight < remainingSize.Height;
                }

                // An empty layout result means none of the marker fitted.
                if (markerResult.Empty)
                {
                    canFit = false;
                }
            }
            else
            {
                // The square size that CreateUnorderedMarkerResult stored on the marker stands in
                // for a measured result.
                posX += (marker as PdfMarker).Size.Width;
                state.MarkerWidth = (marker as PdfMarker).Size.Width;
                markerHeight = (marker as PdfMarker).Size.Height;

                if (page != null)
                {
                    canFit = markerHeight < remainingSize.Height;
                }
            }
        }

        // markerText is set only when resuming after a page break, so for a fresh item this forces
        // canFit true whatever the checks above found.
        if (markerText == null || markerText == string.Empty)
        {
            canFit = true;
        }

        if (text != null && canFit)
        {
            // The text gets the remaining width, minus the marker width and the text indent; the
            // item's indent is used when non-zero, otherwise the list's.
            size = remainingSize;
            size.Width -= state.MarkerWidth;

            if (item.TextIndent != 0)
            {
                size.Width -= item.TextIndent;
            }
            else
            {
                size.Width -= textIndent;
            }

            if (size.Width <= 0 || size.Width < itemFont.Size)
            {
                if (page != null)
                {
                    throw new Exception(PdfNamedAction.DecryptString("", 12));
                }
            }

            //prepare for the x-axis offset calculation.
            textX = posX;

            // For right-to-left markers the text starts where the marker would, and right or
            // centre aligned text also gives back the indent.
            if (marker.RightToLeft)
            {
                textX -= state.MarkerWidth;

                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                {
                    textX -= indent;
                }
            }
            else
            {
                if (item.TextIndent != 0)
                {
                    textX += item.TextIndent;
                }
                else
                {
                    textX += textIndent;
                }
            }

            // Without a page the alignment is forced to Left on a copy, so the caller's format
            // object is left unchanged.
            if (page == null && format != null)
            {
                format = (PdfStringFormat)format.Clone();
                format.Alignment = PdfTextAlignment.Left;
            }

            textResult = layouter.Layout(text, itemFont, format, size);

            RectangleF textBounds = new RectangleF(textX, top, size.Width, size.Height);
            canvas.DrawStringLayoutResult(textResult, itemFont, itemPen, itemBrush, textBounds, format);

            // Becomes the top that the next item starts from.
            y = top;
            textHeight = textResult.ActualSize.Height;
        }

        // The item is as tall as the taller of its marker and its text.
        height = textHeight < markerHeight ? markerHeight : textHeight;

        // Any leftover text or marker, or a marker that did not fit, ends this page; y and height
        // are zeroed so the next page starts at its top.
        if ((textResult != null && !IsNullOrEmpty(textResult.Remainder))
            || (markerResult != null && !IsNullOrEmpty(markerResult.Remainder))
            || !canFit)
        {
            y = 0;
            height = 0;

            if (textResult != null)
            {
                state.RemainingText = textResult.Remainder;

                // If none of the text fitted, canFit turns false, which keeps the marker off this
                // page as well.
                if (textResult.Remainder == item.Text)
                {
                    canFit = false;
                }
            }
            else if (canFit)
            {
                state.RemainingText = null;
            }
            else
            {
                state.RemainingText = item.Text;
            }

            state.RemainingMarkerText = markerResult != null ? markerResult.Remainder : null;

            state.PageBreak = true;
            state.Y = 0;
            // Later pages start laying out at Y 0.
            layoutBounds.Y = 0;
        }
        else
        {
            state.PageBreak = false;
        }

        // TextX is the x the marker is drawn against: the text's left edge for centre or right
        // alignment, e.g. posX 40, width 200, text width 80 and Centre give 100.
        if (textResult != null)
        {
            state.TextX = posX;

            if (format != null)
            {
                switch (format.Alignment)
                {
                    case PdfTextAlignment.Center:
                        state.TextX = posX + size.Width / 2 - textResult.ActualSize.Width / 2;
                        break;
                    case PdfTextAlignment.Right:
                        state.TextX = posX + size.Width - textResult.ActualSize.Width;
                        break;
                }
            }

            // Right-to-left markers are drawn after the text, so TextX moves past the text's right
            // edge and the text indent.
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

                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                {
                    state.TextX -= indent;
                }
            }
        }

        // A custom string marker is drawn whenever it has a layout result, even on a page where
        // the text did not fit.
        if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                markerDrawn = DrawMarker(list, item, markerResult, top, state.TextX);
                state.MarkerDrawn = true;
                state.MarkerWidth = markerResult.ActualSize.Width;
            }

            return;
        }

        // Nothing is drawn when the marker does not fit or was already drawn for this item on an
        // earlier page.
        if (!canFit || state.MarkerDrawn)
        {
            return;
        }

        markerDrawn = DrawMarker(list, item, markerResult, top, state.TextX);
        state.MarkerDrawn = markerDrawn;

        if (list is PdfSortedList)
        {
            state.MarkerWidth = markerResult.ActualSize.Width;
        }
        else
        {
            state.MarkerWidth = (marker as PdfMarker).Size.Width;
        }
    }
    #endregion
    #region paint internals
    private static bool IsNullOrEmpty(string text)
    {
        return text == null || text == string.Empty;
    }
     
    /// <summary>
    /// Item events are raised through the root list, whatever the nesting depth.
    /// </summary>
    private void RaiseEndItemLayout(PdfListItem listItem, PdfPageBase page)
    {
        EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(listItem, page);

        CurrentList.OnEndItemLayout(args);
    }

    private void RaiseBeginItemLayout(PdfListItem listItem, PdfPageBase page)
    {
        BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(listItem, page);

        CurrentList.OnBeginItemLayout(args);
    }

    /// <summary>
    /// Returns null when the root list has the event turned off or there is no page.
    /// </summary>
    private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF bounds, PdfPageBase currentPage, PdfListBase list)
    {
        ListEndPageLayoutEventArgs args = null;

        if (CurrentList.RaiseEndPageLayout && currentPage != null)
        {
            PdfLayoutResult result = new PdfLayoutResult(currentPage, bounds);
            args = new ListEndPageLayoutEventArgs(result, list);

            CurrentList.OnEndPageLayout(args);
        }

        return args;
    }

    /// <summary>
    /// The handler can change the bounds and cancel the page; once it has run, firstPageLayout
    /// turns false.
    /// </summary>
    private bool RaiseBeginPageLayout(RectangleF bounds, PdfPageBase currentPage, PdfListBase list)
    {
        bool cancel = false;

        if (CurrentList.RaiseBeginPageLayout && currentPage != null)
        {
            ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(bounds, currentPage, list);

            CurrentList.OnBeginPageLayout(args);
            cancel = args.Cancel;

            layoutBounds = args.Bounds;
            firstPageLayout = false;
        }

        return cancel;
    }

    //Builds the marker depending on the list type.
    private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase listBase, Stack<ListNestingState> hierarchy,
        PdfListItem listItem)
    {
        PdfStringLayoutResult result = null;

        if (listBase is PdfSortedList)
        {
            result = CreateOrderedMarkerResult(listBase, listItem, index, hierarchy, false);
        }
        else
        {
            SizeF markerSize = SizeF.Empty;

            result = CreateUnorderedMarkerResult(listBase, listItem, ref markerSize);
        }

        return result;
    }

    /// <summary>
    /// Image and template markers return null after storing a square the size of the marker font.
    /// Other styles lay out the symbol text in ZapfDingbats, and a pen grows the size by its width
    /// on each side, e.g. 10 by 10 with a pen of width 1 gives 12 by 12.
    /// </summary>
    private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase list, PdfListItem item, ref SizeF markerSize)
    {
        PdfMarker marker = (list as PdfList).Marker;
        PdfStringLayoutResult result = null;
        PdfFontBase markerFont = GetMarkerFont(marker, item);
        PdfStringFormat markerFormat = GetMarkerFormat(marker, item);
        PdfStringLayouter layouter = new PdfStringLayouter();

        switch (marker.Style)
        {
            case PdfUnorderedMarkerStyle.CustomString:
                result = layouter.Layout(marker.Text, markerFont, markerFormat, remainingSize);
                break;
            case PdfUnorderedMarkerStyle.CustomImage:
                markerSize = new SizeF(markerFont.Size, markerFont.Size);
                marker.Size = markerSize;
                break;
            case PdfUnorderedMarkerStyle.CustomTemplate:
                markerSize = new SizeF(markerFont.Size, markerFont.Size);
                marker.Size = markerSize;
                break;
            default:
                PdfFont symbolFont = new PdfFont(PdfFontFamily.ZapfDingbats, markerFont.Size);
                result = layouter.Layout(marker.GetMarkerText(), symbolFont, null, remainingSize);
                marker.Size = result.ActualSize;

                if (marker.Pen != null)
                {
                    result.actualSize = new SizeF(result.ActualSize.Width + 2 * marker.Pen.Width,
                        result.ActualSize.Height + 2 * marker.Pen.Width);
                }
                break;
        }

        return result;
    }

    /// <summary>
    /// Builds the marker text from the number and its suffix, or uses an empty string for style
    /// None. Measure-only calls get the full remaining width; drawing calls are limited to
    /// markerWidth and use the prepared format.
    /// </summary>
    private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list, PdfListItem item, int index, Stack<ListNestingState> hierarchy, bool measureOnly)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;

        marker.CurrentIndex = index;

        string text = string.Empty;

        if (sortedList.Marker.Style != PdfNumberStyle.None)
        {
            text = marker.GetNumber() + marker.Suffix;
        }

        //Prepend the markers of the parent lists.
        if (sortedList.MarkerHierarchy)
        {
            // Stack ToArray yields the nearest parent first, so each prepend puts older ancestors
            // further left, e.g. a parent "2", delimiter "." and own "3." give "2.3.". The walk
            // stops at a parent that is not sorted or has style None, and after a parent without
            // MarkerHierarchy, whose own text is still included.
            foreach (ListNestingState nesting in hierarchy.ToArray())
            {
                PdfSortedList parentList = nesting.List as PdfSortedList;

                if (parentList == null || parentList.Marker.Style == PdfNumberStyle.None)
                {
                    break;
                }

                text = nesting.MarkerText + parentList.Marker.Delimiter + text;

                if (!parentList.MarkerHierarchy)
                {
                    break;
                }
            }
        }

        PdfStringLayouter layouter = new PdfStringLayouter();

        PdfFontBase markerFont = GetMarkerFont(marker, item);
        PdfStringFormat markerFormat = GetMarkerFormat(marker, item);

        SizeF size = new SizeF(remainingSize.Width, remainingSize.Height);

        if (!measureOnly)
        {
            size.Width = markerWidth;
            markerFormat = PrepareMarkerFormat(marker, markerFormat);
        }

        return layouter.Layout(text, markerFont, markerFormat, size);
    }

    /// <summary>
    /// Works on a copy or a new format so shared formats are not changed. Without a marker format,
    /// numbers align right against the text, or left for right-to-left; without a page, alignment
    /// is always Left.
    /// </summary>
    private PdfStringFormat PrepareMarkerFormat(PdfOrderedMarker marker, PdfStringFormat format)
    {
        if (format != null)
        {
            format = (PdfStringFormat)format.Clone();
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

        if (page == null)
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }

        return format;
    }

    /// <summary>
    /// When the list font is taller than the marker, the marker is moved down to centre it, e.g. a
    /// font size of 12 and a marker height of 8 add 2. The return value is always true.
    /// </summary>
    private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult, float y, float x)
    {
        //Center the marker vertically on the list font.
        if (list.Font != null && markerResult != null && list.Font.Size > markerResult.actualSize.Height)
        {
            y += list.Font.Size / 2 - markerResult.actualSize.Height / 2;
            markerResult.actualSize.Height += y;
        }

        if (list is PdfSortedList)
        {
            DrawOrderedMarker(list, markerResult, item, x, y);
        }
        else
        {
            DrawUnorderedMarker(list, markerResult, item, x, y);
        }

        return true;
    }

    /// <summary>
    /// Places the marker so that it ends at x; with no layout result, an image or template is drawn
    /// in a square the size of the marker font. The return value is always null.
    /// </summary>
    private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
    {
        PdfList unorderedList = list as PdfList;
        PdfMarker marker = unorderedList.Marker;

        PdfFontBase markerFont = GetMarkerFont(marker, item);
        PdfPen markerPen = GetMarkerPen(marker, item);
        PdfBrush markerBrush = GetMarkerBrush(marker, item);
        PdfStringFormat markerFormat = GetMarkerFormat(marker, item);

        if (markerResult != null)
        {
            PointF location = new PointF(x - markerResult.ActualSize.Width, y);

            marker.Size = markerResult.ActualSize;

            if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
            {
                RectangleF bounds = new RectangleF(location, markerResult.ActualSize);

                canvas.DrawStringLayoutResult(markerResult, markerFont, markerPen, markerBrush, bounds, markerFormat);
            }
            else
            {
                marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, markerFont.Size);

                marker.Draw(canvas, location, markerBrush, markerPen);
            }
        }
        else
        {
            marker.Size = new SizeF(markerFont.Size, markerFont.Size);

            PointF location = new PointF(x - markerFont.Size, y);

            marker.Draw(canvas, location, markerBrush, markerPen);
        }

        return null;
    }

    /// <summary>
    /// Draws the number in a box markerWidth wide that ends at x; with the default right alignment,
    /// numbers of different widths share a right edge.
    /// </summary>
    private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        PdfFontBase markerFont = GetMarkerFont(marker, item);
        PdfStringFormat markerFormat = GetMarkerFormat(marker, item);
        PdfPen markerPen = GetMarkerPen(marker, item);
        PdfBrush markerBrush = GetMarkerBrush(marker, item);

        PointF location = new PointF(x - markerWidth, y);

        RectangleF bounds = new RectangleF(location, markerResult.ActualSize);
        bounds.Width = markerWidth;

        markerFormat = PrepareMarkerFormat(marker, markerFormat);
        canvas.DrawStringLayoutResult(markerResult, markerFont, markerPen, markerBrush, bounds, markerFormat);

        return markerResult;
    }

    /// <summary>
    /// Uses the marker's font first, then the item's, then the inherited one; the choice is written
    /// back to the marker, so later calls return it directly.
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

        marker.Font = markerFont;

        return markerFont;
    }
    /// <summary>
    /// Same lookup order as GetMarkerFont, but nothing is written back to the marker.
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
    #endregion
}
