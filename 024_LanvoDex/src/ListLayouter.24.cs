/*
 * Lays out a list of items, either ordered (PdfSortedList) or unordered (PdfList), onto one or
 * more pages or onto a bare canvas, drawing each item's marker and its wrapped text.
 * LayoutInBounds stores the canvas and asks for a single pass. LayoutPage resolves the bounds,
 * seeds the brush, font, pen and format fields from the list, then calls LayoutItems once per page
 * until usr is set; begin and end page events can cancel the loop or choose the next page.
 * LayoutItems walks the items with the index usu and enters sublists by pushing a SavedListState
 * onto ust, popping it when the sublist runs out. LayoutItem measures and draws one item; when the
 * text does not fit, it stores the leftover text and marker in LayoutState so the same item
 * continues on the next page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Lists;

internal partial class ListLayouter : LayoutElementBase
{
    /// <summary>
    /// The result of jcg is cast with as, so this yields null rather than throwing when that object
    /// is not a PdfListBase.
    /// </summary>
    public PdfListBase CurrentList
    {
        get
        {
            return jcg() as PdfListBase;
        }
    }

    /// <summary>
    /// ust starts as an empty stack of parent-list states for nested sublists. uta starts true,
    /// which lets PaginateBounds replace the bounds on later pages until a begin-page handler
    /// clears it.
    /// </summary>
    public ListLayouter(PdfListBase list) : base(list)
    {
        ust = new Stack<SavedListState>();
        uta = true;
    }

    /// <summary>
    /// The point becomes a zero-size rectangle, and LayoutInBounds is called with it.
    /// </summary>
    public void LayoutAtCoordinates(PdfCanvas canvas, float x, float y)
    {
        PointF location = new PointF(x, y);
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(canvas, bounds);
    }

    public void LayoutAtPoint(PdfCanvas canvas, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(canvas, bounds);
    }

    /// <summary>
    /// A null canvas is rejected before anything is stored. The canvas goes into usq so drawing has
    /// a target even when no page is given. OnePage makes the page loop in LayoutPage stop after
    /// its first pass.
    /// </summary>
    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }

        usq = canvas;
        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = bounds;
        layoutParams.Format = new PdfTextLayout();
        layoutParams.Format.Layout = PdfLayoutType.OnePage;
        jcj(layoutParams);
    }

    /// <summary>
    /// Runs the page loop and returns a result whose rectangle starts at state.uua. Its height is
    /// usw, the total item height measured by the last LayoutItems call that finished the list.
    /// </summary>
    protected override PdfLayoutResult LayoutPage(PdfLayoutParams layoutParams)
    {
        LayoutState state;
        bool onePage;
        bool cancelled;
        ListEndPageLayoutEventArgs endArgs;
        RectangleF pageBounds;

        usy = layoutParams.Page;
        usx = layoutParams.Bounds;
        pageBounds = layoutParams.Bounds;
        // Zero-size bounds on a page mean "use the rest of the page". For example, a client size
        // of 500x700 with bounds at (50,100) gives 450x600.
        if (pageBounds.Size == SizeF.Empty && usy != null)
        {
            usx.Size = usy.GetClientSize();
            usx.Width -= usx.X;
            usx.Height -= usx.Y;
        }

        // A page always supplies its own canvas, which replaces any canvas stored by
        // LayoutInBounds.
        if (usy != null)
        {
            usq = usy.Canvas;
        }

        state = new LayoutState();
        // utz false means no item is split and waiting to continue.
        state.utz = false;
        state.uua = usx.Y;
        uss = CurrentList;
        usv = CurrentList.Indent;
        ApplyListStyle(CurrentList);
        // ApplyListStyle copies only the non-null list settings, so the defaults here fill in a
        // missing brush or font.
        if (CurrentList.Brush == null)
        {
            utb = PdfBrushes.Black;
        }

        if (CurrentList.Font == null)
        {
            utd = PdfNewDocument.DefaultFont;
        }

        // utf is the width of the ordered-marker column: the widest marker among this list's
        // items.
        if (uss is PdfSortedList)
        {
            utf = GetMaxMarkerWidth(uss as PdfSortedList, ust);
        }

        onePage = layoutParams.Format.Layout == PdfLayoutType.OnePage;

        // usr is set only by LayoutItems, once every item, including nested ones, has been laid
        // out.
        while (!usr)
        {
            // A begin-page handler may cancel or replace usx, so state.uua is read again
            // afterwards to match the possibly changed top.
            cancelled = RaiseBeginPageLayout(usx, usy, uss);
            state.uua = usx.Y;
            endArgs = null;
            if (!cancelled)
            {
                state = LayoutItems(state);
                endArgs = RaiseEndPageLayout(usx, usy, uss);
                cancelled = endArgs != null && endArgs.Cancel;
            }

            // OnePage or a cancel ends the loop after this pass even if items remain unplaced.
            if (onePage || cancelled)
            {
                break;
            }

            // Without a page there is nothing to advance to, so the loop simply re-enters layout
            // on the same canvas until usr is set.
            if (usy == null || usr)
            {
                continue;
            }

            // An end-page handler may name the next page. Otherwise the page returned by jcj(usy)
            // is used.
            if (endArgs != null && endArgs.NextPage != null)
            {
                usy = endArgs.NextPage;
            }
            else
            {
                usy = jcj(usy);
            }

            usq = usy.Canvas;
            RectangleF requestedBounds = layoutParams.Bounds;
            // After a split, LayoutItem has set usx.Y to 0, so the fill-the-page sizing here makes
            // the continuation start at the top of the new page.
            if (requestedBounds.Size == SizeF.Empty)
            {
                usx.Size = usy.GetClientSize();
                usx.Width -= usx.X;
                usx.Height -= usx.Y;
            }

            // PaginateBounds apply to following pages only while uta is still true, that is, only
            // if no begin-page handler has run.
            if (layoutParams.Format != null && layoutParams.Format.UsePaginateBounds && uta)
            {
                usx = layoutParams.Format.PaginateBounds;
            }
        }

        // The stack is emptied because a cancel can stop the loop while inside a sublist, leaving
        // saved states behind.
        ust.Clear();
        RectangleF resultBounds = new RectangleF(usx.X, state.uua, usx.Width, usw);
        PdfLayoutResult result = new PdfLayoutResult(usy, resultBounds);
        return result;
    }

    /// <summary>
    /// Measures each item's marker with measureOnly true, so the full usz width is used and no
    /// alignment is forced. Numbering starts at Marker.StartNumber. Passing the stack lets
    /// hierarchical prefixes count toward the width. For markers "9." and "10." the result is the
    /// width of "10.". An empty list returns -1.
    /// </summary>
    private float GetMaxMarkerWidth(PdfSortedList list, Stack<SavedListState> states)
    {
        PdfStringLayoutResult markerResult;
        float maxWidth = -1f;

        for (int index = 0; index < list.Items.Count; index++)
        {
            markerResult = CreateOrderedMarkerResult(list, list.Items[index], index + list.Marker.StartNumber, states, true);
            if (maxWidth < markerResult.ActualSize.Width)
            {
                maxWidth = markerResult.ActualSize.Width;
            }
        }

        return maxWidth;
    }

    /// <summary>
    /// Only non-null properties overwrite the fields, so any setting the list leaves null is
    /// inherited from the enclosing list or item.
    /// </summary>
    private void ApplyListStyle(PdfListBase list)
    {
        if (list.Brush != null)
        {
            utb = list.Brush;
        }

        if (list.Font != null)
        {
            utd = list.Font;
        }

        if (list.Pen != null)
        {
            utc = list.Pen;
        }

        if (list.StringFormat != null)
        {
            ute = list.StringFormat;
        }
    }

    /// <summary>
    /// Same rule as ApplyListStyle, applied to an item. When a sublist is entered this runs before
    /// ApplyListStyle, so the sublist's own settings win over the parent item's.
    /// </summary>
    private void ApplyItemStyle(PdfListItem item)
    {
        if (item.Brush != null)
        {
            utb = item.Brush;
        }

        if (item.Font != null)
        {
            utd = item.Font;
        }

        if (item.Pen != null)
        {
            utc = item.Pen;
        }

        if (item.StringFormat != null)
        {
            ute = item.StringFormat;
        }
    }

    /// <summary>
    /// An iterative depth-first walk. usu indexes into uss, the list being laid out, and ust holds
    /// the parent positions. It returns early when an item splits across pages; otherwise it
    /// returns once the stack is empty and the last index is passed.
    /// </summary>
    private LayoutState LayoutItems(LayoutState state)
    {
        PdfListItem item;
        float itemHeight = 0f;
        float totalHeight = 0f;
        // Items stack vertically because LayoutItem computes each top as the previous y plus the
        // previous height. For example, a first item drawn at 100 with height 14 puts the next
        // item at 114.
        float y = usx.Y;
        float x = usx.X;

        // usz is the space left for items, narrowed by the current indent. LayoutItem reduces its
        // height item by item.
        usz = usx.Size;
        usz.Width -= usv;

        while (true)
        {
            if (usu < uss.Items.Count)
            {
                item = uss.Items[usu];
                // When resuming a split item, the begin-item event is not raised again; it was
                // raised on the earlier page.
                if (usy != null && !state.utz)
                {
                    RaiseBeginItemLayout(item, usy);
                }

                LayoutItem(ref state, x, uss, usu, usv, ust, item, ref itemHeight, ref y);
                totalHeight += itemHeight;
                // A split item returns before its end-item event, and usu is not advanced, so the
                // next page resumes the same item.
                if (state.utz)
                {
                    return state;
                }

                if (usy != null)
                {
                    RaiseEndItemLayout(item, usy);
                }

                // uud records whether the marker was drawn. It is cleared only after an item
                // completes, so a split item's marker is not drawn again on the continuation page.
                state.uud = false;
                // Entering a non-empty sublist saves the parent list, the index, and the brush,
                // font, format and pen (the four utt calls). For a sorted parent it also saves the
                // marker width and the marker text from astd at this index, which hierarchical
                // numbering later reads back through utv.
                if (item.SubList != null && item.SubList.Items.Count > 0)
                {
                    if (uss is PdfSortedList)
                    {
                        PdfSortedList sortedList = uss as PdfSortedList;
                        sortedList.Marker.CurrentIndex = usu;
                        SavedListState sortedState = new SavedListState(uss, usu, sortedList.Marker.astd());
                        sortedState.utt(utb);
                        sortedState.utt(utd);
                        sortedState.utt(ute);
                        sortedState.utt(utc);
                        sortedState.utr = utf;
                        ust.Push(sortedState);
                    }
                    else
                    {
                        SavedListState savedState = new SavedListState(uss, usu);
                        savedState.utt(utb);
                        savedState.utt(utd);
                        savedState.utt(ute);
                        savedState.utt(utc);
                        ust.Push(savedState);
                    }

                    uss = item.SubList;
                    if (uss is PdfSortedList)
                    {
                        utf = GetMaxMarkerWidth(uss as PdfSortedList, ust);
                    }

                    // Set to -1 so the usu++ below makes it 0, the first item of the sublist.
                    usu = -1;
                    // Indent accumulates by nesting level, and the usable width shrinks by the
                    // same amount; the pop branch reverses both.
                    usv += uss.Indent;
                    usz.Width -= uss.Indent;
                    ApplyItemStyle(item);
                    ApplyListStyle(uss);
                }

                usu++;
            }
            else if (ust.Count != 0)
            {
                // The indent is undone while uss is still the sublist, so it must happen before
                // uss is restored below. Resumption continues at the item after the parent.
                SavedListState previous = ust.Pop();
                usu = previous.uts() + 1;
                usv -= uss.Indent;
                usz.Width += uss.Indent;
                utf = previous.utr;
                utb = previous.utw();
                utc = previous.utt();
                utd = previous.utx();
                ute = previous.uty();
                uss = previous.utu();
            }
            else
            {
                // usw receives the summed heights, and usr tells LayoutPage's loop to stop.
                usw = totalHeight;
                usr = true;
                return state;
            }
        }
    }

    /// <summary>
    /// Lays out one item at depth offset indent. It reads and updates state for page splits; height
    /// and y carry the previous item's height and top in, and this item's height and top out.
    /// </summary>
    private void LayoutItem(ref LayoutState state, float x, PdfListBase list, int index, float indent, Stack<SavedListState> states, PdfListItem item, ref float height, ref float y)
    {
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult textResult = null;
        float listTextIndent = list.TextIndent;
        // The top is the previous item's top plus its height. Both are 0 after a split, which puts
        // the continuation at y 0.
        float top = height + y;
        float left = indent + x;
        float textHeight = 0f;
        float markerHeight = 0f;
        SizeF textSize = usz;
        string text = item.Text;
        string markerText = null;
        PdfBrush brush = utb;
        PdfPen pen;
        PdfFontBase font;
        PdfStringFormat format;
        PdfMarkerBase marker;
        bool canDraw;

        // Item-level brush, pen, font and format override the current inherited values for this
        // item only.
        if (item.Brush != null)
        {
            brush = item.Brush;
        }

        pen = utc;
        if (item.Pen != null)
        {
            pen = item.Pen;
        }

        font = utd;
        if (item.Font != null)
        {
            font = item.Font;
        }

        format = ute;
        if (item.StringFormat != null)
        {
            format = item.StringFormat;
        }

        // On a page, a width of zero or less, or narrower than one font size, cannot hold text, so
        // layout throws.
        if ((usz.Width <= 0f || usz.Width < font.Size) && usy != null)
        {
            throw new Exception(PdfNamedAction.b("", 14));
        }

        // The previous item's height is removed from the remaining page height before this item is
        // measured.
        usz.Height -= height;
        if (list is PdfList)
        {
            marker = (list as PdfList).Marker;
        }
        else
        {
            marker = (list as PdfSortedList).Marker;
        }

        // A continuation takes its text and marker text from the remainders stored when the item
        // split.
        if (state.utz)
        {
            text = state.uub;
            markerText = state.uuc;
        }

        canDraw = true;
        // A custom-string marker with leftover text is laid out again from that remainder, and its
        // width shifts the text start.
        if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), usz);
            left += markerResult.ActualSize.Width;
            state.uue = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            canDraw = true;
        }
        else
        {
            // A sorted list advances by the column width utf rather than by its own marker width,
            // so all item texts line up. canDraw turns false if the marker is taller than the
            // remaining height or laid out empty.
            markerResult = CreateMarkerResult(index, list, states, item);
            if (markerResult != null)
            {
                if (list is PdfSortedList)
                {
                    left += utf;
                    state.uue = utf;
                }
                else
                {
                    left += markerResult.ActualSize.Width;
                    state.uue = markerResult.ActualSize.Width;
                }

                markerHeight = markerResult.ActualSize.Height;
                if (usy != null)
                {
                    canDraw = markerHeight < usz.Height;
                }

                if (markerResult.Empty)
                {
                    canDraw = false;
                }
            }
            else
            {
                // A null result comes from image or template markers, whose Size was set to a
                // font-size square.
                PdfMarker unorderedMarker = marker as PdfMarker;
                left += unorderedMarker.Size.Width;
                state.uue = unorderedMarker.Size.Width;
                markerHeight = unorderedMarker.Size.Height;
                if (usy != null)
                {
                    canDraw = markerHeight < usz.Height;
                }
            }
        }

        // Unless a continuation brings leftover marker text, canDraw is forced back to true here.
        if (markerText == null || markerText == string.Empty)
        {
            canDraw = true;
        }

        if (text != null && canDraw)
        {
            // Text width is the space left after the marker and the text indent; a non-zero item
            // TextIndent replaces the list's. For example, 400 minus a 20-wide marker minus an
            // indent of 10 leaves 370.
            textSize = usz;
            textSize.Width -= state.uue;
            if (item.TextIndent != 0f)
            {
                textSize.Width -= item.TextIndent;
            }
            else
            {
                textSize.Width -= listTextIndent;
            }

            if ((textSize.Width <= 0f || textSize.Width < font.Size) && usy != null)
            {
                throw new Exception(PdfNamedAction.b("", 14));
            }

            float textLeft = left;
            // Right to left, the text starts back by the marker width, and for right or center
            // alignment also back by the indent.
            if (marker.RightToLeft)
            {
                textLeft -= state.uue;
                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                {
                    textLeft -= indent;
                }
            }
            else if (item.TextIndent != 0f)
            {
                textLeft += item.TextIndent;
            }
            else
            {
                textLeft += listTextIndent;
            }

            // With no page, a clone is forced to left alignment, leaving the caller's format
            // unchanged.
            if (usy == null && format != null)
            {
                format = (PdfStringFormat)format.Clone();
                format.Alignment = PdfTextAlignment.Left;
            }

            textResult = layouter.Layout(text, font, format, textSize);
            RectangleF textBounds = new RectangleF(textLeft, top, textSize.Width, textSize.Height);
            // The text is drawn in a box as tall as the remaining height. y becomes this item's
            // top for the next item's calculation.
            usq.btr(textResult, font, pen, brush, textBounds, format);
            y = top;
            textHeight = textResult.ActualSize.Height;
        }

        // The item height is the taller of text and marker.
        height = textHeight < markerHeight ? markerHeight : textHeight;

        // The item is complete when neither the text nor the marker has leftover text and it could
        // be drawn.
        if ((textResult == null || IsNullOrEmptyText(textResult.Remainder))
            && (markerResult == null || IsNullOrEmptyText(markerResult.Remainder))
            && canDraw)
        {
            state.utz = false;
        }
        else
        {
            // Split: y, height, state.uua and usx.Y are zeroed so the continuation starts at the
            // top of the next page's bounds.
            y = 0f;
            height = 0f;
            if (textResult != null)
            {
                state.uub = textResult.Remainder;
                // If none of the text fit, the remainder equals the whole text, so the marker is
                // not drawn on this page.
                if (textResult.Remainder == item.Text)
                {
                    canDraw = false;
                }
            }
            else if (canDraw)
            {
                state.uub = null;
            }
            else
            {
                state.uub = item.Text;
            }

            if (markerResult != null)
            {
                state.uuc = markerResult.Remainder;
            }
            else
            {
                state.uuc = null;
            }

            state.utz = true;
            state.uua = 0f;
            usx.Y = 0f;
        }

        // uuf is the x the marker is drawn against. Center alignment shifts it to the middle of
        // the spare width, and right alignment to its end. For example, with left 50, box width
        // 300 and text width 100, center gives 150 and right gives 250.
        if (textResult != null)
        {
            state.uuf = left;
            if (format != null)
            {
                switch (format.Alignment)
                {
                    case PdfTextAlignment.Center:
                        state.uuf = left + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
                        break;
                    case PdfTextAlignment.Right:
                        state.uuf = left + textSize.Width - textResult.ActualSize.Width;
                        break;
                }
            }

            // Right to left, the marker x moves past the text's end plus the text indent, less the
            // indent for right or center alignment.
            if (marker.RightToLeft)
            {
                state.uuf += textResult.ActualSize.Width;
                if (item.TextIndent != 0f)
                {
                    state.uuf += item.TextIndent;
                }
                else
                {
                    state.uuf += listTextIndent;
                }

                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                {
                    state.uuf -= indent;
                }
            }
        }

        // A custom-string marker is drawn whenever there is a result, including on a continuation.
        // This is how leftover marker text is finished.
        if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                DrawMarker(list, item, markerResult, top, state.uuf);
                state.uud = true;
                state.uue = markerResult.ActualSize.Width;
            }
        }
        else if (canDraw && !state.uud)
        {
            state.uud = DrawMarker(list, item, markerResult, top, state.uuf);
            if (list is PdfSortedList)
            {
                state.uue = markerResult.ActualSize.Width;
            }
            else
            {
                state.uue = (marker as PdfMarker).Size.Width;
            }
        }
    }

    private static bool IsNullOrEmptyText(string text)
    {
        return text == null || text == string.Empty;
    }

    /// <summary>
    /// The event is passed to CurrentList through astr.
    /// </summary>
    private void RaiseEndItemLayout(PdfListItem item, PdfPageBase page)
    {
        EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
        CurrentList.astr(args);
    }

    private void RaiseBeginItemLayout(PdfListItem item, PdfPageBase page)
    {
        BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
        CurrentList.astr(args);
    }

    /// <summary>
    /// Returns null when there is no page or RaiseEndPageLayout is off. LayoutPage then treats the
    /// page as not cancelled and takes the next page from jcj.
    /// </summary>
    private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        ListEndPageLayoutEventArgs args;
        PdfLayoutResult layoutResult;

        args = null;
        if (page != null)
        {
            if (CurrentList.RaiseEndPageLayout)
            {
                layoutResult = new PdfLayoutResult(page, bounds);
                args = new ListEndPageLayoutEventArgs(layoutResult, list);
                CurrentList.bhs((EndPageLayoutEventArgs)args);
            }
        }

        return args;
    }

    /// <summary>
    /// When a handler runs, its Bounds replace usx, and uta is cleared for good, so PaginateBounds
    /// are ignored from then on.
    /// </summary>
    private bool RaiseBeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        bool cancel = false;

        if (CurrentList.RaiseBeginPageLayout && page != null)
        {
            ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(bounds, page, list);
            CurrentList.bhs((BeginPageLayoutEventArgs)args);
            cancel = args.Cancel;
            usx = args.Bounds;
            uta = false;
        }

        return cancel;
    }

    /// <summary>
    /// Sorted lists get a numbered marker; unordered lists get a symbol, and the size returned
    /// through markerSize is not used here.
    /// </summary>
    private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase list, Stack<SavedListState> states, PdfListItem item)
    {
        PdfStringLayoutResult result = null;

        if (list is PdfSortedList)
        {
            result = CreateOrderedMarkerResult(list, item, index, states, false);
        }
        else
        {
            SizeF markerSize = SizeF.Empty;
            result = CreateUnorderedMarkerResult(list, item, ref markerSize);
        }

        return result;
    }

    /// <summary>
    /// CustomString lays out marker.Text. Image and template styles return null and set marker.Size
    /// to a font-size square. Other styles lay out the asvr() glyph in ZapfDingbats and store its
    /// measured size. With a pen, ccj grows by twice the pen width in each dimension, so 10x12 with
    /// a width-1 pen becomes 12x14.
    /// </summary>
    private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase list, PdfListItem item, ref SizeF markerSize)
    {
        PdfMarker marker;
        PdfStringLayoutResult result;
        PdfFontBase font;
        PdfStringFormat format;
        PdfStringLayouter layouter;
        PdfFont symbolFont;

        marker = (list as PdfList).Marker;
        result = null;
        font = GetMarkerFont(marker, item);
        format = GetMarkerFormat(marker, item);
        layouter = new PdfStringLayouter();
        switch (marker.Style)
        {
            case PdfUnorderedMarkerStyle.CustomString:
                {
                    result = layouter.Layout(marker.Text, font, format, usz);
                    break;
                }

            case PdfUnorderedMarkerStyle.CustomImage:
                {
                    markerSize = new SizeF(font.Size, font.Size);
                    marker.Size = markerSize;
                    break;
                }

            case PdfUnorderedMarkerStyle.CustomTemplate:
                {
                    markerSize = new SizeF(font.Size, font.Size);
                    marker.Size = markerSize;
                    break;
                }

            default:
                {
                    symbolFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                    result = layouter.Layout(marker.asvr(), symbolFont, null, usz);
                    marker.Size = result.ActualSize;
                    if (marker.Pen != null)
                    {
                        result.ccj = new SizeF(result.ActualSize.Width + 2f * marker.Pen.Width,
                            result.ActualSize.Height + 2f * marker.Pen.Width);
                    }

                    break;
                }
        }

        return result;
    }

    /// <summary>
    /// Sets the marker's CurrentIndex, then builds the text from astd plus Suffix, or an empty
    /// string for style None. With MarkerHierarchy, saved parents are read from the most recent
    /// outward, each prefixing its saved text and Delimiter. A parent saved as "2" with delimiter
    /// "." turns "3." into "2.3.". The walk stops at a non-sorted or None-style parent, or after a
    /// parent without MarkerHierarchy.
    /// </summary>
    private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list, PdfListItem item, int index, Stack<SavedListState> states, bool measureOnly)
    {
        PdfSortedList sortedList;
        PdfOrderedMarker marker;
        string text;
        PdfStringLayouter layouter;
        PdfFontBase font;
        PdfStringFormat format;
        SizeF size;

        sortedList = list as PdfSortedList;
        marker = sortedList.Marker;
        marker.CurrentIndex = index;
        text = string.Empty;
        if (sortedList.Marker.Style != PdfNumberStyle.None)
        {
            text = sortedList.Marker.astd() + sortedList.Marker.Suffix;
        }

        if (sortedList.MarkerHierarchy)
        {
            SavedListState[] savedStates = states.ToArray();
            for (int i = 0; i < savedStates.Length; i++)
            {
                SavedListState savedState = savedStates[i];
                sortedList = savedState.utu() as PdfSortedList;
                if (sortedList == null || sortedList.Marker.Style == PdfNumberStyle.None)
                {
                    break;
                }

                marker = sortedList.Marker;
                text = savedState.utv() + marker.Delimiter + text;
                if (!sortedList.MarkerHierarchy)
                {
                    break;
                }
            }
        }

        layouter = new PdfStringLayouter();
        sortedList = list as PdfSortedList;
        marker = sortedList.Marker;
        font = GetMarkerFont(marker, item);
        format = GetMarkerFormat(marker, item);
        size = new SizeF(usz.Width, usz.Height);
        // When drawing rather than measuring, the box is limited to the marker column width and
        // takes the ordered alignment.
        if (!measureOnly)
        {
            size.Width = utf;
            format = GetOrderedMarkerFormat(marker, format);
        }

        return layouter.Layout(text, font, format, size);
    }

    /// <summary>
    /// Always works on a clone or a new format, so shared formats are not changed. Right alignment
    /// (left when right to left) is applied only if the marker has no format of its own. With no
    /// page, alignment is forced left.
    /// </summary>
    private PdfStringFormat GetOrderedMarkerFormat(PdfOrderedMarker marker, PdfStringFormat format)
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

        if (usy == null)
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }

        return format;
    }

    /// <summary>
    /// Centers the marker vertically against a larger list font; font size 12 and ccj height 8 move
    /// y down by 2. It always returns true, which marks the marker as drawn.
    /// </summary>
    private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult, float y, float x)
    {
        if (list.Font != null && markerResult != null && list.Font.Size > markerResult.ccj.Height)
        {
            y += list.Font.Size / 2f - markerResult.ccj.Height / 2f;
            markerResult.ccj.Height += y;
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
    /// With a result, the marker's right edge sits at x. CustomString text is drawn through the
    /// canvas; other styles draw the glyph through asvr with a ZapfDingbats font. Without a result
    /// (image or template), a font-size square is placed font.Size to the left of x. It always
    /// returns null.
    /// </summary>
    private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
    {
        PdfList unorderedList;
        PdfMarker marker;
        PdfFontBase font;
        PdfPen pen;
        PdfBrush brush;
        PdfStringFormat format;

        unorderedList = list as PdfList;
        marker = unorderedList.Marker;
        font = GetMarkerFont(marker, item);
        pen = GetMarkerPen(marker, item);
        brush = GetMarkerBrush(marker, item);
        format = GetMarkerFormat(marker, item);
        if (markerResult != null)
        {
            PointF location = new PointF(x - markerResult.ActualSize.Width, y);
            marker.Size = markerResult.ActualSize;
            if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
            {
                RectangleF bounds = new RectangleF(location, markerResult.ActualSize);
                usq.btr(markerResult, font, pen, brush, bounds, format);
            }
            else
            {
                marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                marker.asvr(usq, location, brush, pen);
            }
        }
        else
        {
            marker.Size = new SizeF(font.Size, font.Size);
            PointF location = new PointF(x - font.Size, y);
            marker.asvr(usq, location, brush, pen);
        }

        return null;
    }

    /// <summary>
    /// The number is drawn in a box of width utf ending at x, so right alignment lines up numbers
    /// of different widths on one edge.
    /// </summary>
    private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
    {
        PdfSortedList sortedList;
        PdfOrderedMarker marker;
        PdfFontBase font;
        PdfStringFormat format;
        PdfPen pen;
        PdfBrush brush;
        PointF location;
        RectangleF bounds;

        sortedList = list as PdfSortedList;
        marker = sortedList.Marker;
        font = GetMarkerFont(marker, item);
        format = GetMarkerFormat(marker, item);
        pen = GetMarkerPen(marker, item);
        brush = GetMarkerBrush(marker, item);
        location = new PointF(x - utf, y);
        bounds = new RectangleF(location, markerResult.ActualSize);
        bounds.Width = utf;
        format = GetOrderedMarkerFormat(marker, format);
        usq.btr(markerResult, font, pen, brush, bounds, format);

        return markerResult;
    }

    /// <summary>
    /// Precedence is marker, then item, then utd. The choice is written back to marker.Font, so
    /// later calls keep returning it even if the item or utd changes.
    /// </summary>
    private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
    {
        PdfFontBase font = marker.Font;

        if (marker.Font == null)
        {
            font = item.Font;
            if (item.Font == null)
            {
                font = utd;
            }
        }

        marker.Font = font;
        return font;
    }

    /// <summary>
    /// Same precedence as the font lookup, but without writing the choice back to the marker.
    /// </summary>
    private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
    {
        PdfStringFormat format = marker.StringFormat;

        if (marker.StringFormat == null)
        {
            format = item.StringFormat;
            if (item.StringFormat == null)
            {
                format = ute;
            }
        }

        return format;
    }

    /// <summary>
    /// Precedence is marker pen, then item pen, then the inherited utc.
    /// </summary>
    private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
    {
        PdfPen pen;

        if (marker.Pen != null)
        {
            pen = marker.Pen;
        }
        else if (item.Pen != null)
        {
            pen = item.Pen;
        }
        else
        {
            pen = utc;
        }

        return pen;
    }

    /// <summary>
    /// Precedence is marker brush, then item brush, then the inherited utb.
    /// </summary>
    private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
    {
        PdfBrush brush;

        if (marker.Brush == null)
        {
            if (item.Brush == null)
            {
                brush = utb;
            }
            else
            {
                brush = item.Brush;
            }
        }
        else
        {
            brush = marker.Brush;
        }

        return brush;
    }
}
