/*
 * Lays out and draws a list, including nested sublists, onto a canvas, one page at a time. Layout
 * calls LayoutItems once per page until every item has been placed, raising the page events and
 * moving to the next page between passes. LayoutItems walks the current list by index. When an
 * item has a sublist, it pushes a ListInfo holding the parent list, index, style and marker width
 * onto listStack, and it pops that entry when the sublist runs out. DrawItem draws one item's text
 * and marker. When they do not fit, it stores the leftovers in the RenderOptions value, which the
 * next page's pass picks up. The marker helpers resolve font, format, pen and brush from the
 * marker first, then the item, then the current style.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Lists;

internal class ListLayouter : ElementLayouter
{
    #region Fields

    /// <summary>
    /// Set by Draw, or replaced with the current page's Canvas whenever Layout has a page.
    /// </summary>
    private PdfCanvas currentCanvas;
    /// <summary>
    /// Becomes true only inside LayoutItems, once the top-level list and every pushed sublist are
    /// exhausted; it ends the page loop in Layout.
    /// </summary>
    private bool finished;
    /// <summary>
    /// Starts as the top-level list, becomes a sublist on each push and returns to the saved parent
    /// on each pop.
    /// </summary>
    private LanvoDex.Lists.PdfListBase currentList;
    /// <summary>
    /// Set to -1 just before descending so the increment at the end of the LayoutItems loop lands
    /// on 0; on a pop it points past the item that owned the sublist.
    /// </summary>
    private int itemIndex;
    /// <summary>
    /// Running horizontal offset: the top list's Indent plus the Indent of every sublist currently
    /// entered.
    /// </summary>
    private float indent;
    /// <summary>
    /// Total item height from the pass that finished the list; reported as the height of the layout
    /// result.
    /// </summary>
    private float resultHeight;
    private RectangleF currentBounds;
    private LanvoDex.PdfPageBase currentPage;
    private Stack<ListInfo> listStack = new Stack<ListInfo>();
    /// <summary>
    /// Reset at the start of each page pass to the bounds less the indent; DrawItem then subtracts
    /// each previous item's height from it.
    /// </summary>
    private SizeF remainingSize;
    /// <summary>
    /// Cleared once a begin-page handler has run, so PaginateBounds no longer overwrites bounds the
    /// handler chose.
    /// </summary>
    private bool allowPaginateBounds = true;
    /// <summary>
    /// The style fields below hold the inherited style; ApplyStyle only overwrites them with
    /// non-null values, and ListInfo entries save and restore them across sublists.
    /// </summary>
    private PdfBrush currentBrush;
    private PdfPen currentPen;
    private PdfFontBase currentFont;
    private PdfStringFormat currentFormat;
    /// <summary>
    /// Width of the widest ordered marker in the current sorted list, so every number in that list
    /// shares one column and the text lines up.
    /// </summary>
    private float markerWidth;

    #endregion

    #region Properties

    /// <summary>
    /// Because of the cast with as, this returns null when the layouter's element is not a
    /// PdfListBase.
    /// </summary>
    public LanvoDex.Lists.PdfListBase ResolveList()
    {
        return GetElement() as LanvoDex.Lists.PdfListBase;
    }

    #endregion

    #region Constructors

    public ListLayouter(LanvoDex.Lists.PdfListBase list)
        : base(list)
    {

    }

    #endregion

    #region Methods

    /// <summary>
    /// A zero size is passed on; Layout only swaps an empty size for the page's client size when a
    /// page is present.
    /// </summary>
    public void Draw(PdfCanvas graphics, float x, float y)
    {
        PointF pointf = new PointF(x, y);
        RectangleF rectangleF = new RectangleF(pointf, SizeF.Empty);
        this.Draw(graphics, rectangleF);
    }

    public void Draw(PdfCanvas graphics, PointF location)
    {
        RectangleF rectangleF = new RectangleF(location, SizeF.Empty);
        this.Draw(graphics, rectangleF);
    }

    /// <summary>
    /// Sets up parameters with no page and OnePage layout, so Layout makes a single pass of
    /// LayoutItems on this canvas. The canvas is stored before Layout runs because, without a page,
    /// nothing else supplies it.
    /// </summary>
    public void Draw(PdfCanvas graphics, RectangleF bounds)
    {
        if (graphics == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("עझघहखਉᵩକᰉඛٟ", 18));

        this.currentCanvas = graphics;
        PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
        pdfLayoutParams.Bounds = bounds;
        pdfLayoutParams.Format = new PdfTextLayout();
        pdfLayoutParams.Format.Layout = PdfLayoutType.OnePage;

        this.Layout(pdfLayoutParams);
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        RenderOptions options;
        bool onePage;
        bool cancel;
        ListEndPageLayoutEventArgs listEndPageLayoutEventArgs;

        this.currentPage = param.Page;
        this.currentBounds = param.Bounds;
        RectangleF layoutRectangle = param.Bounds;

        // An empty size with a page means "fill the page": client size minus the origin. For
        // example, a 500x700 client area with bounds at (50,100) gives 450x600.
        if (layoutRectangle.Size == SizeF.Empty && this.currentPage != null)
        {
            this.currentBounds.Size = this.currentPage.GetClientSize();
            this.currentBounds.Width -= this.currentBounds.X;
            this.currentBounds.Height -= this.currentBounds.Y;
        }

        if (this.currentPage != null)
            this.currentCanvas = this.currentPage.Canvas;

        // Options start with no pending remainder. Width carries the Y at which layout on the
        // current page began, and that Y becomes the result's Y.
        options = new RenderOptions();
        options.IsEnabled = false;
        options.Width = this.currentBounds.Y;

        this.currentList = this.ResolveList();
        this.indent = this.ResolveList().Indent;
        // The list's own style applies first. Black brush and the document default font then fill
        // the gaps, because DrawItem reads currentFont.Size without a null check.
        this.ApplyStyle(this.ResolveList());

        if (this.ResolveList().Brush == null)
            this.currentBrush = PdfBrushes.Black;

        if (this.ResolveList().Font == null)
            this.currentFont = PdfNewDocument.DefaultFont;

        // Sorted lists measure their widest marker before any item is drawn, so the first item
        // already uses the shared column width.
        if (this.currentList is LanvoDex.Lists.PdfSortedList)
        {
            this.markerWidth = this.MeasureMarkerWidth(this.currentList as LanvoDex.Lists.PdfSortedList, listStack);
        }

        // In one-page mode the loop ends after the first pass even if items remain.
        onePage = param.Format.Layout == PdfLayoutType.OnePage;

        while (!this.finished)
        {
            // A begin-page handler may cancel the page or replace currentBounds, which is why
            // options.Width is re-read on the next line.
            cancel = this.RaiseBeginPageLayout(currentBounds, currentPage, currentList);
            options.Width = this.currentBounds.Y;
            listEndPageLayoutEventArgs = null;

            if (!cancel)
            {
                // Returns with IsEnabled true if an item was split. Otherwise finished has been
                // set.
                options = this.LayoutItems(options);
                listEndPageLayoutEventArgs = this.RaiseEndPageLayout(currentBounds, currentPage, currentList);
                cancel = listEndPageLayoutEventArgs != null && listEndPageLayoutEventArgs.Cancel;
            }

            if (onePage || cancel)
                break;

            // Without a page, or once finished, no next page is fetched; the while condition
            // decides whether another pass runs.
            if (this.currentPage == null || this.finished)
                continue;

            // A next page supplied by the end-page handler takes precedence over GetNextPage.
            if (listEndPageLayoutEventArgs != null && listEndPageLayoutEventArgs.NextPage != null)
                this.currentPage = listEndPageLayoutEventArgs.NextPage;
            else
                this.currentPage = this.GetNextPage(this.currentPage);

            this.currentCanvas = this.currentPage.Canvas;
            layoutRectangle = param.Bounds;

            // After a split, DrawItem has set currentBounds.Y to 0, so here the full client height
            // less zero is used. For example, a 700-high client area gives 700.
            if (layoutRectangle.Size == SizeF.Empty)
            {
                this.currentBounds.Size = this.currentPage.GetClientSize();
                this.currentBounds.Width -= this.currentBounds.X;
                this.currentBounds.Height -= this.currentBounds.Y;
            }

            // Paginate bounds replace the computed bounds on continuation pages, unless a
            // begin-page handler has already chosen bounds.
            if (param.Format != null && param.Format.UsePaginateBounds && this.allowPaginateBounds)
            {
                this.currentBounds = param.Format.PaginateBounds;
            }
        }

        // Emptied so a later layout with this layouter starts with no saved parents.
        listStack.Clear();
        // Y is where layout began on the last page used (0 after a split), and the height is the
        // total recorded when the list finished.
        RectangleF resultBounds = new RectangleF(this.currentBounds.X, options.Width, this.currentBounds.Width, this.resultHeight);
        PdfLayoutResult result = new PdfLayoutResult(this.currentPage, resultBounds);

        return result;
    }

    #region Styles

    /// <summary>
    /// Lays out every item's number with measureOnly set, so each is measured against the full
    /// remaining size without column alignment, and keeps the widest. Numbers run from StartNumber,
    /// so 12 items starting at 1 measure 1 through 12. The stack carries the ancestors, so
    /// hierarchical prefixes are included in the width. Returns -1 for an empty list. The marker's
    /// CurrentIndex is left at the last number measured.
    /// </summary>
    private float MeasureMarkerWidth(LanvoDex.Lists.PdfSortedList list, Stack<ListInfo> stack)
    {
        int num = 0;
        float result = -1f;
        PdfStringLayoutResult pdfStringLayoutResult = null;

        while (num < list.Items.Count)
        {
            pdfStringLayoutResult = this.LayoutOrderedMarker(list, list.Items[num],
                num + list.Marker.StartNumber,
                stack, true);

            if (result < pdfStringLayoutResult.ActualSize.Width)
                result = pdfStringLayoutResult.ActualSize.Width;

            num++;
        }

        return result;
    }

    /// <summary>
    /// Only non-null settings overwrite, so anything the list leaves unset is inherited from the
    /// enclosing list or item.
    /// </summary>
    private void ApplyStyle(LanvoDex.Lists.PdfListBase list)
    {
        if (list.Font != null)
            this.currentFont = list.Font;

        if (list.Pen != null)
            this.currentPen = list.Pen;

        if (list.StringFormat != null)
            this.currentFormat = list.StringFormat;

        if (list.Brush != null)
            this.currentBrush = list.Brush;
    }

    /// <summary>
    /// Same inheritance rule as the list overload, applied to the item that owns a sublist before
    /// that sublist's own settings.
    /// </summary>
    private void ApplyStyle(LanvoDex.Lists.PdfListItem item)
    {
        if (item.Font != null)
            currentFont = item.Font;

        if (item.Pen != null)
            currentPen = item.Pen;

        if (item.StringFormat != null)
            currentFormat = item.StringFormat;

        if (item.Brush != null)
            currentBrush = item.Brush;
    }

    #endregion

    #region Item layout

    /// <summary>
    /// Draws items from itemIndex onward on the current page, descending into and climbing out of
    /// sublists, until the list is done or an item does not fit. It returns the options so Layout
    /// can pass any leftover text to the next page's call.
    /// </summary>
    private RenderOptions LayoutItems(RenderOptions options)
    {
        LanvoDex.Lists.PdfListItem pdfListItem = null;

        float itemHeight = 0f;
        float totalHeight = 0f;
        float y = currentBounds.Y;
        float x = currentBounds.X;

        // Width is recomputed from the current indent each pass; height shrinks item by item
        // inside DrawItem.
        remainingSize = currentBounds.Size;
        remainingSize.Width -= this.indent;

        while (true)
        {
            // The end of the current list either finishes the whole layout (no saved parent) or
            // resumes the parent list.
            if (itemIndex >= currentList.Items.Count)
            {
                if (listStack.Count == 0)
                {
                    this.resultHeight = totalHeight;
                    this.finished = true;
                    return options;
                }

                // Level() plus one becomes the parent's next index. The loop then continues
                // without the increment at its end, so that item is not skipped.
                ListInfo listInfo = listStack.Pop();
                itemIndex = listInfo.Level() + 1;
                // The indent must be undone while currentList is still the sublist, because its
                // Indent is what was added on entry.
                indent -= currentList.Indent;
                remainingSize.Width += currentList.Indent;
                // Restores the parent's marker column width saved when the sublist was entered.
                markerWidth = listInfo.Indent;
                this.currentBrush = listInfo.Brush();
                this.currentPen = listInfo.Pen();
                this.currentFont = listInfo.Font();
                this.currentFormat = listInfo.StringFormat();
                currentList = listInfo.List();

                continue;
            }

            pdfListItem = currentList.Items[itemIndex];

            // The begin-item event is skipped when the item is being resumed from a previous page,
            // so it is raised once per item.
            if (currentPage != null && !options.IsEnabled)
            {
                this.RaiseBeginItemLayout(pdfListItem, currentPage);
            }

            // itemHeight is the previous item's height on entry. DrawItem adds it to y to find
            // this item's top, then replaces it with this item's height. For example, y 100 plus a
            // previous height of 14 gives a top of 114.
            this.DrawItem(ref options, x, currentList, itemIndex, indent,
                    listStack, pdfListItem, ref itemHeight, ref y);

            totalHeight += itemHeight;

            // The item was split: return with itemIndex still on it, so the next page's pass
            // resumes the same item.
            if (options.IsEnabled)
            {
                return options;
            }

            if (currentPage != null)
            {
                this.RaiseEndItemLayout(pdfListItem, currentPage);
            }

            // Clears the marker-drawn flag so the next item draws its own marker.
            options.IsUnderlined = false;

            // Sublists with no items are not entered.
            if (pdfListItem.SubList != null && pdfListItem.SubList.Items.Count > 0)
            {
                // For a sorted parent, CurrentIndex is set first so GetNumber yields this item's
                // number. That text is saved so hierarchical child markers can prefix it, along
                // with the parent's marker width.
                if (currentList is LanvoDex.Lists.PdfSortedList)
                {
                    LanvoDex.Lists.PdfSortedList pdfSortedList = currentList as LanvoDex.Lists.PdfSortedList;
                    pdfSortedList.Marker.CurrentIndex = itemIndex;

                    ListInfo info = new ListInfo(currentList, itemIndex, pdfSortedList.Marker.GetNumber());
                    info.SetBrush(this.currentBrush);
                    info.SetFont(this.currentFont);
                    info.SetStringFormat(this.currentFormat);
                    info.SetPen(this.currentPen);
                    info.Indent = markerWidth;
                    listStack.Push(info);
                }
                else
                {
                    ListInfo info = new ListInfo(currentList, itemIndex);
                    info.SetBrush(this.currentBrush);
                    info.SetFont(this.currentFont);
                    info.SetStringFormat(this.currentFormat);
                    info.SetPen(this.currentPen);
                    listStack.Push(info);
                }

                currentList = pdfListItem.SubList;

                if (currentList is LanvoDex.Lists.PdfSortedList)
                {
                    // Measured after the push, so the parent's saved number is part of each child
                    // marker's width.
                    markerWidth = this.MeasureMarkerWidth(currentList as LanvoDex.Lists.PdfSortedList, listStack);
                }

                // -1 so the increment below starts the sublist at its first item.
                itemIndex = -1;
                this.indent += currentList.Indent;
                remainingSize.Width -= currentList.Indent;

                // Item style first, then the sublist's, so the sublist's own non-null settings
                // win.
                this.ApplyStyle(pdfListItem);
                this.ApplyStyle(currentList);
            }

            itemIndex++;
        }
    }

    /// <summary>
    /// Draws one item's text at the current indent plus marker width and text indent, then its
    /// marker beside it. It reports the item's height through height, and through y the top at
    /// which the text was drawn. When text or marker does not fit, it stores the leftovers and
    /// resets y, height and the bounds' Y to 0 for the next page.
    /// </summary>
    private void DrawItem(ref RenderOptions options, float x, LanvoDex.Lists.PdfListBase list, int index, float listIndent,
        Stack<ListInfo> stack, LanvoDex.Lists.PdfListItem item,
        ref float height, ref float y)
    {
        PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult textResult = null;
        bool flag = false;
        float textIndent = list.TextIndent;
        // height still holds the previous item's height here, so top is the previous top moved
        // down by it.
        float top = height + y;
        float position = listIndent + x;
        float textHeight = 0f;
        float markerHeight = 0f;
        SizeF size = this.remainingSize;
        string text = item.Text;
        string markerText = null;
        PdfBrush brush = this.currentBrush;
        PdfPen pen;
        PdfFontBase font;
        PdfStringFormat stringFormat;
        LanvoDex.Lists.PdfMarkerBase marker;
        bool fits;
        float textX;

        // Item settings override the inherited style for this item only; the fields are not
        // changed.
        if (item.Brush != null)
            brush = item.Brush;

        pen = this.currentPen;
        if (item.Pen != null)
            pen = item.Pen;

        font = this.currentFont;
        if (item.Font != null)
            font = item.Font;

        stringFormat = this.currentFormat;
        if (item.StringFormat != null)
            stringFormat = item.StringFormat;

        // When a page is present, the remaining width must hold at least one font-size unit, or an
        // exception is thrown.
        if ((remainingSize.Width <= 0f || remainingSize.Width < font.Size) && currentPage != null)
            throw new Exception(PdfNamedAction.DecryptString("", 16));

        remainingSize.Height -= height;

        if (list is LanvoDex.Lists.PdfList)
            marker = (list as LanvoDex.Lists.PdfList).Marker;
        else
            marker = (list as LanvoDex.Lists.PdfSortedList).Marker;

        // Resuming a split item: draw the remaining text and marker text stored on the previous
        // page instead of the item's own text.
        if (options.IsEnabled)
        {
            text = options.Label;
            markerText = options.Caption;
        }

        fits = true;

        // A remaining custom-string marker is laid out again from its leftover text.
        if (markerText != null && marker is LanvoDex.Lists.PdfMarker
            && (marker as LanvoDex.Lists.PdfMarker).Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = pdfStringLayouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), remainingSize);
            position += markerResult.ActualSize.Width;
            options.Margin = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            fits = true;
        }
        else
        {
            // Sorted lists use the shared column width so text lines up; unordered markers use
            // their own width.
            markerResult = this.CreateMarkerResult(index, list, stack, item);

            if (markerResult != null)
            {
                if (list is LanvoDex.Lists.PdfSortedList)
                {
                    position += markerWidth;
                    options.Margin = markerWidth;
                }
                else
                {
                    position += markerResult.ActualSize.Width;
                    options.Margin = markerResult.ActualSize.Width;
                }

                markerHeight = markerResult.ActualSize.Height;

                // With a page, the marker must be strictly shorter than the height still
                // available.
                if (currentPage != null)
                    fits = markerHeight < remainingSize.Height;

                if (markerResult.Empty)
                    fits = false;
            }
            else
            {
                // A null result comes from image and template markers, whose Size was set to a
                // font-size square during layout.
                LanvoDex.Lists.PdfMarker unorderedMarker = marker as LanvoDex.Lists.PdfMarker;
                position += unorderedMarker.Size.Width;
                options.Margin = unorderedMarker.Size.Width;
                markerHeight = unorderedMarker.Size.Height;

                if (currentPage != null)
                    fits = markerHeight < remainingSize.Height;
            }
        }

        // markerText is only non-null when resuming, so on a fresh item this forces fits to true,
        // whatever the height checks above found.
        if (IsNullOrEmpty(markerText))
            fits = true;

        // Text width is the remaining width less the marker margin and a text indent, using the
        // item's indent when it is non-zero and the list's otherwise. For example, 400 - 20 - 5
        // gives 375.
        if (text != null && fits)
        {
            size = this.remainingSize;
            size.Width -= options.Margin;

            if (item.TextIndent != 0f)
                size.Width -= item.TextIndent;
            else
                size.Width -= textIndent;

            if ((size.Width <= 0f || size.Width < font.Size) && currentPage != null)
                throw new Exception(PdfNamedAction.DecryptString("", 16));

            textX = position;

            // Right-to-left text moves back over the marker margin, and for right or centre
            // alignment also over the list indent.
            if (marker.RightToLeft)
            {
                textX -= options.Margin;

                if (stringFormat != null
                    && (stringFormat.Alignment == PdfTextAlignment.Right || stringFormat.Alignment == PdfTextAlignment.Center))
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

            // Without a page the format is cloned before being forced to left alignment, so the
            // shared format object is not altered.
            if (currentPage == null && stringFormat != null)
            {
                stringFormat = (PdfStringFormat)stringFormat.Clone();
                stringFormat.Alignment = PdfTextAlignment.Left;
            }

            textResult = pdfStringLayouter.Layout(text, font, stringFormat, size);
            RectangleF layoutRectangle = new RectangleF(textX, top, size.Width, size.Height);
            currentCanvas.DrawStringLayoutResult(textResult, font, pen, brush, layoutRectangle, stringFormat);
            y = top;
            textHeight = textResult.ActualSize.Height;
        }

        // The item's height is the taller of its text and its marker.
        if (textHeight < markerHeight)
            height = markerHeight;
        else
            height = textHeight;

        // Everything fit: no leftover text, no leftover marker text, and the fits flag still set.
        if ((textResult == null || IsNullOrEmpty(textResult.Remainder))
            && (markerResult == null || IsNullOrEmpty(markerResult.Remainder))
            && fits)
        {
            options.IsEnabled = false;
        }
        else
        {
            // Split: y and height go to 0 so the next page starts at its top.
            y = 0f;
            height = 0f;

            if (textResult != null)
            {
                options.Label = textResult.Remainder;

                // If the remainder is the whole text, nothing was placed, so the marker is not
                // drawn on this page.
                if (textResult.Remainder == item.Text)
                    fits = false;
            }
            else if (fits)
            {
                options.Label = null;
            }
            else
            {
                // Nothing was drawn and the item did not fit, so the whole text is carried over.
                options.Label = item.Text;
            }

            if (markerResult != null)
                options.Caption = markerResult.Remainder;
            else
                options.Caption = null;

            // Width 0 and bounds Y 0 make the next page's layout, and its reported Y, start at the
            // top.
            options.IsEnabled = true;
            options.Width = 0f;
            currentBounds.Y = 0f;
        }

        // Padding is the x where the marker's right edge meets the text. For centred text it
        // shifts to the text's actual start: position 60, width 300 and text width 100 give 60 +
        // 150 - 50 = 160. Right alignment gives 260.
        if (textResult != null)
        {
            options.Padding = position;

            if (stringFormat != null)
            {
                switch (stringFormat.Alignment)
                {
                    case PdfTextAlignment.Center:
                        options.Padding = position + size.Width / 2f - textResult.ActualSize.Width / 2f;
                        break;

                    case PdfTextAlignment.Right:
                        options.Padding = position + size.Width - textResult.ActualSize.Width;
                        break;
                }
            }

            // Right-to-left markers sit after the text, so the x moves past the text width and
            // indent.
            if (marker.RightToLeft)
            {
                options.Padding += textResult.ActualSize.Width;

                if (item.TextIndent != 0f)
                    options.Padding += item.TextIndent;
                else
                    options.Padding += textIndent;

                if (stringFormat != null
                    && (stringFormat.Alignment == PdfTextAlignment.Right || stringFormat.Alignment == PdfTextAlignment.Center))
                {
                    options.Padding -= listIndent;
                }
            }
        }

        // A custom-string marker is drawn whenever a layout exists, resumed pages included. The
        // method returns before the fits and already-drawn checks.
        if (marker is LanvoDex.Lists.PdfMarker
            && (marker as LanvoDex.Lists.PdfMarker).Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                flag = this.DrawMarker(list, item, markerResult, top, options.Padding);
                options.IsUnderlined = true;
                options.Margin = markerResult.ActualSize.Width;
            }

            return;
        }

        // After a split, IsUnderlined stays set from the earlier page, so the marker is not drawn
        // twice for one item.
        if (!fits || options.IsUnderlined)
            return;

        flag = this.DrawMarker(list, item, markerResult, top, options.Padding);
        options.IsUnderlined = flag;

        // Margin goes back to the marker's own width for later calculations.
        if (list is LanvoDex.Lists.PdfSortedList)
            options.Margin = markerResult.ActualSize.Width;
        else
            options.Margin = (marker as LanvoDex.Lists.PdfMarker).Size.Width;
    }

    /// <summary>
    /// Same result as string.IsNullOrEmpty: true for null or for a zero-length string.
    /// </summary>
    private static bool IsNullOrEmpty(string value)
    {
        if (value != null)
        {
            return value == string.Empty;
        }
        return true;
    }

    #endregion

    #region Events

    /// <summary>
    /// Item events are raised on the top-level list returned by ResolveList, even for items of
    /// nested sublists.
    /// </summary>
    private void RaiseEndItemLayout(LanvoDex.Lists.PdfListItem item, LanvoDex.PdfPageBase page)
    {
        EndItemLayoutEventArgs e = new EndItemLayoutEventArgs(item, page);
        this.ResolveList().OnEndItemLayout(e);
    }

    private void RaiseBeginItemLayout(LanvoDex.Lists.PdfListItem item, LanvoDex.PdfPageBase page)
    {
        BeginItemLayoutEventArgs e = new BeginItemLayoutEventArgs(item, page);
        this.ResolveList().OnBeginItemLayout(e);
    }

    /// <summary>
    /// Returns null when there is no page or the top-level list does not raise end-page events;
    /// Layout treats null as not cancelled and as supplying no next page.
    /// </summary>
    private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF bounds, LanvoDex.PdfPageBase page, LanvoDex.Lists.PdfListBase list)
    {
        ListEndPageLayoutEventArgs listEndPageLayoutEventArgs = null;

        if (this.ResolveList().RaiseEndPageLayout)
        {
            if (page != null)
            {
                PdfLayoutResult result = new PdfLayoutResult(page, bounds);
                listEndPageLayoutEventArgs = new ListEndPageLayoutEventArgs(result, list);
                this.ResolveList().OnEndPageLayout(listEndPageLayoutEventArgs);
            }
        }

        return listEndPageLayoutEventArgs;
    }

    /// <summary>
    /// The handler may replace currentBounds. Clearing allowPaginateBounds keeps Layout from
    /// overwriting those bounds with PaginateBounds.
    /// </summary>
    private bool RaiseBeginPageLayout(RectangleF bounds, LanvoDex.PdfPageBase page, LanvoDex.Lists.PdfListBase list)
    {
        bool cancel = false;
        if (this.ResolveList().RaiseBeginPageLayout)
        {
            if (page != null)
            {
                ListBeginPageLayoutEventArgs listBeginPage = new ListBeginPageLayoutEventArgs(bounds, page, list);
                this.ResolveList().OnBeginPageLayout(listBeginPage);

                cancel = listBeginPage.Cancel;
                this.currentBounds = listBeginPage.Bounds;

                this.allowPaginateBounds = false;
            }
        }

        return cancel;
    }

    #endregion

    #region Markers

    /// <summary>
    /// Sorted lists get their number laid out into the shared column. Other lists get the unordered
    /// marker layout, whose size output is discarded here.
    /// </summary>
    private PdfStringLayoutResult CreateMarkerResult(int index, LanvoDex.Lists.PdfListBase list, Stack<ListInfo> stack, PdfListItem item)
    {
        if (list is LanvoDex.Lists.PdfSortedList)
        {
            return this.LayoutOrderedMarker(list, item, index, stack, false);
        }
        else
        {
            SizeF size = SizeF.Empty;
            return this.LayoutUnorderedMarker(list, item, ref size);
        }
    }

    /// <summary>
    /// Custom strings are laid out as text. Image and template styles return null and take a square
    /// the size of the font, so a 12-unit font gives 12x12. Other styles lay out the style's glyph
    /// in ZapfDingbats. Size keeps the bare glyph size, while the returned layout grows by the pen
    /// width on each side, so a pen of width 2 adds 4 both ways.
    /// </summary>
    private PdfStringLayoutResult LayoutUnorderedMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, ref SizeF markerSize)
    {
        LanvoDex.Lists.PdfMarker pdfMarker = (list as LanvoDex.Lists.PdfList).Marker;
        PdfStringLayoutResult pdfStringLayoutResult = null;
        PdfFontBase pdfFontBase = this.GetMarkerFont(pdfMarker, item);
        PdfStringFormat pdfStringFormat = this.GetMarkerFormat(pdfMarker, item);
        PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();

        switch (pdfMarker.Style)
        {
            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString:
                pdfStringLayoutResult = pdfStringLayouter.Layout(pdfMarker.Text, pdfFontBase, pdfStringFormat, remainingSize);
                break;

            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomImage:
                markerSize = new SizeF(pdfFontBase.Size, pdfFontBase.Size);
                pdfMarker.Size = markerSize;
                break;

            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomTemplate:
                markerSize = new SizeF(pdfFontBase.Size, pdfFontBase.Size);
                pdfMarker.Size = markerSize;
                break;

            default:
                PdfFont font = new PdfFont(PdfFontFamily.ZapfDingbats, pdfFontBase.Size);
                pdfStringLayoutResult = pdfStringLayouter.Layout(pdfMarker.GetStyleText(), font, null, remainingSize);
                pdfMarker.Size = pdfStringLayoutResult.ActualSize;

                if (pdfMarker.Pen != null)
                {
                    pdfStringLayoutResult.actualSize = new SizeF(pdfStringLayoutResult.ActualSize.Width + 2f * pdfMarker.Pen.Width, pdfStringLayoutResult.ActualSize.Height + 2f * pdfMarker.Pen.Width);
                }
                break;
        }

        return pdfStringLayoutResult;
    }

    private PdfStringLayoutResult LayoutOrderedMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, int number,
        Stack<ListInfo> stack, bool measureOnly)
    {
        LanvoDex.Lists.PdfSortedList pdfSortedList = (list as LanvoDex.Lists.PdfSortedList);

        LanvoDex.Lists.PdfOrderedMarker pdfOrderedMarker = pdfSortedList.Marker;
        // Setting CurrentIndex first makes GetNumber return the text for this number; with style
        // None the marker text stays empty.
        pdfOrderedMarker.CurrentIndex = number;

        string text = string.Empty;

        if (pdfSortedList.Marker.Style != PdfNumberStyle.None)
        {
            text = pdfSortedList.Marker.GetNumber() + pdfSortedList.Marker.Suffix;
        }

        // Stack ToArray lists the innermost parent first, so each parent's saved number is
        // prepended with that parent's delimiter. For example, a parent saved as 2 with delimiter
        // '.' and a child text of 3) give 2.3). The walk stops at a parent that is not sorted, has
        // no number style, or does not use the hierarchy itself.
        if (pdfSortedList.MarkerHierarchy)
        {
            ListInfo[] array = stack.ToArray();

            for (int k = 0; k < array.Length; k++)
            {
                ListInfo listInfo = array[k];
                pdfSortedList = (listInfo.List() as LanvoDex.Lists.PdfSortedList);

                if (pdfSortedList == null || pdfSortedList.Marker.Style == PdfNumberStyle.None)
                    break;

                pdfOrderedMarker = pdfSortedList.Marker;
                text = listInfo.Text() + pdfOrderedMarker.Delimiter + text;

                if (!pdfSortedList.MarkerHierarchy)
                    break;
            }
        }

        PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
        // pdfSortedList was reassigned while walking parents, so the list being laid out is
        // fetched again.
        pdfSortedList = (list as LanvoDex.Lists.PdfSortedList);
        pdfOrderedMarker = pdfSortedList.Marker;

        PdfFontBase pdfFontBase = this.GetMarkerFont(pdfOrderedMarker, item);
        PdfStringFormat pdfStringFormat = this.GetMarkerFormat(pdfOrderedMarker, item);

        SizeF size = new SizeF(remainingSize.Width, remainingSize.Height);

        // When drawing, the number is fitted into the shared column with the marker alignment;
        // measuring uses the full remaining size and the unaltered format.
        if (!measureOnly)
        {
            size.Width = markerWidth;
            pdfStringFormat = this.AlignMarkerFormat(pdfOrderedMarker, pdfStringFormat);
        }

        return pdfStringLayouter.Layout(text, pdfFontBase, pdfStringFormat, size);
    }

    /// <summary>
    /// Always works on a new or cloned format, so the caller's format is not changed. Without a
    /// format of its own, the marker is right-aligned so numbers end at the text, or left-aligned
    /// for right-to-left. Without a page, alignment is forced to left.
    /// </summary>
    private PdfStringFormat AlignMarkerFormat(LanvoDex.Lists.PdfOrderedMarker marker, PdfStringFormat format)
    {
        if (format == null)
        {
            format = new PdfStringFormat();
        }
        else
        {
            format = (PdfStringFormat)format.Clone();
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
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }

        return format;
    }

    /// <summary>
    /// When the list font is taller than the marker, y moves down by half the difference to centre
    /// the marker. For example, y 100, font 12 and marker height 8 give 102. The method always
    /// returns true.
    /// </summary>
    private bool DrawMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item,
        PdfStringLayoutResult markerResult, float y, float x)
    {
        if (list is LanvoDex.Lists.PdfSortedList)
        {
            if (list.Font != null)
            {
                if (markerResult != null)
                {
                    if (list.Font.Size > markerResult.actualSize.Height)
                    {
                        y = y +
                            (list.Font.Size / 2f) -
                            (markerResult.actualSize.Height / 2f);

                        markerResult.actualSize.Height = markerResult.actualSize.Height + y;
                    }
                }
            }

            this.DrawOrderedMarker(list, markerResult, item, x, y);
        }
        else
        {
            if (list.Font != null)
            {
                if (markerResult != null)
                {
                    if (list.Font.Size > markerResult.actualSize.Height)
                    {
                        y = y +
                            (list.Font.Size / 2f) -
                            (markerResult.actualSize.Height / 2f);

                        markerResult.actualSize.Height = markerResult.actualSize.Height + y;
                    }
                }
            }

            DrawUnorderedMarker(list, markerResult, item, x, y);
        }

        return true;
    }

    /// <summary>
    /// The marker is placed so its right edge sits at x. A custom string is drawn as laid-out text,
    /// other glyph styles draw through the marker with a ZapfDingbats font, and a null layout uses
    /// a square the size of the font.
    /// </summary>
    private PdfStringLayoutResult DrawUnorderedMarker(LanvoDex.Lists.PdfListBase list,
        PdfStringLayoutResult markerResult, LanvoDex.Lists.PdfListItem item, float x, float y)
    {
        LanvoDex.Lists.PdfList pdfList = list as LanvoDex.Lists.PdfList;
        LanvoDex.Lists.PdfMarker pdfMarker = pdfList.Marker;
        PdfFontBase font = this.GetMarkerFont(pdfMarker, item);
        PdfPen pen = this.GetMarkerPen(pdfMarker, item);
        PdfBrush brush = this.GetMarkerBrush(pdfMarker, item);
        PdfStringFormat format = this.GetMarkerFormat(pdfMarker, item);

        if (markerResult != null)
        {
            PointF location = new PointF(x - markerResult.ActualSize.Width, y);
            pdfMarker.Size = markerResult.ActualSize;

            if (pdfMarker.Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
            {
                RectangleF layoutRectangle = new RectangleF(location, markerResult.ActualSize);
                this.currentCanvas.DrawStringLayoutResult(markerResult, font, pen, brush, layoutRectangle, format);
            }
            else
            {
                pdfMarker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                pdfMarker.Draw(currentCanvas, location, brush, pen);
            }
        }
        else
        {
            pdfMarker.Size = new SizeF(font.Size, font.Size);
            PointF pointF = new PointF(x - font.Size, y);
            pdfMarker.Draw(currentCanvas, pointF, brush, pen);
        }

        return null;
    }

    /// <summary>
    /// Draws the number in a box markerWidth wide that ends at x. With the aligned format, numbers
    /// of different widths end at the same column.
    /// </summary>
    private PdfStringLayoutResult DrawOrderedMarker(LanvoDex.Lists.PdfListBase list,
        PdfStringLayoutResult markerResult, LanvoDex.Lists.PdfListItem item, float x, float y)
    {
        LanvoDex.Lists.PdfSortedList pdfSortedList = list as LanvoDex.Lists.PdfSortedList;
        LanvoDex.Lists.PdfOrderedMarker pdfOrderedMarker = pdfSortedList.Marker;
        PdfFontBase font = this.GetMarkerFont(pdfOrderedMarker, item);
        PdfStringFormat stringFormat = this.GetMarkerFormat(pdfOrderedMarker, item);
        PdfPen pen = this.GetMarkerPen(pdfOrderedMarker, item);
        PdfBrush brush = this.GetMarkerBrush(pdfOrderedMarker, item);
        PointF location = new PointF(x - markerWidth, y);
        RectangleF layoutRectangle = new RectangleF(location, markerResult.ActualSize);
        layoutRectangle.Width = markerWidth;
        stringFormat = this.AlignMarkerFormat(pdfOrderedMarker, stringFormat);
        this.currentCanvas.DrawStringLayoutResult(markerResult, font, pen, brush, layoutRectangle, stringFormat);

        return markerResult;
    }

    /// <summary>
    /// Marker font first, then item font, then the current font. The choice is stored on the
    /// marker, so later items reuse it.
    /// </summary>
    private PdfFontBase GetMarkerFont(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
    {
        PdfFontBase result = null;

        if (marker.Font == null)
        {
            if (item.Font != null)
            {
                result = item.Font;
            }
            else
            {
                result = this.currentFont;
            }

            marker.Font = result;
        }
        else
        {
            result = marker.Font;
        }

        return result;
    }

    /// <summary>
    /// Same precedence as the font (marker, then item, then current), but nothing is stored on the
    /// marker.
    /// </summary>
    private PdfStringFormat GetMarkerFormat(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
    {
        PdfStringFormat result = null;

        if (marker.StringFormat == null)
        {
            if (item.StringFormat != null)
            {
                result = item.StringFormat;
            }
            else
            {
                result = this.currentFormat;
            }
        }
        else
        {
            result = marker.StringFormat;
        }

        return result;
    }

    /// <summary>
    /// Marker pen, then item pen, then the current pen, which may be null if no list set one.
    /// </summary>
    private PdfPen GetMarkerPen(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
    {
        PdfPen result = null;

        if (marker.Pen == null)
        {
            if (item.Pen != null)
            {
                result = item.Pen;
            }
            else
            {
                result = this.currentPen;
            }
        }
        else
        {
            result = marker.Pen;
        }

        return result;
    }

    /// <summary>
    /// Marker brush, then item brush, then the current brush, which Layout defaults to black.
    /// </summary>
    private PdfBrush GetMarkerBrush(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
    {
        PdfBrush result = null;

        if (marker.Brush == null)
        {
            if (item.Brush != null)
            {
                result = item.Brush;
            }
            else
            {
                result = this.currentBrush;
            }
        }
        else
        {
            result = marker.Brush;
        }

        return result;
    }

    #endregion

    #endregion
}
