/*
 * Lays out a list and its nested sublists, item by item, onto a canvas, and continues on further
 * pages when the items do not fit. Layout runs a per-page loop: it raises the begin-page event,
 * calls LayoutItems, and then picks the next page. LayoutItems walks the items depth-first and
 * pushes a ListNestingState to save the parent's position, marker and style. LayoutItem measures
 * and draws each marker and its text. When the text does not fit, LayoutItem stores the leftover
 * text in the cursor so the next page resumes it. The current list, item index, indent, available
 * size and style live in fields and carry over from page to page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.Lists;
using LanvoDex;

internal class ListLayouter : GridLayouterBase
{
    #region Fields
    PdfCanvas canvas;
    /// <summary>
    /// Set by LayoutItems once the root list's last item is done, which ends the page loop in
    /// Layout. It is never reset, so a later Layout call on the same instance lays out no items.
    /// </summary>
    bool isSplitLayout;
    PdfListBase currentList;
    /// <summary>
    /// Saved states of the parent lists. The top entry is the innermost parent; an empty stack
    /// means the root list is current.
    /// </summary>
    Stack<ListNestingState> nestingStack;
    /// <summary>
    /// Index into currentList.Items. It keeps its value across pages, so layout on the next page
    /// resumes at the item that was split.
    /// </summary>
    int currentItemIndex;
    float currentIndent;
    /// <summary>
    /// Total height of the items placed by the last LayoutItems call, used as the height of the
    /// returned bounds.
    /// </summary>
    float bottomOffset;
    RectangleF layoutBounds;
    PdfPageBase currentPage;
    SizeF availableSize;
    /// <summary>
    /// Cleared once a begin-page handler runs. After that, PaginateBounds is no longer applied to
    /// later pages.
    /// </summary>
    bool isFirstLayoutPass;
    PdfBrush currentBrush;
    PdfPen currentPen;
    PdfFontBase currentFont;
    PdfStringFormat currentStringFormat;
    /// <summary>
    /// One shared marker column width for the current sorted list: the widest marker among its
    /// items. All numbers are laid out in this column so they line up.
    /// </summary>
    float markerWidth;
    #endregion

    #region Properties
    public PdfListBase ActiveList
    {
        get
        {
            return Element as PdfListBase;
        }
    }
    #endregion

    #region Constructors
    public ListLayouter(PdfListBase list) : base(list)
    {
        // Sublists are entered and left through this stack while items are laid out.
        nestingStack = new Stack<ListNestingState>();
        isFirstLayoutPass = true;
    }
    #endregion

    #region Public methods
    /// <summary>
    /// The point overloads pass an empty size. Layout fills in the size from the page client area
    /// only when a page is set.
    /// </summary>
    public void Draw(PdfCanvas graphics, float x, float y)
    {
        PointF location = new PointF(x, y);
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        Draw(graphics, bounds);
    }

    public void Draw(PdfCanvas graphics, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        Draw(graphics, bounds);
    }

    public void Draw(PdfCanvas graphics, RectangleF bounds)
    {
        if (graphics == null)
        {
            throw new ArgumentNullException("graphics");
        }

        // Sets the canvas before layout so that drawing without a page still has a target. A page,
        // when one is present, replaces it in Layout.
        canvas = graphics;
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        param.Format = new PdfTextLayout();
        // OnePage makes Layout stop after a single pass of the loop, so no new page is requested.
        param.Format.Layout = PdfLayoutType.OnePage;
        LayoutElement(param);
    }
    #endregion

    #region Overrides
    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        currentPage = param.Page;
        layoutBounds = param.Bounds;
        RectangleF bounds = param.Bounds;

        // An empty size means "use the rest of the page". The client size minus the origin gives
        // the remaining area; for example, a client size of 500x700 at (20,30) gives 480x670.
        if (bounds.Size == SizeF.Empty && currentPage != null)
        {
            layoutBounds.Size = currentPage.GetClientSize();
            layoutBounds.Width -= layoutBounds.X;
            layoutBounds.Height -= layoutBounds.Y;
        }

        if (currentPage != null)
        {
            canvas = currentPage.Canvas;
        }

        LayoutCursor cursor = new LayoutCursor();
        cursor.PageBreakPending = false;
        cursor.StartY = layoutBounds.Y;
        currentList = ActiveList;
        currentIndent = ActiveList.Indent;
        CalculateStyle(ActiveList);

        // Defaults cover only the root list's brush and font. Pen and string format stay null
        // unless the list sets them.
        if (ActiveList.Brush == null)
        {
            currentBrush = PdfBrushes.Black;
        }

        if (ActiveList.Font == null)
        {
            currentFont = PdfNewDocument.DefaultFont;
        }

        if (currentList is PdfSortedList)
        {
            // The marker column must be known before any item is drawn, because LayoutItem offsets
            // the text by markerWidth.
            markerWidth = CalcRemaining(currentList as PdfSortedList, nestingStack);
        }

        bool onePage = param.Format.Layout == PdfLayoutType.OnePage;

        while (!isSplitLayout)
        {
            // A begin-page handler may cancel the page or replace layoutBounds, so StartY is
            // re-read afterwards.
            bool cancel = BeginPageLayout(layoutBounds, currentPage, currentList);
            cursor.StartY = layoutBounds.Y;
            ListEndPageLayoutEventArgs e = null;

            if (!cancel)
            {
                cursor = LayoutItems(cursor);
                e = EndPageLayout(layoutBounds, currentPage, currentList);
                cancel = e != null && e.Cancel;
            }

            if (onePage || cancel)
            {
                break;
            }

            // A continue re-tests the loop condition, so the loop exits here once every item has
            // been laid out.
            if (currentPage == null || isSplitLayout)
            {
                continue;
            }

            // An end-page handler can choose the next page; otherwise the base class supplies one.
            if (e != null && e.NextPage != null)
            {
                currentPage = e.NextPage;
            }
            else
            {
                currentPage = GetWritingPage(currentPage);
            }

            canvas = currentPage.Canvas;
            bounds = param.Bounds;

            // The empty-size rule from the first page is applied again, because the new page may
            // have a different client size.
            if (bounds.Size == SizeF.Empty)
            {
                layoutBounds.Size = currentPage.GetClientSize();
                layoutBounds.Width -= layoutBounds.X;
                layoutBounds.Height -= layoutBounds.Y;
            }

            if (param.Format != null && param.Format.UsePaginateBounds && isFirstLayoutPass)
            {
                layoutBounds = param.Format.PaginateBounds;
            }
        }

        // Clears the stack so a later layout starts from the root list with no stale parents.
        nestingStack.Clear();
        RectangleF newBounds = new RectangleF(layoutBounds.X, cursor.StartY, layoutBounds.Width, bottomOffset);
        PdfLayoutResult result = new PdfLayoutResult(currentPage, newBounds);
        return result;
    }
    #endregion

    #region Private methods
    /// <summary>
    /// 计算目录缩进部分的宽度
    /// </summary>
    float CalcRemaining(PdfSortedList list, Stack<ListNestingState> states)
    {
        // -1 is returned when the list has no items. For items "9." and "10.", the width of "10."
        // wins, so both numbers share that column.
        float maxWidth = -1;
        int currentIndex = 0;
        while (currentIndex < list.Items.Count)
        {
            // Numbers start at the marker's StartNumber. The states are passed so that
            // hierarchical markers such as "2.10." are measured in full.
            PdfStringLayoutResult result = CalcAllRemains(list, list.Items[currentIndex], currentIndex + list.Marker.StartNumber, states, true);
            if (maxWidth < result.ActualSize.Width)
            {
                maxWidth = result.ActualSize.Width;
            }
            ++currentIndex;
        }
        return maxWidth;
    }

    /// <summary>
    /// Copies only the list's non-null style values, so any unset value is inherited from whatever
    /// is already current.
    /// </summary>
    void CalculateStyle(PdfListBase list)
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
            currentStringFormat = list.StringFormat;
        }
    }

    void CalculateStyle(PdfListItem item)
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
            currentStringFormat = item.StringFormat;
        }
    }

    /// <summary>
    /// Runs one page's worth of items. It returns early with PageBreakPending set when an item
    /// overflows, and otherwise sets isSplitLayout once everything is done.
    /// </summary>
    LayoutCursor LayoutItems(LayoutCursor cursor)
    {
        float itemHeight = 0f;
        float totalHeight = 0f;
        float y = layoutBounds.Y;
        float x = layoutBounds.X;
        availableSize = layoutBounds.Size;
        // The indent of every open list is subtracted. For example, a 400-wide area with indents
        // of 10 and 15 leaves 375.
        availableSize.Width -= currentIndent;

        while (true)
        {
            if (currentItemIndex >= currentList.Items.Count)
            {
                // current list has been iterated over, switch to its parent or leave.
                if (nestingStack.Count == 0)
                {
                    bottomOffset = totalHeight;
                    isSplitLayout = true;
                    return cursor;
                }

                // Leaving a sublist restores the parent's item index, indent, marker column and
                // style. The parent item index is set one past the saved index, and the continue
                // skips the increment at the end of the loop.
                ListNestingState prevState = nestingStack.Pop();
                currentItemIndex = prevState.CurrentItemIndex + 1;
                currentIndent -= currentList.Indent;
                availableSize.Width += currentList.Indent;
                markerWidth = prevState.ParentMarkerWidth;
                currentBrush = prevState.ParentBrush;
                currentPen = prevState.ParentPen;
                currentFont = prevState.ParentFont;
                currentStringFormat = prevState.ParentStringFormat;
                currentList = prevState.CurrentList;
                continue;
            }

            PdfListItem item = currentList.Items[currentItemIndex];

            // The begin-item event is skipped when resuming an item split from the previous page,
            // so it fires once per item.
            if (currentPage != null && !cursor.PageBreakPending)
            {
                BeginItemLayout(item, currentPage);
            }

            // itemHeight and y carry the previous item's height and top through the ref
            // parameters, which is how each item is placed below the one before it.
            LayoutItem(ref cursor, x, currentList, currentItemIndex, currentIndent, nestingStack, item, ref itemHeight, ref y);
            totalHeight += itemHeight;

            if (cursor.PageBreakPending)
            {
                return cursor;
            }

            if (currentPage != null)
            {
                EndItemLayout(item, currentPage);
            }

            // Reset so the next item's marker is drawn. While an item is split, it stays set, so
            // the marker does not repeat on the continuation page.
            cursor.MarkerDrawn = false;

            if (item.SubList != null && item.SubList.Items.Count > 0)
            {
                ListNestingState state;
                // For sorted lists, the parent item's marker string is saved so that hierarchical
                // children can prefix it.
                if (currentList is PdfSortedList)
                {
                    PdfSortedList sortedList = currentList as PdfSortedList;
                    sortedList.Marker.CurrentIndex = currentItemIndex;
                    state = new ListNestingState(currentList, currentItemIndex, sortedList.Marker.CurrentString());
                    state.ParentMarkerWidth = markerWidth;
                }
                else
                {
                    state = new ListNestingState(currentList, currentItemIndex);
                }
                state.ParentBrush = currentBrush;
                state.ParentFont = currentFont;
                state.ParentStringFormat = currentStringFormat;
                state.ParentPen = currentPen;
                nestingStack.Push(state);

                currentList = item.SubList;

                if (currentList is PdfSortedList)
                {
                    // Called after the push, so the new parent state is already included when the
                    // child marker column is measured.
                    markerWidth = CalcRemaining(currentList as PdfSortedList, nestingStack);
                }

                // Set to -1 because the increment below brings it to 0, the sublist's first item.
                currentItemIndex = -1;
                currentIndent += currentList.Indent;
                availableSize.Width -= currentList.Indent;
                // The item's style is applied first and the sublist's own style second, so the
                // sublist's values take precedence over the item's.
                CalculateStyle(item);
                CalculateStyle(currentList);
            }

            currentItemIndex++;
        }
    }

    /// <summary>
    /// Measures and draws one item, or the rest of one. It returns the item's height through the
    /// height parameter, its top through y, and sets continuation data in the cursor.
    /// </summary>
    void LayoutItem(ref LayoutCursor cursor, float x, PdfListBase list, int index, float indent, Stack<ListNestingState> states, PdfListItem item, ref float height, ref float y)
    {
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult textResult = null;
        float textIndent = list.TextIndent;
        // height is the previous item's height and y is its top. For example, y=50 with height 12
        // places this item at 62.
        float posY = height + y;
        float posX = indent + x;
        float textHeight = 0f;
        float markerHeight = 0f;
        SizeF textSize = availableSize;
        string text = item.Text;
        string markerText = null;
        float textX = 0f;

        // Item values take precedence over the inherited current style, but only for this item;
        // the current fields are left unchanged.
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

        PdfStringFormat format = currentStringFormat;
        if (item.StringFormat != null)
        {
            format = item.StringFormat;
        }

        // Only enforced when drawing on a page. For example, with a font size of 12, any width
        // under 12 throws.
        if ((availableSize.Width <= 0f || availableSize.Width < font.Size) && currentPage != null)
        {
            throw new Exception("There is not enough space to lay out the list.");
        }

        // The space left on the page shrinks by the previous item's height.
        availableSize.Height -= height;

        PdfMarkerBase marker;
        if (list is PdfList)
        {
            marker = (list as PdfList).Marker;
        }
        else
        {
            // A list that is not a PdfList is assumed to be a PdfSortedList; any other type gives
            // a null marker here.
            marker = (list as PdfSortedList).Marker;
        }

        // Resuming a split item: only the leftover text and marker are laid out.
        if (cursor.PageBreakPending)
        {
            text = cursor.RemainingText;
            markerText = cursor.RemainingMarker;
        }

        bool fits = true;

        // A leftover custom-string marker is laid out again as text. Its width moves the text
        // start to the right.
        if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = layouter.Layout(markerText, GetFont(marker, item), GetStringFormat(marker, item), availableSize);
            posX += markerResult.ActualSize.Width;
            cursor.MarkerWidth = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            fits = true;
        }
        else
        {
            markerResult = GetMarkerToDraw(index, list, states, item);
            // A null result comes from image and template bullets, whose size was set to the font
            // size in DrawUnsortedOwnerMarker.
            if (markerResult == null)
            {
                PdfMarker bullet = marker as PdfMarker;
                posX += bullet.Size.Width;
                cursor.MarkerWidth = bullet.Size.Width;
                markerHeight = bullet.Size.Height;
                if (currentPage != null)
                {
                    fits = markerHeight < availableSize.Height;
                }
            }
            else
            {
                if (list is PdfSortedList)
                {
                    // Sorted lists use the shared column width rather than this marker's own
                    // width, so the text of every item starts at the same x.
                    posX += markerWidth;
                    cursor.MarkerWidth = markerWidth;
                }
                else
                {
                    posX += markerResult.ActualSize.Width;
                    cursor.MarkerWidth = markerResult.ActualSize.Width;
                }
                markerHeight = markerResult.ActualSize.Height;
                if (currentPage != null)
                {
                    fits = markerHeight < availableSize.Height;
                }
                if (markerResult.Empty)
                {
                    fits = false;
                }
            }
        }

        // markerText is only set when resuming, so on a first pass this clears any marker-height
        // result above. The fit checks therefore only count when a marker remainder is being
        // continued.
        if (markerText == null || markerText == string.Empty)
        {
            fits = true;
        }

        if (text != null && fits)
        {
            // For example, an available width of 400 with a marker of 20 and a text indent of 5
            // leaves 375 for the text.
            textSize = availableSize;
            textSize.Width -= cursor.MarkerWidth;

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
                throw new Exception("There is not enough space to lay out the list.");
            }

            textX = posX;

            // Right-to-left markers pull the text start back over the marker column. Right and
            // center alignment also pull it back over the list indent.
            if (marker.RightToLeft)
            {
                textX -= cursor.MarkerWidth;
                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                {
                    textX -= indent;
                }
            }
            else
            {
                if (item.TextIndent != 0f)
                {
                    textX += item.TextIndent;
                }
                else
                {
                    textX += textIndent;
                }
            }

            // Without a page, alignment is forced to Left on a clone, so the shared format object
            // keeps its own setting.
            if (currentPage == null && format != null)
            {
                format = (PdfStringFormat)format.Clone();
                format.Alignment = PdfTextAlignment.Left;
            }

            textResult = layouter.Layout(text, font, format, textSize);
            RectangleF textBounds = new RectangleF(textX, posY, textSize.Width, textSize.Height);
            canvas.DrawMarkerString(textResult, font, pen, brush, textBounds, format);
            y = posY;
            textHeight = textResult.ActualSize.Height;
        }

        // An item is as tall as the taller of its text and its marker.
        height = textHeight < markerHeight ? markerHeight : textHeight;

        bool textDone = textResult == null || StringIsEmpty(textResult.Remainder);
        bool markerDone = markerResult == null || StringIsEmpty(markerResult.Remainder);

        if (textDone && markerDone && fits)
        {
            cursor.PageBreakPending = false;
        }
        else
        {
            // The item did not finish on this page. The continuation starts at the top of the next
            // page, so y, height and the bounds origin are set to zero.
            y = 0f;
            height = 0f;

            if (textResult != null)
            {
                cursor.RemainingText = textResult.Remainder;
                // If the whole text was left over, nothing of the item fitted, so fits is cleared
                // and the marker is not drawn on this page.
                if (textResult.Remainder == item.Text)
                {
                    fits = false;
                }
            }
            else if (fits)
            {
                cursor.RemainingText = null;
            }
            else
            {
                cursor.RemainingText = item.Text;
            }

            if (markerResult != null)
            {
                cursor.RemainingMarker = markerResult.Remainder;
            }
            else
            {
                cursor.RemainingMarker = null;
            }

            cursor.PageBreakPending = true;
            cursor.StartY = 0f;
            layoutBounds.Y = 0f;
        }

        if (textResult != null)
        {
            // The marker is drawn just to the left of TextX. For example, with posX 30, a width of
            // 200 and text 80 wide, Center gives 90 and Right gives 150.
            cursor.TextX = posX;

            if (format != null)
            {
                switch (format.Alignment)
                {
                    case PdfTextAlignment.Center:
                        cursor.TextX = posX + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
                        break;
                    case PdfTextAlignment.Right:
                        cursor.TextX = posX + textSize.Width - textResult.ActualSize.Width;
                        break;
                }
            }

            if (marker.RightToLeft)
            {
                cursor.TextX += textResult.ActualSize.Width;

                if (item.TextIndent != 0f)
                {
                    cursor.TextX += item.TextIndent;
                }
                else
                {
                    cursor.TextX += textIndent;
                }

                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                {
                    cursor.TextX -= indent;
                }
            }
        }

        PdfMarker unorderedMarker = marker as PdfMarker;
        // A custom-string marker is drawn on each call that has a layout result, including
        // continuation pages, and the method returns without the once-per-item check below.
        if (unorderedMarker != null && unorderedMarker.Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                CalcurateMarkerLoc(list, item, markerResult, posY, cursor.TextX);
                cursor.MarkerDrawn = true;
                cursor.MarkerWidth = markerResult.ActualSize.Width;
            }
            return;
        }

        // The marker is skipped when nothing fitted or when it was already drawn for this item.
        if (!fits || cursor.MarkerDrawn)
        {
            return;
        }

        cursor.MarkerDrawn = CalcurateMarkerLoc(list, item, markerResult, posY, cursor.TextX);

        if (list is PdfSortedList)
        {
            cursor.MarkerWidth = markerResult.ActualSize.Width;
        }
        else
        {
            cursor.MarkerWidth = unorderedMarker.Size.Width;
        }
    }

    static bool StringIsEmpty(string text)
    {
        if (text != null)
        {
            return text == string.Empty;
        }
        return true;
    }

    /// <summary>
    /// Events are raised on the root list even for items of nested sublists.
    /// </summary>
    void EndItemLayout(PdfListItem item, PdfPageBase page)
    {
        EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
        ActiveList.OnEndItemLayout(args);
    }

    void BeginItemLayout(PdfListItem item, PdfPageBase page)
    {
        BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
        ActiveList.OnBeginItemLayout(args);
    }

    ListEndPageLayoutEventArgs EndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        ListEndPageLayoutEventArgs e = null;
        // Returns null unless the root list asks for the event and a page exists. A handler may
        // set Cancel or choose NextPage.
        if (ActiveList.RaiseEndPageLayout && page != null)
        {
            PdfLayoutResult lr = new PdfLayoutResult(page, bounds);
            e = new ListEndPageLayoutEventArgs(lr, list);
            ActiveList.OnEndPageLayout(e);
        }
        return e;
    }

    bool BeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        bool result = false;
        if (ActiveList.RaiseBeginPageLayout && page != null)
        {
            // A handler may change the bounds. Those bounds replace layoutBounds for this page and
            // stop PaginateBounds from being applied later.
            ListBeginPageLayoutEventArgs e = new ListBeginPageLayoutEventArgs(bounds, page, list);
            ActiveList.OnBeginPageLayout(e);
            result = e.Cancel;
            layoutBounds = e.Bounds;
            isFirstLayoutPass = false;
        }
        return result;
    }

    /// <summary>
    /// Only measures the marker. Sorted markers are laid out inside the shared column width;
    /// unordered markers are measured by DrawUnsortedOwnerMarker.
    /// </summary>
    PdfStringLayoutResult GetMarkerToDraw(int orderIndex, PdfListBase list, Stack<ListNestingState> stack, PdfListItem item)
    {
        PdfStringLayoutResult remain = null;
        if (list is PdfSortedList)//排序列表
        {
            remain = CalcAllRemains(list, item, orderIndex, stack, false);
        }
        else//无序列表
        {
            SizeF markerSize = SizeF.Empty;
            // markerSize is not read after this call; the measured size reaches callers through
            // marker.Size.
            remain = DrawUnsortedOwnerMarker(list, item, ref markerSize);
        }
        return remain;
    }

    PdfStringLayoutResult DrawUnsortedOwnerMarker(PdfListBase list, PdfListItem item, ref SizeF markerSize)
    {
        PdfMarker marker = (list as PdfList).Marker;
        PdfStringLayoutResult remain = null;
        PdfFontBase markerFont = GetFont(marker, item);
        PdfStringFormat markerFormat = GetStringFormat(marker, item);
        PdfStringLayouter stringLayouter = new PdfStringLayouter();
        PdfUnorderedMarkerStyle unOrderedType = marker.Style;
        switch (unOrderedType)
        {
            case PdfUnorderedMarkerStyle.CustomString:
                remain = stringLayouter.Layout(marker.Text, markerFont, markerFormat, availableSize);
                break;
            case PdfUnorderedMarkerStyle.CustomImage:
            case PdfUnorderedMarkerStyle.CustomTemplate:
                // Image and template bullets are sized as a square of the font size. They return
                // no layout result, which later selects the image path.
                markerSize = new SizeF(markerFont.Size, markerFont.Size);
                marker.Size = markerSize;
                break;
            default:
                PdfFont font = new PdfFont(PdfFontFamily.ZapfDingbats, markerFont.Size);
                // Standard bullets are measured as a ZapfDingbats glyph at the marker font size.
                remain = stringLayouter.Layout(marker.StringMarker(), font, null, availableSize);
                marker.Size = remain.ActualSize;
                if (marker.Pen != null)
                {
                    // The pen adds its width on each side. For example, 10x12 with a pen of 1
                    // becomes 12x14, while marker.Size keeps the size without the pen.
                    remain.m_actualSize = new SizeF(remain.ActualSize.Width + 2 * marker.Pen.Width, remain.ActualSize.Height + 2 * marker.Pen.Width);
                }
                break;
        }
        return remain;
    }

    PdfStringLayoutResult CalcAllRemains(PdfListBase parentList, PdfListItem item, int orderIndex, Stack<ListNestingState> states, bool isCalcRemaining)
    {
        PdfSortedList list = parentList as PdfSortedList;
        PdfOrderedMarker marker = list.Marker;
        // Changes the shared marker's index. CurrentString below then reflects this item's number.
        marker.CurrentIndex = orderIndex;
        string orderedMarkerStr = string.Empty;

        if (list.Marker.Style != PdfNumberStyle.None)
        {
            orderedMarkerStr = list.Marker.CurrentString() + list.Marker.Suffix;
        }

        // Walks up the saved parents, nearest first, and prefixes each parent's stored item string
        // and delimiter. For example, a parent "2" with delimiter "." and own "3." gives "2.3.".
        if (list.MarkerHierarchy)
        {
            ListNestingState[] stateArray = states.ToArray();
            int index = 0;
            while (index < stateArray.Length)
            {
                ListNestingState iterationState = stateArray[index];
                list = iterationState.CurrentList as PdfSortedList;
                if (list == null || list.Marker.Style == PdfNumberStyle.None)
                {
                    // Stops at the first parent that is not a sorted list or has no number style.
                    break;
                }
                marker = list.Marker;
                orderedMarkerStr = iterationState.CurrentItemOrderedMarkerString() + marker.Delimiter + orderedMarkerStr;
                if (!list.MarkerHierarchy)
                {
                    // A parent without hierarchy is still included but ends the chain, so its own
                    // parents are not added.
                    break;
                }
                index++;
            }
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        list = parentList as PdfSortedList;
        marker = list.Marker;
        PdfFontBase markerFont = GetFont(marker, item);
        PdfStringFormat gformat = GetStringFormat(marker, item);
        SizeF layoutSize = new SizeF(availableSize.Width, availableSize.Height);

        // When measuring, the full width is used so the natural width is found. When drawing, the
        // string is confined to the column, and GetStringFormat right-aligns it by default.
        if (!isCalcRemaining)
        {
            layoutSize.Width = markerWidth;
            gformat = GetStringFormat(marker, gformat);
        }

        return layouter.Layout(orderedMarkerStr, markerFont, gformat, layoutSize);
    }

    /// <summary>
    /// 根据语言特性和文本格式的对齐设置来设置文本布局
    /// </summary>
    PdfStringFormat GetStringFormat(PdfOrderedMarker marker, PdfStringFormat format)
    {
        // Works on a clone so that setting the alignment never changes the caller's format object.
        if (format != null)
        {
            format = (PdfStringFormat)format.Clone();
        }
        else
        {
            format = new PdfStringFormat();
        }

        // With no format on the marker itself, numbers are right-aligned so their ends line up at
        // the text, or left-aligned for right-to-left text.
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

    bool CalcurateMarkerLoc(PdfListBase parent, PdfListItem item, PdfStringLayoutResult remain, float yOffset, float xOffset)
    {
        if (parent is PdfSortedList)
        {
            // Centers a marker that is shorter than the list font. For example, font size 14 and a
            // marker height of 10 move it down by 2.
            if (parent.Font != null && remain != null && parent.Font.Size > remain.m_actualSize.Height)
            {
                yOffset += parent.Font.Size / 2 - remain.m_actualSize.Height / 2;
                remain.m_actualSize.Height += yOffset;
            }
            DrawMarker(parent, remain, item, xOffset, yOffset);
        }
        else
        {
            if (parent.Font != null && remain != null && parent.Font.Size > remain.m_actualSize.Height)
            {
                yOffset += parent.Font.Size / 2 - remain.m_actualSize.Height / 2;
                remain.m_actualSize.Height += yOffset;
            }
            DrawRemainMarker(parent, remain, item, xOffset, yOffset);
        }
        // Always returns true, which LayoutItem stores as MarkerDrawn.
        return true;
    }

    PdfStringLayoutResult DrawRemainMarker(PdfListBase list, PdfStringLayoutResult remain, PdfListItem item, float xOffset, float yOffset)
    {
        PdfList pdfList = list as PdfList;
        PdfMarker marker = pdfList.Marker;
        PdfFontBase markerFont = GetFont(marker, item);
        PdfPen markerPen = GetPen(marker, item);
        PdfBrush markerBrush = GetBrush(marker, item);
        PdfStringFormat markerFormat = GetStringFormat(marker, item);
        PointF drawingPoint;

        if (remain != null)
        {
            // The marker is drawn so that it ends at xOffset, which is the text start computed in
            // LayoutItem.
            drawingPoint = new PointF(xOffset - remain.ActualSize.Width, yOffset);
            marker.Size = remain.ActualSize;
            if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
            {
                RectangleF layoutArea = new RectangleF(drawingPoint, remain.ActualSize);
                canvas.DrawMarkerString(remain, markerFont, markerPen, markerBrush, layoutArea, markerFormat);
            }
            else
            {
                // The bullet font is set on the marker just before drawing, at the resolved marker
                // font size.
                marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, markerFont.Size);
                marker.DrawUnorderedMarker(canvas, drawingPoint, markerBrush, markerPen);
            }
        }
        else
        {
            marker.Size = new SizeF(markerFont.Size, markerFont.Size);
            // Image and template bullets have no layout result, so they are drawn as a square of
            // the font size just left of the text.
            drawingPoint = new PointF(xOffset - markerFont.Size, yOffset);
            marker.DrawUnorderedMarker(canvas, drawingPoint, markerBrush, markerPen);
        }
        return null;
    }

    PdfStringLayoutResult DrawMarker(PdfListBase list, PdfStringLayoutResult remain, PdfListItem item, float xOffset, float yOffset)
    {
        PointF point;
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        PdfFontBase markerFont = GetFont(marker, item);
        PdfStringFormat markerFormat = GetStringFormat(marker, item);
        PdfPen markerPen = GetPen(marker, item);
        PdfBrush markerBrush = GetBrush(marker, item);
        // The number is drawn in the full shared column ending at xOffset. Right alignment then
        // puts the end of each number against the text. remain must not be null here.
        point = new PointF(xOffset - markerWidth, yOffset);
        RectangleF layoutArea = new RectangleF(point, remain.ActualSize);
        layoutArea.Width = markerWidth;
        markerFormat = GetStringFormat(marker, markerFormat);
        canvas.DrawMarkerString(remain, markerFont, markerPen, markerBrush, layoutArea, markerFormat);
        return remain;
    }

    /// <summary>
    /// Falls back from the marker to the item, then to the current style. The result is written
    /// into marker.Font, so from then on the marker keeps that font and later items' fonts are not
    /// consulted.
    /// </summary>
    PdfFontBase GetFont(PdfMarkerBase marker, PdfListItem item)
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
    /// Same fallback order as GetFont, but nothing is stored on the marker.
    /// </summary>
    PdfStringFormat GetStringFormat(PdfMarkerBase marker, PdfListItem item)
    {
        PdfStringFormat format = marker.StringFormat;
        if (marker.StringFormat == null)
        {
            format = item.StringFormat;
            if (item.StringFormat == null)
            {
                format = currentStringFormat;
            }
        }
        return format;
    }

    /// <summary>
    /// Same fallback order as GetFont, but nothing is stored on the marker.
    /// </summary>
    PdfPen GetPen(PdfMarkerBase marker, PdfListItem item)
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
    /// Same fallback order as GetFont, but nothing is stored on the marker.
    /// </summary>
    PdfBrush GetBrush(PdfMarkerBase marker, PdfListItem item)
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
