/*
 * Lays out a bulleted or numbered list, including nested sub-lists, onto a PDF canvas or across a
 * run of pages, drawing each item's marker and wrapped text. The public entry points build
 * one-page layout parameters and hand them to the inherited Layout method, whose hook here is
 * LayoutContent. LayoutContent loops page by page, raising begin and end page events around
 * LayoutItems until every item is placed, the format is one-page or a handler cancels. LayoutItems
 * walks the list tree depth-first with an explicit stack of SavedListState, and LayoutItem
 * measures and draws one item, carrying any text that did not fit into LayoutState for the next
 * page. Fonts, brushes, pens and formats cascade from marker to item to list to the layouter's
 * current values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Lists;

internal class PdfListLayouter : GridLayouterBase
{
    #region Fields

    private PdfCanvas canvas;
    /// <summary>
    /// Set by LayoutItems once every item at every nesting level has been placed; it ends the page
    /// loop in LayoutContent.
    /// </summary>
    private bool finished;
    private PdfListBase currentList;
    /// <summary>
    /// Saved parent-list states, innermost parent on top; GetMarkerSize walks it to build
    /// hierarchical numbers such as "1.2.3.".
    /// </summary>
    private Stack<SavedListState> markerHirarchies;
    /// <summary>
    /// Position in currentList of the item being laid out; it survives across pages so pagination
    /// resumes at the same item.
    /// </summary>
    private int itemIndex;
    /// <summary>
    /// Sum of the Indent values of the root list and every open sub-list.
    /// </summary>
    private float indent;
    /// <summary>
    /// Total height of the items placed by the last LayoutItems pass, reported in the result
    /// rectangle.
    /// </summary>
    private float resultHeight;
    private RectangleF bounds;
    private PdfPageBase currentPage;
    /// <summary>
    /// Space left for the current item: width minus the cumulative indent, and height reduced by
    /// each item as it is placed.
    /// </summary>
    private SizeF size;
    /// <summary>
    /// Cleared once a begin-page handler has supplied bounds, so those bounds win over
    /// PaginateBounds on later pages.
    /// </summary>
    private bool canUsePaginateBounds;
    private PdfBrush brush;
    private PdfPen pen;
    private PdfFontBase font;
    private PdfStringFormat stringFormat;
    /// <summary>
    /// Widest marker of the current numbered list, used as a fixed column so every item's text
    /// starts at the same x.
    /// </summary>
    private float markerMaxWidth;

    #endregion

    #region Properties

    /// <summary>
    /// Returns the root list element, not the currentList field, so page and item events are always
    /// raised on the root even for nested items.
    /// </summary>
    public PdfListBase CurrentList
    {
        get
        {
            return (Element as PdfListBase);
        }
    }

    #endregion

    #region Constructor

    public PdfListLayouter(PdfListBase element)
        : base(element)
    {
        markerHirarchies = new Stack<SavedListState>();
        canUsePaginateBounds = true;
    }

    #endregion

    #region Layout

    /// <summary>
    /// Passes an empty size; LayoutContent fills in the size from the page client area only when a
    /// page is present.
    /// </summary>
    public void LayoutAtCoordinates(PdfCanvas canvas, float x,float y)
    {
        PointF loaction = new PointF(x, y);
        RectangleF bounds = new RectangleF(loaction, SizeF.Empty);
        this.LayoutInBounds(canvas, bounds);
    }

    public void LayoutAtPoint(PdfCanvas canvas, System.Drawing.PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        this.LayoutInBounds(canvas, bounds);
    }

    /// <summary>
    /// Uses a one-page format, so LayoutContent stops after a single pass and text that did not fit
    /// is not continued.
    /// </summary>
    public void LayoutInBounds(PdfCanvas canvas, System.Drawing.RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        this.canvas = canvas;
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        param.Format = new PdfTextLayout();
        param.Format.Layout = PdfLayoutType.OnePage;
        this.Layout(param);
    }

    protected override PdfLayoutResult LayoutContent(PdfLayoutParams param)
    {
        LayoutState state;
        bool onePage, cancel;
        ListEndPageLayoutEventArgs e;
        RectangleF paramBounds;
        currentPage = param.Page;
        bounds = param.Bounds;
        paramBounds = param.Bounds;
        // With no caller size, the usable area is the page client size minus the start offset,
        // e.g. client 500x700 at (50,100) gives 450x600.
        if (paramBounds.Size == SizeF.Empty && currentPage != null)
        {
            bounds.Size = currentPage.GetClientSize();
            bounds.Width -= bounds.X;
            bounds.Height -= bounds.Y;
        }
        if (currentPage != null)
        {
            // Drawing goes to the page's canvas whenever a page exists, replacing any canvas
            // stored by LayoutInBounds.
            canvas = currentPage.Canvas;
        }
        state = new LayoutState();
        state.IsPaginated = false;
        state.Y = bounds.Y;
        currentList = CurrentList;
        indent = CurrentList.Indent;
        // Only non-null list properties are taken, so the black brush and default font are used
        // just when the list leaves them unset.
        ApplyStyle(CurrentList);
        if (CurrentList.Brush == null)
        {
            brush = PdfBrushes.Black;
        }
        if (CurrentList.Font == null)
        {
            font = PdfNewDocument.DefaultFont;
        }
        // A numbered root list measures all its markers first to get the column width used while
        // drawing.
        if (currentList is PdfSortedList)
        {
            markerMaxWidth = GetWidth(currentList as PdfSortedList, markerHirarchies);
        }
        onePage = param.Format.Layout == PdfLayoutType.OnePage;
        while (!finished)
        {
            // A begin-page handler may replace bounds, so the item cursor is reset to the possibly
            // new top.
            cancel = BeginPage(bounds, currentPage, currentList);
            state.Y = bounds.Y;
            e = null;
            if (!cancel)
            {
                state = LayoutItems(state);
                e = EndPage(bounds, currentPage, currentList);
                cancel = e != null && e.Cancel;
            }
            // One-page layout and cancellation both stop here, leaving any unplaced items unlaid.
            if (onePage || cancel)
            {
                break;
            }
            if (currentPage == null || finished)
            {
                continue;
            }
            // An end-page handler can choose the next page; otherwise the next page is obtained
            // from the current one.
            if (e != null && e.NextPage != null)
            {
                currentPage = e.NextPage;
            }
            else
            {
                currentPage = GetNextPage(currentPage);
            }
            canvas = currentPage.Canvas;
            paramBounds = param.Bounds;
            // After pagination LayoutItem has set bounds.Y to 0, so an unsized layout now gets the
            // full client height, e.g. 700 instead of 600.
            if (paramBounds.Size == SizeF.Empty)
            {
                bounds.Size = currentPage.GetClientSize();
                bounds.Width -= bounds.X;
                bounds.Height -= bounds.Y;
            }
            // PaginateBounds replace the computed bounds unless a begin-page handler has already
            // set them.
            if (param.Format != null && param.Format.UsePaginateBounds && canUsePaginateBounds)
            {
                bounds = param.Format.PaginateBounds;
            }
        }
        markerHirarchies.Clear();
        // The result rectangle starts at state.Y with the last pass's summed item height as its
        // height.
        RectangleF remaining = new RectangleF(bounds.X, state.Y, bounds.Width, resultHeight);
        PdfLayoutResult result = new PdfLayoutResult(currentPage, remaining);
        return result;
    }

    /// <summary>
    /// Measures every item's marker at full available width, passing the item index offset by
    /// StartNumber, and returns the widest; an empty list yields -1.
    /// </summary>
    private float GetWidth(PdfSortedList list, Stack<SavedListState> markerHirarchies)
    {
        float width = -1f;
        int index = 0;
        while (true)
        {
            if (index < list.Items.Count)
            {
                PdfStringLayoutResult sizeResult = GetMarkerSize(list, list.Items[index], index + list.Marker.StartNumber,
                    markerHirarchies, true);
                if (width < sizeResult.ActualSize.Width)
                {
                    width = sizeResult.ActualSize.Width;
                }
                index++;
                continue;
            }
            break;
        }
        return width;
    }

    /// <summary>
    /// Only non-null values override, so properties the list leaves unset stay inherited from the
    /// enclosing level.
    /// </summary>
    private void ApplyStyle(PdfListBase list)
    {
        if (list.Font != null)
            this.font = list.Font;
        if (list.Brush != null)
            this.brush = list.Brush;
        if (list.Pen != null)
            this.pen = list.Pen;
        if (list.StringFormat != null)
            this.stringFormat = list.StringFormat;
    }

    private void ApplyStyle(PdfListItem item)
    {
        if (item.Font != null)
            this.font = item.Font;
        if (item.Brush != null)
            this.brush = item.Brush;
        if (item.Pen != null)
            this.pen = item.Pen;
        if (item.StringFormat != null)
            this.stringFormat = item.StringFormat;
    }

    /// <summary>
    /// Iterates instead of recursing: descending into a sub-list pushes the parent state, and an
    /// exhausted sub-list pops it and resumes after the parent item.
    /// </summary>
    private LayoutState LayoutItems(LayoutState state)
    {
        float height = 0f;
        float totalHeight = 0f;
        // Each item starts at y plus the previous item's height, both updated by reference in
        // LayoutItem; e.g. y 100 and height 20 put the next item at 120.
        float y = bounds.Y;
        float x = bounds.X;
        size = bounds.Size;
        size.Width -= indent;
        while (true)
        {
            if (itemIndex < currentList.Items.Count)
            {
                PdfListItem item = currentList.Items[itemIndex];
                // A resumed, paginated item does not raise its begin event again.
                if (currentPage != null && !state.IsPaginated)
                {
                    OnBeginItemLayout(item, currentPage);
                }
                LayoutItem(ref state, x, currentList, itemIndex, indent, markerHirarchies, item, ref height, ref y);
                totalHeight += height;
                // itemIndex is not advanced, so the next page continues the same item from the
                // remainder stored in state.
                if (state.IsPaginated)
                {
                    return state;
                }
                if (currentPage != null)
                {
                    OnEndItemLayout(item, currentPage);
                }
                // Lets the following item draw its own marker.
                state.IsMarkerDrawn = false;
                if (item.SubList != null && item.SubList.Items.Count > 0)
                {
                    // For numbered lists the parent's current number is saved so children can
                    // prefix it.
                    if (currentList is PdfSortedList)
                    {
                        PdfSortedList sortedList = currentList as PdfSortedList;
                        sortedList.Marker.CurrentIndex = itemIndex;
                        SavedListState sortedState = new SavedListState(currentList, itemIndex, sortedList.Marker.GetNumber());
                        sortedState.Brush = brush;
                        sortedState.Font = font;
                        sortedState.StringFormat = stringFormat;
                        sortedState.Pen = pen;
                        sortedState.MarkerWidth = markerMaxWidth;
                        markerHirarchies.Push(sortedState);
                    }
                    else
                    {
                        SavedListState listState = new SavedListState(currentList, itemIndex);
                        listState.Brush = brush;
                        listState.Font = font;
                        listState.StringFormat = stringFormat;
                        listState.Pen = pen;
                        markerHirarchies.Push(listState);
                    }
                    currentList = item.SubList;
                    if (currentList is PdfSortedList)
                    {
                        markerMaxWidth = GetWidth(currentList as PdfSortedList, markerHirarchies);
                    }
                    // Set to -1 so the increment below makes the first sub-item index 0.
                    itemIndex = -1;
                    indent += currentList.Indent;
                    size.Width -= currentList.Indent;
                    // The parent item's style applies first, then the sub-list's non-null values
                    // take precedence.
                    ApplyStyle(item);
                    ApplyStyle(currentList);
                }
                itemIndex++;
            }
            else if (markerHirarchies.Count != 0)
            {
                SavedListState savedState = markerHirarchies.Pop();
                itemIndex = savedState.Index + 1;
                // The child list's indent is removed before currentList switches back to the
                // parent.
                indent -= currentList.Indent;
                size.Width += currentList.Indent;
                markerMaxWidth = savedState.MarkerWidth;
                brush = savedState.Brush;
                pen = savedState.Pen;
                font = savedState.Font;
                stringFormat = savedState.StringFormat;
                currentList = savedState.List;
            }
            else
            {
                // Only reached when no items and no saved parents remain.
                resultHeight = totalHeight;
                finished = true;
                return state;
            }
        }
    }

    /// <summary>
    /// Draws the item text first and the marker afterwards, positioned against the final text x;
    /// when text or marker does not fit it records the remainder and flags pagination.
    /// </summary>
    private void LayoutItem(ref LayoutState state, float x, PdfListBase list, int index, float listIndent,
        Stack<SavedListState> markerHirarchies, PdfListItem item, ref float height, ref float y)
    {
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult textResult = null;
        float textIndent = list.TextIndent;
        float posY = height + y;
        // Starts at the list's left edge plus cumulative indent; the marker width is added so posX
        // becomes where text may begin.
        float posX = listIndent + x;
        float textHeight = 0f;
        float markerHeight = 0f;
        float textX = 0f;
        SizeF textSize = size;
        string text = item.Text;
        string markerText = null;
        PdfBrush itemBrush = brush;
        if (item.Brush != null)
            itemBrush = item.Brush;
        PdfPen itemPen = pen;
        if (item.Pen != null)
            itemPen = item.Pen;
        PdfFontBase itemFont = font;
        if (item.Font != null)
            itemFont = item.Font;
        PdfStringFormat itemFormat = stringFormat;
        if (item.StringFormat != null)
            itemFormat = item.StringFormat;
        // The width check throws only when drawing to pages; a bare canvas with zero width is not
        // rejected here.
        if ((size.Width <= 0f || size.Width < itemFont.Size) && currentPage != null)
        {
            throw new Exception("There is not enough space to lay out the list.");
        }
        // size is shared across items, so its height shrinks by each placed item, e.g. 600 becomes
        // 580 after a 20-high item.
        size.Height -= height;
        PdfMarkerBase marker;
        if (list is PdfList)
            marker = (list as PdfList).Marker;
        else
            marker = (list as PdfSortedList).Marker;
        // When resuming on a new page, the leftover item and marker text from the previous page
        // are used instead of the originals.
        if (state.IsPaginated)
        {
            text = state.ItemText;
            markerText = state.MarkerText;
        }
        bool canDrawText = true;
        if (markerText != null && marker is PdfMarker
            && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            // A carried-over custom-string marker is laid out again from its remainder.
            markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), size);
            posX += markerResult.ActualSize.Width;
            state.MarkerWidth = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            canDrawText = true;
        }
        else
        {
            // A null result means an image or template marker, sized from the font by
            // GetUnorderedMarkerSize.
            markerResult = GetMarkerLayout(index, list, markerHirarchies, item);
            if (markerResult == null)
            {
                posX += (marker as PdfMarker).Size.Width;
                state.MarkerWidth = (marker as PdfMarker).Size.Width;
                markerHeight = (marker as PdfMarker).Size.Height;
                if (currentPage != null)
                {
                    // Text is drawn only if the marker fits in the remaining height.
                    canDrawText = markerHeight < size.Height;
                }
            }
            else
            {
                if (list is PdfSortedList)
                {
                    // Numbered lists use the shared column width so all item texts line up.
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
                    canDrawText = markerHeight < size.Height;
                }
                // An empty result means nothing of the marker fitted.
                if (markerResult.Empty)
                {
                    canDrawText = false;
                }
            }
        }
        // Unless a marker remainder is carried over, this overrides the fit checks above, so text
        // drawing is always attempted.
        if (IsNullOrEmpty(markerText))
        {
            canDrawText = true;
        }
        if (text != null && canDrawText)
        {
            // Text width is what remains after the marker and text indent, e.g. 400 - 20 - 10 =
            // 370; an item's nonzero TextIndent replaces the list's.
            textSize = size;
            textSize.Width -= state.MarkerWidth;
            if (item.TextIndent != 0f)
                textSize.Width -= item.TextIndent;
            else
                textSize.Width -= textIndent;
            if ((textSize.Width <= 0f || textSize.Width < itemFont.Size) && currentPage != null)
            {
                throw new Exception("There is not enough space to lay out the list.");
            }
            textX = posX;
            // Right-to-left text starts back by the marker width, and by the indent too for right
            // or centred alignment.
            if (marker.RightToLeft)
            {
                textX -= state.MarkerWidth;
                if (itemFormat != null && (itemFormat.Alignment == PdfTextAlignment.Right
                    || itemFormat.Alignment == PdfTextAlignment.Center))
                {
                    textX -= listIndent;
                }
            }
            else
            {
                if (item.TextIndent != 0f)
                    textX += item.TextIndent;
                else
                    textX += textIndent;
            }
            // On a bare canvas alignment is forced to left on a clone, leaving the shared format
            // unchanged.
            if (currentPage == null && itemFormat != null)
            {
                itemFormat = (PdfStringFormat)itemFormat.Clone();
                itemFormat.Alignment = PdfTextAlignment.Left;
            }
            textResult = layouter.Layout(text, itemFont, itemFormat, textSize);
            RectangleF textBounds = new RectangleF(textX, posY, textSize.Width, textSize.Height);
            canvas.DrawStringLayoutResult(textResult, itemFont, itemPen, itemBrush, textBounds, itemFormat);
            y = posY;
            textHeight = textResult.ActualSize.Height;
        }
        // The item's height is the taller of its text and marker.
        height = textHeight < markerHeight ? markerHeight : textHeight;
        // The item fits only when neither text nor marker left a remainder and text could be
        // drawn.
        bool fitted = (textResult == null || IsNullOrEmpty(textResult.Remainder))
            && (markerResult == null || IsNullOrEmpty(markerResult.Remainder))
            && canDrawText;
        if (fitted)
        {
            state.IsPaginated = false;
        }
        else
        {
            // Zeroing y, height and bounds.Y makes the continuation start at the top of the next
            // page.
            y = 0f;
            height = 0f;
            if (textResult != null)
            {
                state.ItemText = textResult.Remainder;
                // If no text fitted at all, the marker is also held back so it appears with the
                // text on the next page.
                if (textResult.Remainder == item.Text)
                {
                    canDrawText = false;
                }
            }
            else if (canDrawText)
            {
                state.ItemText = null;
            }
            else
            {
                // Text was not drawn at all, so the whole item text is carried over.
                state.ItemText = item.Text;
            }
            if (markerResult == null)
            {
                state.MarkerText = null;
            }
            else
            {
                state.MarkerText = markerResult.Remainder;
            }
            state.IsPaginated = true;
            state.Y = 0f;
            bounds.Y = 0f;
        }
        // TextX is where the laid-out text actually begins; markers are drawn ending at this x,
        // e.g. centred with posX 50, width 300, text 100 gives 50 + 150 - 50 = 150.
        if (textResult != null)
        {
            state.TextX = posX;
            if (itemFormat != null)
            {
                switch (itemFormat.Alignment)
                {
                    case PdfTextAlignment.Center:
                        state.TextX = posX + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
                        break;
                    case PdfTextAlignment.Right:
                        state.TextX = posX + textSize.Width - textResult.ActualSize.Width;
                        break;
                }
            }
            // For right-to-left markers the marker x moves past the text's right end plus the text
            // indent.
            if (marker.RightToLeft)
            {
                state.TextX += textResult.ActualSize.Width;
                if (item.TextIndent != 0f)
                    state.TextX += item.TextIndent;
                else
                    state.TextX += textIndent;
                if (itemFormat != null && (itemFormat.Alignment == PdfTextAlignment.Right
                    || itemFormat.Alignment == PdfTextAlignment.Center))
                {
                    state.TextX -= listIndent;
                }
            }
        }
        // Custom-string markers are drawn whenever a result exists, including continued pages, and
        // end the method here.
        if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                DrawMarker(list, item, markerResult, posY, state.TextX);
                state.IsMarkerDrawn = true;
                state.MarkerWidth = markerResult.ActualSize.Width;
            }
            return;
        }
        // Skips the marker when the text was held back or the marker is already drawn for this
        // item.
        if (!canDrawText || state.IsMarkerDrawn)
        {
            return;
        }
        state.IsMarkerDrawn = DrawMarker(list, item, markerResult, posY, state.TextX);
        if (list is PdfSortedList)
        {
            state.MarkerWidth = markerResult.ActualSize.Width;
        }
        else
        {
            state.MarkerWidth = (marker as PdfMarker).Size.Width;
        }
    }

    /// <summary>
    /// Treats null and the empty string alike.
    /// </summary>
    private static bool IsNullOrEmpty(string text)
    {
        if (text != null)
        {
            return text == string.Empty;
        }
        return true;
    }

    private void OnEndItemLayout(PdfListItem item, PdfPageBase page)
    {
        EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
        CurrentList.OnEndItemLayout(args);
    }

    private void OnBeginItemLayout(PdfListItem item, PdfPageBase page)
    {
        BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
        CurrentList.OnBeginItemLayout(args);
    }

    /// <summary>
    /// Returns null when the event is not raised or there is no page; LayoutContent treats null as
    /// not cancelled.
    /// </summary>
    private ListEndPageLayoutEventArgs EndPage(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        ListEndPageLayoutEventArgs args = null;
        if (CurrentList.RaiseEndPageLayout && page != null)
        {
            PdfLayoutResult result = new PdfLayoutResult(page, bounds);
            args = new ListEndPageLayoutEventArgs(result, list);
            CurrentList.OnEndPageLayout((EndPageLayoutEventArgs)args);
        }
        return args;
    }

    /// <summary>
    /// A handler may change the working bounds; once it has run, PaginateBounds are no longer
    /// applied.
    /// </summary>
    private bool BeginPage(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        bool cancel = false;
        if (CurrentList.RaiseBeginPageLayout && page != null)
        {
            ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(bounds, page, list);
            CurrentList.OnBeginPageLayout((BeginPageLayoutEventArgs)args);
            cancel = args.Cancel;
            this.bounds = args.Bounds;
            canUsePaginateBounds = false;
        }
        return cancel;
    }

    /// <summary>
    /// Numbered lists measure number text within the column width; unordered lists measure a
    /// bullet, custom string, or return null for images and templates.
    /// </summary>
    private PdfStringLayoutResult GetMarkerLayout(int index, PdfListBase list, Stack<SavedListState> markerHirarchies, PdfListItem item)
    {
        PdfStringLayoutResult result = null;
        if (list is PdfSortedList)
        {
            result = GetMarkerSize(list, item, index, markerHirarchies, false);
        }
        else
        {
            SizeF markerSize = SizeF.Empty;
            result = GetUnorderedMarkerSize(list, item, ref markerSize);
        }
        return result;
    }

    /// <summary>
    /// Image and template markers get a square of the font size and no text result; standard
    /// bullets are measured in ZapfDingbats, with marker.Size stored before the result is grown by
    /// the pen width on each side, e.g. 10x12 with a 1-wide pen gives 12x14.
    /// </summary>
    private PdfStringLayoutResult GetUnorderedMarkerSize(PdfListBase list, PdfListItem item, ref SizeF markerSize)
    {
        PdfMarker marker = (list as PdfList).Marker;
        PdfStringLayoutResult result = null;
        PdfFontBase markerFont = GetMarkerFont(marker, item);
        PdfStringFormat markerFormat = GetMarkerFormat(marker, item);
        PdfStringLayouter layouter = new PdfStringLayouter();
        switch (marker.Style)
        {
            case PdfUnorderedMarkerStyle.CustomString:
                result = layouter.Layout(marker.Text, markerFont, markerFormat, size);
                break;
            case PdfUnorderedMarkerStyle.CustomImage:
            case PdfUnorderedMarkerStyle.CustomTemplate:
                markerSize = new SizeF(markerFont.Size, markerFont.Size);
                marker.Size = markerSize;
                break;
            default:
                PdfFont symbolFont = new PdfFont(PdfFontFamily.ZapfDingbats, markerFont.Size);
                result = layouter.Layout(marker.GetStyledText(), symbolFont, null, size);
                marker.Size = result.ActualSize;
                if (marker.Pen != null)
                {
                    result.actualSize = new SizeF(result.ActualSize.Width + 2f * marker.Pen.Width,
                        result.ActualSize.Height + 2f * marker.Pen.Width);
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// Builds text such as "3." and, with MarkerHierarchy, prepends ancestor numbers innermost
    /// first using each ancestor's delimiter, e.g. "2.3." then "1.2.3.".
    /// </summary>
    private PdfStringLayoutResult GetMarkerSize(PdfListBase list, PdfListItem item, int index, Stack<SavedListState> markerHirarchies, bool fisrtMeasure)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        marker.CurrentIndex = index;
        string text = string.Empty;
        if (sortedList.Marker.Style != PdfNumberStyle.None)
        {
            text = string.Concat(sortedList.Marker.GetNumber(), sortedList.Marker.Suffix);
        }
        if (sortedList.MarkerHierarchy)
        {
            SavedListState[] states = markerHirarchies.ToArray();
            for (int i = 0; i < states.Length; i++)
            {
                SavedListState savedState = states[i];
                sortedList = savedState.List as PdfSortedList;
                // The prefix stops at a non-numbered or number-less ancestor, and after the first
                // ancestor whose own MarkerHierarchy is off.
                if (sortedList == null || sortedList.Marker.Style == PdfNumberStyle.None)
                {
                    break;
                }
                marker = sortedList.Marker;
                text = string.Concat(savedState.Number, marker.Delimiter, text);
                if (!sortedList.MarkerHierarchy)
                {
                    break;
                }
            }
        }
        PdfStringLayouter layouter = new PdfStringLayouter();
        // The loop above reused these variables for ancestors, so they are reset to this list's
        // marker.
        sortedList = list as PdfSortedList;
        marker = sortedList.Marker;
        PdfFontBase markerFont = GetMarkerFont(marker, item);
        PdfStringFormat markerFormat = GetMarkerFormat(marker, item);
        SizeF markerSize = new SizeF(size.Width, size.Height);
        // Later measurements use the fixed column width and a right-aligned format instead of the
        // full width used for the first pass.
        if (!fisrtMeasure)
        {
            markerSize.Width = markerMaxWidth;
            markerFormat = GetMarkerStringFormat(marker, markerFormat);
        }
        return layouter.Layout(text, markerFont, markerFormat, markerSize);
    }

    /// <summary>
    /// Works on a clone so shared formats are not changed; right alignment, or left for
    /// right-to-left, applies only when the marker has no format of its own.
    /// </summary>
    private PdfStringFormat GetMarkerStringFormat(PdfOrderedMarker marker, PdfStringFormat format)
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
        // Without a page, alignment is forced to left.
        if (currentPage == null)
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }
        return format;
    }

    /// <summary>
    /// Vertically centres a marker shorter than the list font, e.g. font 12, marker height 8 and y
    /// 100 give y 102; always returns true.
    /// </summary>
    private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult result, float y, float x)
    {
        if (list is PdfSortedList)
        {
            if (list.Font != null && result != null && list.Font.Size > result.actualSize.Height)
            {
                y += list.Font.Size / 2f - result.actualSize.Height / 2f;
                result.actualSize.Height += y;
            }
            DrawOrderMarker(list, result, item, x, y);
        }
        else
        {
            if (list.Font != null && result != null && list.Font.Size > result.actualSize.Height)
            {
                y += list.Font.Size / 2f - result.actualSize.Height / 2f;
                result.actualSize.Height += y;
            }
            DrawUnorderedMarker(list, result, item, x, y);
        }
        return true;
    }

    /// <summary>
    /// Places the marker so it ends at x; image and template markers are drawn in a square sized
    /// from the font.
    /// </summary>
    private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult result, PdfListItem item, float x, float y)
    {
        PdfList unorderedList = list as PdfList;
        PdfMarker marker = unorderedList.Marker;
        PdfFontBase markerFont = GetMarkerFont(marker, item);
        PdfPen markerPen = GetMarkerPen(marker, item);
        PdfBrush markerBrush = GetMarkerBrush(marker, item);
        PdfStringFormat markerFormat = GetMarkerFormat(marker, item);
        if (result == null)
        {
            marker.Size = new SizeF(markerFont.Size, markerFont.Size);
            PointF point = new PointF(x - markerFont.Size, y);
            marker.Draw(canvas, point, markerBrush, markerPen);
            return null;
        }
        PointF location = new PointF(x - result.ActualSize.Width, y);
        marker.Size = result.ActualSize;
        if (marker.Style != PdfUnorderedMarkerStyle.CustomString)
        {
            marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, markerFont.Size);
            marker.Draw(canvas, location, markerBrush, markerPen);
        }
        else
        {
            RectangleF markerBounds = new RectangleF(location, result.ActualSize);
            canvas.DrawStringLayoutResult(result, markerFont, markerPen, markerBrush, markerBounds, markerFormat);
        }
        return null;
    }

    /// <summary>
    /// Draws the number in a box of the column width ending at x, so numbers align within the
    /// column.
    /// </summary>
    private PdfStringLayoutResult DrawOrderMarker(PdfListBase list, PdfStringLayoutResult result, PdfListItem item, float x, float y)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        PdfFontBase markerFont = GetMarkerFont(marker, item);
        PdfStringFormat markerFormat = GetMarkerFormat(marker, item);
        PdfPen markerPen = GetMarkerPen(marker, item);
        PdfBrush markerBrush = GetMarkerBrush(marker, item);
        PointF location = new PointF(x - markerMaxWidth, y);
        RectangleF markerBounds = new RectangleF(location, result.ActualSize);
        markerBounds.Width = markerMaxWidth;
        markerFormat = GetMarkerStringFormat(marker, markerFormat);
        canvas.DrawStringLayoutResult(result, markerFont, markerPen, markerBrush, markerBounds, markerFormat);
        return result;
    }

    /// <summary>
    /// Falls back from marker to item to the current font and stores the result on the marker, so
    /// later calls find the marker font already set and no longer fall back.
    /// </summary>
    private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
    {
        PdfFontBase markerFont = marker.Font;
        if (marker.Font == null)
        {
            markerFont = item.Font;
            if (item.Font == null)
            {
                markerFont = font;
            }
        }
        marker.Font = markerFont;
        return markerFont;
    }

    /// <summary>
    /// Falls back from marker to item to the current format without storing the result.
    /// </summary>
    private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
    {
        PdfStringFormat markerFormat = marker.StringFormat;
        if (marker.StringFormat == null)
        {
            markerFormat = item.StringFormat;
            if (item.StringFormat == null)
            {
                markerFormat = stringFormat;
            }
        }
        return markerFormat;
    }

    /// <summary>
    /// Same fallback chain as the format, for the pen.
    /// </summary>
    private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
    {
        PdfPen markerPen = marker.Pen;
        if (marker.Pen == null)
        {
            markerPen = item.Pen;
            if (item.Pen == null)
            {
                markerPen = pen;
            }
        }
        return markerPen;
    }

    /// <summary>
    /// Same fallback chain as the format, for the brush.
    /// </summary>
    private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
    {
        PdfBrush markerBrush = marker.Brush;
        if (marker.Brush == null)
        {
            markerBrush = item.Brush;
            if (item.Brush == null)
            {
                markerBrush = brush;
            }
        }
        return markerBrush;
    }

    #endregion
}
