/*
 * Lays a nested list out onto one or more PDF pages, drawing each item's marker and text and
 * moving down the layout bounds. ComputeLayout drives a page loop that raises page events and
 * calls LayoutItems once per page. LayoutItems walks the item tree depth-first with an explicit
 * stack of parent positions and styles, so an unfinished list can resume on the next page.
 * LayoutItem sizes and draws one item's text, then places the marker beside it. Layout progress
 * lives in instance fields (current list, item index, indent, styles, bounds), so these members
 * share state rather than passing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Lists;

internal class ListLayouter : WidgetLayoutBase
{
    #region Fields

    /// <summary>
    /// Set once the last item of the outermost list has been laid out; ends the page loop in
    /// ComputeLayout.
    /// </summary>
    private bool finished;
    private PdfListBase currentList;
    /// <summary>
    /// Holds one entry per ancestor list while a sub-list is being laid out, capturing where to
    /// resume and which styles to restore.
    /// </summary>
    private Stack<ListItem> listStack;
    private PdfCanvas currentCanvas;
    /// <summary>
    /// Index of the next item to lay out in currentList. It survives between LayoutItems calls, so
    /// layout resumes on a new page at the item that overflowed.
    /// </summary>
    private int currentItemNoIndex;
    /// <summary>
    /// Sum of the Indent values of the current list and all its ancestors, added to the left edge
    /// of every item.
    /// </summary>
    private float currentIndent;
    /// <summary>
    /// Height of the items laid out by the final LayoutItems pass, reported in the layout result.
    /// </summary>
    private float listHeight;
    /// <summary>
    /// Cleared once a begin-page handler has run with a page, after which PaginateBounds no longer
    /// replaces the bounds on new pages.
    /// </summary>
    private bool isFirstTimeLayout = true;
    private RectangleF currentLayoutBounds;
    private PdfPageBase currentPage;
    /// <summary>
    /// Space still free for items: the width shrinks by nested indents, and the height shrinks by
    /// the previous item's height as each item is placed.
    /// </summary>
    private SizeF currentLayoutSize;
    private PdfBrush currentBrush;
    private PdfPen currentPen;
    private PdfFontBase currentFont;
    private PdfStringFormat currentFormat;
    /// <summary>
    /// Width of the widest marker of the current sorted list, used as a shared marker column so the
    /// item texts line up.
    /// </summary>
    private float listMarkerLength;
    #endregion

    #region Contructor

    public ListLayouter(PdfListBase list): base(list)
    {
        listStack = new Stack<ListItem>();
    }

    #endregion

    #region Properties

    public PdfListBase ResolvedList
    {
        get
        {
            return GetLayoutWidget() as PdfListBase;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Draws list on the canvas using the specified location with no layout information.
    /// </summary>
    /// <param name="canvas">Canvas to draw on.</param>
    /// <param name="x">x-coordinate of the point where the text should be printed.</param>
    /// <param name="y">y-coordinate of the point where the text should be printed.</param>
    public void DrawAt(PdfCanvas canvas, float x, float y)
    {
        // Create new PointF.
        PointF location = new PointF(x, y);
        // Create new RectangleF and call Draw with required signature.
        RectangleF layoutRect = new RectangleF(location, SizeF.Empty);
        // Call Draw.
        this.Draw(canvas, layoutRect);
    }

    /// <summary>
    /// Same as DrawAt but takes a point. The empty size makes ComputeLayout lay out without a page,
    /// so no page events are raised.
    /// </summary>
    public void DrawAtPoint(PdfCanvas canvas, PointF location)
    {
        // Create new RectangleF and call Draw with required signature.
        RectangleF layoutRect = new RectangleF(location, SizeF.Empty);
        // Call Draw.
        this.Draw(canvas, layoutRect);
    }

    /// <summary>
    /// Draws the list on the specified canvas within the layout rectangle, on one page only.
    /// </summary>
    /// <param name="canvas">Canvas to draw on.</param>
    /// <param name="layoutRect">Layout rectangle.</param>
    public void Draw(PdfCanvas canvas, RectangleF layoutRect)
    {
        // The argument name passed to the exception differs from the parameter name.
        if (canvas == null)
            throw new ArgumentNullException("graphics");

        // Set the layout graphics context
        this.currentCanvas = canvas;
        // Create new PdfTextlayout.
        PdfTextLayout layout = new PdfTextLayout();
        // Set Layout type.
        layout.Layout = PdfLayoutType.OnePage;
        // Create new PdfLayoutParams.
        PdfLayoutParams para = new PdfLayoutParams();
        // Set Bounds.
        para.Bounds = layoutRect;
        // Set layout.
        para.Format = layout;
        // Call Draw with new signature.
        this.ComputeLayout(para);
    } 

    /// <summary>
    /// Runs the page loop. Each pass raises BeginPageLayout (which may cancel or move the bounds),
    /// lays out as many items as fit, and raises EndPageLayout (which may cancel or supply the next
    /// page). OnePage layouts stop after the first pass.
    /// </summary>
    protected override PdfLayoutResult ComputeLayout(PdfLayoutParams param)
    {
        ListEndPageLayoutEventArgs args = null;
        LayoutState state;
        bool cancel;
        bool onePageOnly;

        this.currentPage = param.Page;
        this.currentLayoutBounds = param.Bounds;
        RectangleF sourceBounds = param.Bounds;

        // With no explicit size, the page's client area is used from the origin onward. For
        // example, origin (20,30) on a 500x700 client area gives 480x670.
        if (sourceBounds.Size == SizeF.Empty && currentPage != null)
        {
            currentLayoutBounds.Size = this.currentPage.GetClientSize();
            currentLayoutBounds.Width -= currentLayoutBounds.X;
            currentLayoutBounds.Height -= currentLayoutBounds.Y;
        }

        // Set the layout canvas
        if (currentPage != null)
            currentCanvas = currentPage.Canvas;

        state = new LayoutState();
        state.NeedsNewPage = false;
        state.Y = currentLayoutBounds.Y;
        // Layout starts at the root list. ResolvedList is re-read here, while currentList changes
        // as sub-lists are entered.
        this.currentList = this.ResolvedList;
        this.currentIndent = ResolvedList.Indent;
        // Only non-null list styles are copied; the two checks below supply defaults for a missing
        // brush or font.
        SetElementStyle(ResolvedList);

        if (ResolvedList.Brush == null)
            this.currentBrush = PdfBrushes.Black;

        if (ResolvedList.Font == null)
            currentFont = PdfNewDocument.DefaultFont;

        // The marker column width is measured for every item before any drawing, so all numbers of
        // a sorted list share one width.
        if (currentList is PdfSortedList)
            listMarkerLength = DrawSortedListAndCaculateMarkerLength(currentList as PdfSortedList, listStack);

        onePageOnly = param.Format.Layout == PdfLayoutType.OnePage;

        while (!finished)
        {
            cancel = RaiseBeginPageLayout(currentLayoutBounds, currentPage, currentList);
            // Each page pass starts at the top of the bounds, which the begin-page handler may
            // have just changed.
            state.Y = currentLayoutBounds.Y;
            args = null;
            if (!cancel)
            {
                state = LayoutItems(state);
                args = RaiseEndPageLayout(currentLayoutBounds, currentPage, currentList);
                cancel = args != null && args.Cancel;
            }

            // OnePage layouts and cancelled layouts stop here, even when items remain.
            if (onePageOnly || cancel)
                break;

            if (currentPage == null || finished)
                continue;

            // A page supplied by the end-page handler takes precedence over the next page found by
            // FindNewPage.
            if (args != null && args.NextPage != null)
                currentPage = args.NextPage;
            else
                currentPage = FindNewPage(currentPage);

            currentCanvas = currentPage.Canvas;

            // Recomputes the size for the new page when the caller gave none, just as at the
            // start.
            if (param.Bounds.Size == SizeF.Empty)
            {
                currentLayoutBounds.Size = this.currentPage.GetClientSize();
                currentLayoutBounds.Width -= currentLayoutBounds.X;
                currentLayoutBounds.Height -= currentLayoutBounds.Y;
            }

            if (param.Format != null && param.Format.UsePaginateBounds && isFirstTimeLayout)
            {
                currentLayoutBounds = param.Format.PaginateBounds;
            }
        }

        // Emptied so that any ancestors left by an interrupted layout do not carry into a later
        // call.
        listStack.Clear();
        // The reported rectangle uses the final Y from the layout state and the height accumulated
        // in the last pass.
        var layoutBounds2 = new RectangleF(currentLayoutBounds.X, state.Y, currentLayoutBounds.Width, listHeight);
        PdfLayoutResult result = new PdfLayoutResult(currentPage, layoutBounds2);
        return result;
    }

    /// <summary>
    /// Lays out each item's number with the full layout width and returns the widest result, or -1
    /// when the list has no items. Example: markers "1." at 8 points and "10." at 14 points return
    /// 14. The numbers passed start at the marker's StartNumber.
    /// </summary>
    private float DrawSortedListAndCaculateMarkerLength(PdfSortedList sortedList, Stack<ListItem> stack)
    {
        float maxLength = -1;
        for (int i = 0; i < sortedList.Items.Count; i++)
        {
            PdfListItem listItem = sortedList.Items[i];
            var result = DrawString(sortedList, listItem, i + sortedList.Marker.StartNumber, stack, true);
            if (maxLength < result.ActualSize.Width)
            {
                maxLength = result.ActualSize.Width;
            }
        }
        return maxLength;
    }

    /// <summary>
    /// Copies only the non-null styles, so anything the list leaves unset is inherited from the
    /// enclosing list.
    /// </summary>
    private void SetElementStyle(PdfListBase obj)
    {
        if (obj.Brush != null)
            currentBrush = obj.Brush;
        if (obj.Font != null)
            currentFont = obj.Font;
        if (obj.Pen != null)
            currentPen = obj.Pen;
        if (obj.StringFormat != null)
            currentFormat = obj.StringFormat;
    }

    /// <summary>
    /// Same inheritance rule for an item's own styles. It is applied before the sub-list's styles
    /// when a sub-list is entered, so the sub-list's settings win.
    /// </summary>
    private void SetElementStyle(PdfListItem obj)
    {
        if (obj.Brush != null)
            currentBrush = obj.Brush;
        if (obj.Font != null)
            currentFont = obj.Font;
        if (obj.Pen != null)
            currentPen = obj.Pen;
        if (obj.StringFormat != null)
            currentFormat = obj.StringFormat;
    }

    /// <summary>
    /// Walks the list tree depth-first without recursion and returns when an item overflows the
    /// page (NeedsNewPage set) or when every list is done (finished set). Each item is placed below
    /// the previous one through the shared top and itemHeight values.
    /// </summary>
    private LayoutState LayoutItems(LayoutState state)
    {
        float itemHeight = 0;
        float totalHeight = 0;
        float top = currentLayoutBounds.Y;
        float left = currentLayoutBounds.X;
        currentLayoutSize = currentLayoutBounds.Size;
        // The left indent of nested lists narrows the usable width.
        currentLayoutSize.Width -= currentIndent;

        while (true)
        {
            if (currentItemNoIndex < currentList.Items.Count)
            {
                PdfListItem item = currentList.Items[currentItemNoIndex];
                if (currentPage != null && !state.NeedsNewPage)
                    RaiseBeginItemLayout(item, currentPage);

                // LayoutItem updates top and itemHeight by reference. Together they give the y of
                // the next item (previous top plus previous height).
                LayoutItem(ref state, left, currentList, currentItemNoIndex, currentIndent, listStack, item, ref itemHeight, ref top);
                totalHeight += itemHeight;

                // The item index is not advanced, so the next page continues this same item from
                // the remainder saved in state.
                if (state.NeedsNewPage)
                    return state;

                if (currentPage != null)
                    RaiseEndItemLayout(item, currentPage);

                // Reset so the next item draws its own marker. It stays set while one item spans
                // pages, which stops its marker from being drawn again on the continuation page.
                state.MarkerDrawn = false;

                if (item.SubList != null && item.SubList.Items.Count > 0)
                {
                    // For sorted lists the parent's number is stored with the stack entry, so a
                    // child's hierarchical marker can prefix it, and the parent's marker column
                    // width is saved for restoring.
                    if (currentList is PdfSortedList)
                    {
                        PdfSortedList sortedList = currentList as PdfSortedList;
                        sortedList.Marker.CurrentIndex = currentItemNoIndex;
                        ListItem unfinished = new ListItem(currentList, currentItemNoIndex, sortedList.Marker.GetNumber());
                        unfinished.Brush = currentBrush;
                        unfinished.Font = currentFont;
                        unfinished.StringFormat = currentFormat;
                        unfinished.Pen = currentPen;
                        unfinished.Indent = listMarkerLength;
                        listStack.Push(unfinished);
                    }
                    else
                    {
                        ListItem unfinished = new ListItem(currentList, currentItemNoIndex);
                        unfinished.Brush = currentBrush;
                        unfinished.Font = currentFont;
                        unfinished.StringFormat = currentFormat;
                        unfinished.Pen = currentPen;
                        listStack.Push(unfinished);
                    }

                    // Descends into the sub-list. The marker column is measured before any child
                    // is drawn.
                    currentList = item.SubList;
                    if (currentList is PdfSortedList)
                        listMarkerLength = DrawSortedListAndCaculateMarkerLength(currentList as PdfSortedList, listStack);

                    // Set to -1 because the increment below turns it into 0, the sub-list's first
                    // item.
                    currentItemNoIndex = -1;
                    // Indent grows by the sub-list's indent. For example, outer 10 plus sub-list
                    // 15 gives 25.
                    currentIndent += currentList.Indent;
                    currentLayoutSize.Width -= currentList.Indent;
                    SetElementStyle(item);
                    SetElementStyle(currentList);
                }

                currentItemNoIndex++;
            }
            else if (listStack.Count != 0)
            {
                // The sub-list is exhausted, so layout returns to the parent at the item after the
                // one that owned the sub-list.
                var item = listStack.Pop();
                currentItemNoIndex = item.ItemIndex + 1;
                // The child's indent must be removed while currentList still refers to the child.
                // Assigning currentList first would subtract the parent's indent instead.
                currentIndent -= currentList.Indent;
                currentLayoutSize.Width += currentList.Indent;
                listMarkerLength = item.Indent;
                this.currentBrush = item.Brush;
                this.currentPen = item.Pen;
                this.currentFont = item.Font;
                this.currentFormat = item.StringFormat;
                currentList = item.List;
            }
            else
            {
                // Nothing left in the root list or on the stack, so the whole list is done.
                listHeight = totalHeight;
                finished = true;
                return state;
            }
        }
    }

    /// <summary>
    /// Draws one item, or its continuation after a page break: it resolves styles with the item's
    /// overrides first, measures the marker, lays out and draws the text to the right of the
    /// marker, then decides whether anything overflowed and finally draws the marker. Results go
    /// back through state, itemHeight and top.
    /// </summary>
    private void LayoutItem(ref LayoutState state, float left, PdfListBase list, int index, float indent, Stack<ListItem> stack, PdfListItem item, ref float itemHeight, ref float top)
    {
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult textResult = null;
        bool markerDrawn = false;
        float textIndent = list.TextIndent;
        float y = itemHeight + top;
        float x = indent + left;
        float textHeight = 0;
        float markerHeight = 0;
        SizeF textSize = currentLayoutSize;
        string text = item.Text;
        string markerText = null;
        PdfBrush brush = currentBrush;
        PdfPen pen;
        PdfFontBase font;
        PdfStringFormat format;
        PdfMarkerBase marker;
        bool fits;
        float textX;

        if (item.Brush != null)
            brush = item.Brush;

        pen = currentPen;
        if (item.Pen != null)
            pen = item.Pen;

        font = currentFont;
        if (item.Font != null)
            font = item.Font;

        format = currentFormat;
        if (item.StringFormat != null)
            format = item.StringFormat;

        // Throws only when drawing onto a page; direct canvas drawing skips the width check.
        if ((currentLayoutSize.Width <= 0 || currentLayoutSize.Width < font.Size) && currentPage != null)
            throw new Exception("The layout width is too small to draw the list item.");

        // Removes the height used by the previous item from the space still available.
        currentLayoutSize.Height -= itemHeight;
        marker = null;
        if (list is PdfList)
            marker = (list as PdfList).Marker;
        else
            marker = (list as PdfSortedList).Marker;

        // When continuing on a new page, only the saved remainders of the text and marker are laid
        // out.
        if (state.NeedsNewPage)
        {
            text = state.TextRemainder;
            markerText = state.MarkerRemainder;
        }

        fits = true;
        // A custom-string marker that was cut off is laid out from its remainder rather than from
        // the full marker text.
        if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = layouter.Layout(markerText, SureFont(marker, item), SureFormat(marker, item), currentLayoutSize);
            x += markerResult.ActualSize.Width;
            state.MarkerWidth = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            fits = true;
        }
        else
        {
            markerResult = DrawString(index, list, stack, item);
            if (markerResult != null)
            {
                // Sorted lists advance by the shared column width, not by this number's own width,
                // so texts align across items.
                if (list is PdfSortedList)
                {
                    x += listMarkerLength;
                    state.MarkerWidth = listMarkerLength;
                }
                else
                {
                    x += markerResult.ActualSize.Width;
                    state.MarkerWidth = markerResult.ActualSize.Width;
                }

                markerHeight = markerResult.ActualSize.Height;
                if (currentPage != null)
                    fits = markerHeight < currentLayoutSize.Height;

                // A marker that laid out to nothing counts as not fitting.
                if (markerResult.Empty)
                    fits = false;
            }
            else
            {
                // A null layout result means an image or template marker, whose size DrawString
                // set to a square of the font size.
                PdfMarker unorderedMarker = marker as PdfMarker;
                x += unorderedMarker.Size.Width;
                state.MarkerWidth = unorderedMarker.Size.Width;
                markerHeight = unorderedMarker.Size.Height;
                if (currentPage != null)
                    fits = markerHeight < currentLayoutSize.Height;
            }
        }

        // markerText is set only when resuming from a previous page, so for a new item this sets
        // fits to true.
        if (markerText == null || markerText == string.Empty)
            fits = true;

        if (text != null && fits)
        {
            // Text width is the free width minus the marker and the text indent. For example, 400
            // - 14 - 5 leaves 381.
            textSize = currentLayoutSize;
            textSize.Width -= state.MarkerWidth;
            if (item.TextIndent != 0)
                textSize.Width -= item.TextIndent;
            else
                textSize.Width -= textIndent;

            if ((textSize.Width <= 0 || textSize.Width < font.Size) && currentPage != null)
                throw new Exception("The layout width is too small to draw the list item.");

            textX = x;
            // For right-to-left markers the text starts back at the marker position, and right- or
            // centre-aligned text is also moved left by the indent.
            if (marker.RightToLeft)
            {
                textX -= state.MarkerWidth;
                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                    textX -= indent;
            }
            else if (item.TextIndent != 0)
            {
                textX += item.TextIndent;
            }
            else
            {
                textX += textIndent;
            }

            // Without a page, the format is cloned before alignment is forced to left, so the
            // shared format object is not changed.
            if (currentPage == null && format != null)
            {
                format = (PdfStringFormat)format.Clone();
                format.Alignment = PdfTextAlignment.Left;
            }

            textResult = layouter.Layout(text, font, format, textSize);
            RectangleF textBounds = new RectangleF(textX, y, textSize.Width, textSize.Height);
            currentCanvas.Draw(textResult, font, pen, brush, textBounds, format);
            top = y;
            textHeight = textResult.ActualSize.Height;
        }

        // The item is as tall as the taller of its text and its marker.
        itemHeight = textHeight < markerHeight ? markerHeight : textHeight;

        // Overflow means some text or marker was left over, or the marker did not fit.
        bool overflow = (textResult != null && !IsNullOrEmptyText(textResult.Remainder))
            || (markerResult != null && !IsNullOrEmptyText(markerResult.Remainder))
            || !fits;

        if (!overflow)
        {
            state.NeedsNewPage = false;
        }
        else
        {
            // On overflow, the next page starts at y = 0 with no height carried over.
            top = 0;
            itemHeight = 0;
            if (textResult != null)
            {
                state.TextRemainder = textResult.Remainder;
                // If none of the text fit, fits is cleared so that no marker is drawn on this page
                // for text that is not there.
                if (textResult.Remainder == item.Text)
                    fits = false;
            }
            else if (fits)
            {
                state.TextRemainder = null;
            }
            else
            {
                state.TextRemainder = item.Text;
            }

            state.MarkerRemainder = markerResult != null ? markerResult.Remainder : null;
            state.NeedsNewPage = true;
            state.Y = 0;
            currentLayoutBounds.Y = 0;
        }

        if (textResult != null)
        {
            // MarkerX is the right edge of the marker and follows the text alignment. With x 30,
            // text box 300 and text width 100, centre gives 130 and right gives 230.
            state.MarkerX = x;
            if (format != null)
            {
                switch (format.Alignment)
                {
                    case PdfTextAlignment.Center:
                        state.MarkerX = x + textSize.Width / 2 - textResult.ActualSize.Width / 2;
                        break;
                    case PdfTextAlignment.Right:
                        state.MarkerX = x + textSize.Width - textResult.ActualSize.Width;
                        break;
                }
            }

            // For right-to-left markers the marker goes after the text's right end, past the text
            // indent.
            if (marker.RightToLeft)
            {
                state.MarkerX += textResult.ActualSize.Width;
                if (item.TextIndent != 0)
                    state.MarkerX += item.TextIndent;
                else
                    state.MarkerX += textIndent;

                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                    state.MarkerX -= indent;
            }
        }

        // Custom-string markers are drawn whenever they have a layout result, including
        // continuation pages, and the other checks are skipped.
        if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult == null)
                return;

            markerDrawn = DrawBackgroundBrushAndDrawPen(list, item, markerResult, y, state.MarkerX);
            state.MarkerDrawn = true;
            state.MarkerWidth = markerResult.ActualSize.Width;
            return;
        }

        // Skips a marker that did not fit or was already drawn for this item on an earlier page.
        if (!fits || state.MarkerDrawn)
            return;

        markerDrawn = DrawBackgroundBrushAndDrawPen(list, item, markerResult, y, state.MarkerX);
        state.MarkerDrawn = markerDrawn;
        // Sorted markers record their measured width; unordered markers record the size set while
        // measuring.
        if (list is PdfSortedList)
            state.MarkerWidth = markerResult.ActualSize.Width;
        else
            state.MarkerWidth = (marker as PdfMarker).Size.Width;
    }

    /// <summary>
    /// Equivalent to string.IsNullOrEmpty.
    /// </summary>
    private static bool IsNullOrEmptyText(string text)
    {
        if (text == null)
            return true;
        return text == string.Empty;
    }

    /// <summary>
    /// Picks the marker layout for the list type. Sorted lists get a marker laid out to the column
    /// width; unordered lists may return null for image and template markers.
    /// </summary>
    private PdfStringLayoutResult DrawString(int index, PdfListBase list, Stack<ListItem> stack, PdfListItem item)
    {
        PdfStringLayoutResult result = null;
        if (list is PdfSortedList)
        {
            result = DrawString(list, item, index, stack, false);
        }
        else
        {
            SizeF size = SizeF.Empty;
            result = DrawString(list, item, ref size);
        }
        return result;
    }

    /// <summary>
    /// Lays out the marker of an unordered list item.
    /// </summary>
    private PdfStringLayoutResult DrawString(PdfListBase list, PdfListItem item, ref SizeF stringSize)
    {
        // The size written through the ref parameter is not used by the caller.
        PdfMarker marker = (list as PdfList).Marker;
        PdfStringLayoutResult result = null;

        PdfFontBase font = SureFont(marker, item);
        PdfStringFormat fillFormat = SureFormat(marker, item);
        PdfStringLayouter layouter = new PdfStringLayouter();

        switch (marker.Style)
        {
            case PdfUnorderedMarkerStyle.CustomString:
                result = layouter.Layout(marker.Text, font, fillFormat, currentLayoutSize);
                break;
            case PdfUnorderedMarkerStyle.CustomImage:
                // Image and template markers are not text, so they get a square the size of the
                // font and no layout result.
                stringSize = new SizeF(font.Size, font.Size);
                marker.Size = stringSize;
                break;
            case PdfUnorderedMarkerStyle.CustomTemplate:
                stringSize = new SizeF(font.Size, font.Size);
                marker.Size = stringSize;
                break;
            default:
                // Bullet styles are laid out as glyphs in ZapfDingbats at the item font size.
                PdfFont markerFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                result = layouter.Layout(marker.GetMarkerText(), markerFont, null, currentLayoutSize);
                marker.Size = result.ActualSize;
                if (marker.Pen != null)
                {
                    // The result is enlarged by the pen width on each side, while marker.Size
                    // keeps the unpadded size. For example, 6x8 with pen width 1 becomes 8x10.
                    result.actualSize = new SizeF(result.ActualSize.Width + 2 * marker.Pen.Width, result.ActualSize.Height + 2 * marker.Pen.Width);
                }
                break;
        }

        return result;
    }

    /// <summary>
    /// Builds and lays out the number text for item index. With autoCaculateSize the full free
    /// width is used for measuring; otherwise the width is the shared marker column, with an
    /// alignment that suits it.
    /// </summary>
    private PdfStringLayoutResult DrawString(PdfListBase list, PdfListItem item, int index, Stack<ListItem> stack, bool autoCaculateSize)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        // Sets the marker's current index, so any later GetNumber call on this marker returns this
        // item's number.
        marker.CurrentIndex = index;

        var text = string.Empty;
        if (sortedList.Marker.Style != PdfNumberStyle.None)
        {
            // With number style None the marker text stays empty.
            text = sortedList.Marker.GetNumber() + sortedList.Marker.Suffix;
        }

        if (sortedList.MarkerHierarchy)
        {
            // Stack.ToArray lists the nearest parent first, so each ancestor's number is prepended
            // in turn. Example: parent "2", delimiter ".", child "3" plus suffix "." gives "2.3.";
            // with grandparent "1" the result is "1.2.3.".
            foreach (var unfinished in stack.ToArray())
            {
                sortedList = unfinished.List as PdfSortedList;
                // Stops at an unordered ancestor or one with no numbering, which keeps that level
                // and everything above it out of the marker.
                if (sortedList == null || sortedList.Marker.Style == PdfNumberStyle.None)
                    break;

                marker = sortedList.Marker;
                text = unfinished.Text + marker.Delimiter + text;

                // An ancestor without MarkerHierarchy contributes its own number and then ends the
                // chain.
                if (!sortedList.MarkerHierarchy)
                    break;
            }
        }

        PdfStringLayouter layouter = new PdfStringLayouter();

        // The loop above replaced sortedList and marker with ancestors, so both are reset to the
        // current level before fonts and formats are chosen.
        sortedList = list as PdfSortedList;  //Restore level Marker
        marker = sortedList.Marker;
        PdfFontBase font = SureFont(marker, item);
        PdfStringFormat format = SureFormat(marker, item);
        SizeF layoutSize = new SizeF(currentLayoutSize.Width, currentLayoutSize.Height);

        if (!autoCaculateSize)
        {
            layoutSize.Width = listMarkerLength;
            format = SureRightToLeftFormat(marker, format);
        }

        return layouter.Layout(text, font, format, layoutSize);
    }

    #region StringFormat

    /// <summary>
    /// when marker right to left,set stringformat aligment left
    /// so when drawing also need move that distance
    /// </summary>
    PdfStringFormat SureRightToLeftFormat(PdfOrderedMarker marker, PdfStringFormat format)
    {
        // Works on a copy, so the caller's format or the marker's format is never changed.
        if (format == null)
            format = new PdfStringFormat();
        else
            format = (PdfStringFormat)format.Clone();

        // With no format of its own, a marker is right-aligned in its column so numbers line up on
        // their right edge, or left-aligned for right-to-left markers.
        if (marker.StringFormat == null)
        {
            format.Alignment = PdfTextAlignment.Right;
            if (marker.RightToLeft)
            {
                format.Alignment = PdfTextAlignment.Left;
            }
        }

        // Without a page, alignment is always left.
        if (currentPage == null)
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }
        return format;
    }
    #endregion

    /// <summary>
    /// Centres the marker vertically on the list font when that font is taller than the marker,
    /// then draws it with the drawer for the list type. Example: font size 12 and marker height 8
    /// move top down by 2. It always returns true.
    /// </summary>
    private bool DrawBackgroundBrushAndDrawPen(PdfListBase list, PdfListItem item, PdfStringLayoutResult result, float top, float left)
    {
        if (list is PdfSortedList)
        {
            if (list.Font != null && result != null && list.Font.Size > result.actualSize.Height)
            {
                top += list.Font.Size / 2 - result.actualSize.Height / 2;
                // Changes the layout result's stored height in place.
                result.actualSize.Height += top;
            }
            DrawSortedMarker(list, result, item, left, top);
        }
        else
        {
            if (list.Font != null && result != null && list.Font.Size > result.actualSize.Height)
            {
                top += list.Font.Size / 2 - result.actualSize.Height / 2;
                result.actualSize.Height += top;
            }
            DrawMarker(list, result, item, left, top);
        }
        return true;
    }

    private PdfStringLayoutResult DrawSortedMarker(PdfListBase list, PdfStringLayoutResult result, PdfListItem item, float x, float y)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        PdfFontBase unicodeFont = SureFont(marker, item);
        PdfStringFormat unicodeFormat = SureFormat(marker, item);
        PdfPen unicodePen = SurePen(marker, item);
        PdfBrush unicodeBrush = SureBrush(marker, item);

        // The number is drawn in a column of width listMarkerLength ending at x, so right
        // alignment puts every number flush against the text.
        PointF linePoint = new PointF(x - listMarkerLength, y);
        RectangleF layoutReslut = new RectangleF(linePoint, result.ActualSize);
        layoutReslut.Width = listMarkerLength;
        unicodeFormat = SureRightToLeftFormat(marker, unicodeFormat);
        currentCanvas.Draw(result, unicodeFont, unicodePen, unicodeBrush, layoutReslut, unicodeFormat);
        return result;
    }

    private PdfStringLayoutResult DrawMarker(PdfListBase list, PdfStringLayoutResult result, PdfListItem item, float x, float y)
    {
        PdfPen unicodePen;
        PdfBrush unicodeBrush;
        PdfStringFormat format;
        RectangleF layoutReslut;
        PointF linePoint;
        PdfMarker marker;
        PdfFontBase font;

        marker = (list as PdfList).Marker;
        font = SureFont(marker, item);
        unicodePen = SurePen(marker, item);
        unicodeBrush = SureBrush(marker, item);
        format = SureFormat(marker, item);

        if (result != null)
        {
            // The marker is placed so it ends at x, just left of the item text.
            linePoint = new PointF(x - result.ActualSize.Width, y);
            marker.Size = result.ActualSize;
            if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
            {
                layoutReslut = new RectangleF(linePoint, result.ActualSize);
                currentCanvas.Draw(result, font, unicodePen, unicodeBrush, layoutReslut, format);
            }
            else
            {
                // Non-string markers are drawn by the marker itself as a ZapfDingbats glyph at the
                // item font size.
                marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                marker.Draw(currentCanvas, linePoint, unicodeBrush, unicodePen);
            }
        }
        else
        {
            // No layout result means an image or template marker, drawn as a square of the font
            // size ending at x.
            marker.Size = new SizeF(font.Size, font.Size);
            PointF location = new PointF(x - font.Size, y);
            marker.Draw(currentCanvas, location, unicodeBrush, unicodePen);
        }

        return null;
    }

    #region SureStyle

    /// <summary>
    /// Font precedence is marker, then item, then inherited current font. The chosen font is
    /// written back into marker.Font, so later calls for this marker keep returning it regardless
    /// of other items' fonts.
    /// </summary>
    private PdfFontBase SureFont(PdfMarkerBase marker, PdfListItem parentListItem)
    {
        PdfFontBase unicodeFont;
        if (marker.Font != null)
        {
            unicodeFont = marker.Font;
        }
        else if (parentListItem.Font != null)
        {
            unicodeFont = parentListItem.Font;
        }
        else
        {
            unicodeFont = currentFont;
        }
        marker.Font = unicodeFont;
        return unicodeFont;
    }

    /// <summary>
    /// Same precedence as SureFont, but nothing is written back to the marker.
    /// </summary>
    private PdfStringFormat SureFormat(PdfMarkerBase marker, PdfListItem parentListItem)
    {
        PdfStringFormat format;
        if (marker.StringFormat != null)
        {
            format = marker.StringFormat;
        }
        else if (parentListItem.StringFormat != null)
        {
            format = parentListItem.StringFormat;
        }
        else
        {
            format = currentFormat;
        }
        return format;
    }

    /// <summary>
    /// Pen precedence is marker, then item, then the inherited pen; the result may be null.
    /// </summary>
    private PdfPen SurePen(PdfMarkerBase marker, PdfListItem parentListItem)
    {
        PdfPen pen;
        if (marker.Pen != null)
        {
            pen = marker.Pen;
        }
        else if (parentListItem.Pen != null)
        {
            pen = parentListItem.Pen;
        }
        else
        {
            pen = currentPen;
        }
        return pen;
    }

    /// <summary>
    /// Brush precedence is marker, then item, then the inherited brush.
    /// </summary>
    private PdfBrush SureBrush(PdfMarkerBase marker, PdfListItem parentListItem)
    {
        PdfBrush brush;
        if (marker.Brush != null)
        {
            brush = marker.Brush;
        }
        else if (parentListItem.Brush != null)
        {
            brush = parentListItem.Brush;
        }
        else
        {
            brush = this.currentBrush;
        }
        return brush;
    }
    #endregion

    #region EventHelp

    /// <summary>
    /// Raised only for items that were fully placed; an item that overflows does not reach this
    /// call on that page.
    /// </summary>
    private void RaiseEndItemLayout(PdfListItem listItem, PdfPageBase page)
    {
        EndItemLayoutEventArgs e = new EndItemLayoutEventArgs(listItem, page);
        this.ResolvedList.OnEndItemLayout(e);
    }

    private void RaiseBeginItemLayout(PdfListItem listItem, PdfPageBase page)
    {
        BeginItemLayoutEventArgs e = new BeginItemLayoutEventArgs(listItem, page);
        this.ResolvedList.OnBeginItemLayout(e);
    }

    /// <summary>
    /// Returns null, and raises nothing, when the list turns the event off or there is no page.
    /// ComputeLayout treats null as no cancel and no chosen next page.
    /// </summary>
    private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF rect, PdfPageBase page, PdfListBase list)
    {
        ListEndPageLayoutEventArgs args = null;

        if (this.ResolvedList.RaiseEndPageLayout)
        {
            if (page != null)
            {
                var layoutResult = new PdfLayoutResult(page, rect);
                args = new ListEndPageLayoutEventArgs(layoutResult, list);
                this.ResolvedList.OnEndPageLayout(args);
            }
        }
        return args;
    }

    /// <summary>
    /// The handler may cancel the page or replace the layout bounds, and the new bounds are used
    /// right away for this page.
    /// </summary>
    private bool RaiseBeginPageLayout(RectangleF rect, PdfPageBase page, PdfListBase list)
    {
        bool cancel = false;

        if (ResolvedList.RaiseBeginPageLayout)
        {
            if (page != null)
            {
                ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(rect, page, list);
                this.ResolvedList.OnBeginPageLayout(args);
                cancel = args.Cancel;
                currentLayoutBounds = args.Bounds;
                // Once a handler has run, PaginateBounds is no longer applied to later pages, so
                // the handler's bounds stay in effect.
                isFirstTimeLayout = false;
            }
        }

        return cancel;
    }

    #endregion
    #endregion
}
