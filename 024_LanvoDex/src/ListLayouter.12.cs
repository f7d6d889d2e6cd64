/*
 * Lays out a PDF list, either an unordered PdfList or an ordered PdfSortedList, onto a canvas or
 * across pages, drawing each item's marker and wrapped text. LayoutInRectangle, LayoutAt and
 * LayoutAtPoint build OnePage parameters and pass them to jjr, while LayoutPage runs a page loop
 * that calls LayoutItems until the field wai is set. LayoutItems walks nested sublists depth-first
 * without recursion: it pushes a ListNestingState onto wak on descent and pops it to restore the
 * parent list, index, indent and style fields. The style fields was, wau, wav and wat hold the
 * brush, font, format and pen, and items and markers override them locally. A LayoutCursor carries
 * the unfinished text and marker of an item split at a page end to the next page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Lists;

internal partial class ListLayouter : LayouterBase
{
    public PdfListBase ParentList()
    {
        // The as-cast yields null rather than throwing if jjo returns something that is not a
        // PdfListBase.
        return jjo() as PdfListBase;
    }

    public ListLayouter(PdfListBase list) : base(list)
    {
        // The nesting stack starts empty. war stays true until a begin-page handler runs, and
        // while it is true LayoutPage may switch to PaginateBounds on later pages.
        wak = new Stack<ListNestingState>();
        war = true;
    }

    public void LayoutAt(PdfCanvas canvas, float x, float y)
    {
        // The rectangle has zero size. LayoutPage fills in the page client area for an empty size
        // only when a page exists, so canvas-only layout keeps the zero size.
        PointF loc = new PointF(x, y);
        RectangleF rect = new RectangleF(loc, SizeF.Empty);
        this.LayoutInRectangle(canvas, rect);
    }

    public void LayoutAtPoint(PdfCanvas canvas, PointF point)
    {
        RectangleF rect = new RectangleF(point, SizeF.Empty);
        this.LayoutInRectangle(canvas, rect);
    }

    public void LayoutInRectangle(PdfCanvas canvas, RectangleF bounds)
    {
        // The canvas is stored in wah because canvas-only layout has no page to take a canvas
        // from. OnePage makes LayoutPage leave its loop after a single pass.
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\U00001046", 4));
        }
        wah = canvas;
        PdfLayoutParams lay = new PdfLayoutParams();
        lay.Bounds = bounds;
        lay.Format = new PdfTextLayout();
        lay.Format.Layout = PdfLayoutType.OnePage;
        jjr(lay);
    }

    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    {
        // wao is the working bounds for the current page. It is later overwritten by event
        // handlers, by PaginateBounds, and by LayoutItem when an item splits.
        wap = param.Page;
        wao = param.Bounds;
        RectangleF oldBounds = param.Bounds;
        // For empty bounds the size becomes the client size minus the origin. For example, a
        // 595x842 client area with origin (50,40) gives 545x802.
        if (oldBounds.Size == SizeF.Empty && wap != null)
        {
            wao.Size = wap.GetClientSize();
            wao.Width -= wao.X;
            wao.Height -= wao.Y;
        }
        if (wap != null)
        {
            wah = wap.Canvas;
        }
        // A fresh cursor is not resuming a split item (wbq false) and starts at the top of the
        // bounds.
        LayoutCursor state = new LayoutCursor();
        state.wbq = false;
        state.wbr = wao.Y;
        waj = ParentList();
        // wam is the cumulative indent. It starts at the root list's indent and grows by each
        // sublist's indent as LayoutItems descends.
        wam = ParentList().Indent;
        // List values are applied first, and only non-null ones. The black brush and the default
        // font then replace the fields only where the root list leaves them unset.
        this.ApplyListStyle(ParentList());
        if (ParentList().Brush == null)
        {
            was = PdfBrushes.Black;
        }
        if (ParentList().Font == null)
        {
            wau = PdfNewDocument.DefaultFont;
        }
        // The widest number is measured before anything is drawn, so every ordered marker shares
        // one column of width waw and the texts line up.
        if ((waj as PdfSortedList) != null)
        {
            waw = this.GetMaxMarkerWidth(waj as PdfSortedList, wak);
        }
        bool onePage = param.Format.Layout == PdfLayoutType.OnePage;
        while (!wai)
        {
            // A begin-page handler may cancel the page or replace wao. The cursor's top is
            // therefore reread after the event.
            bool cancel = this.RaiseBeginPageLayout(wao, wap, waj);
            state.wbr = wao.Y;
            ListEndPageLayoutEventArgs args = null;
            if (!cancel)
            {
                state = this.LayoutItems(state);
                args = RaiseEndPageLayout(wao, wap, waj);
                // The end-page handler can cancel as well, and its NextPage, if given, chooses the
                // page that follows.
                cancel = args != null && args.Cancel;
            }
            // With OnePage or a cancel, layout stops after this pass even when items remain, so
            // wai can still be false on return.
            if (onePage || cancel)
            {
                break;
            }
            // Without a page, or once every item is done, the page is not advanced and the loop
            // condition decides what happens next.
            if (wap == null || wai)
            {
                continue;
            }
            if (args != null && args.NextPage != null)
            {
                wap = args.NextPage;
            }
            else
            {
                // With no handler-supplied page, the next page comes from jjr(wap).
                wap = jjr(wap);
            }
            wah = wap.Canvas;
            RectangleF bounds = param.Bounds;
            // When the caller gave empty bounds, the size is recomputed for the new page. wao.Y
            // was reset to 0 by LayoutItem when the item split.
            if (bounds.Size == SizeF.Empty)
            {
                wao.Size = wap.GetClientSize();
                wao.Width -= wao.X;
                wao.Height -= wao.Y;
            }
            // PaginateBounds replace the bounds on following pages only while no begin-page
            // handler has run, because that handler clears war.
            if (param.Format != null && param.Format.UsePaginateBounds && war)
            {
                wao = param.Format.PaginateBounds;
            }
        }
        // Clearing the stack lets the same layouter be run again. The result's top is the cursor's
        // wbr and its height is wan, which LayoutItems sets when it finishes.
        wak.Clear();
        RectangleF newBounds = new RectangleF(wao.X, state.wbr, wao.Width, wan);
        PdfLayoutResult result = new PdfLayoutResult(wap, newBounds);
        return result;
    }

    /// <summary>
    /// Each item's number is laid out at full width, starting from StartNumber (for example 1, 2, 3
    /// for three items), and the widest result is kept. An empty list returns -1.
    /// Marker.CurrentIndex is left at the last number measured.
    /// </summary>
    private float GetMaxMarkerWidth(PdfSortedList list, Stack<ListNestingState> stack)
    {
        PdfStringLayoutResult lr;
        float width = -1f;
        for (int i = 0; i < list.Items.Count; i++)
        {
            lr = this.CreateOrderedMarkerResult(list, list.Items[i], i + list.Marker.StartNumber, stack, true);
            if (width < lr.ActualSize.Width)
            {
                width = lr.ActualSize.Width;
            }
        }
        return width;
    }

    private void ApplyListStyle(PdfListBase list)
    {
        // Only non-null values override, so a sublist inherits from its parent any style property
        // it does not set itself.
        if (list.Brush != null)
        {
            was = list.Brush;
        }
        if (list.Font != null)
        {
            wau = list.Font;
        }
        if (list.StringFormat != null)
        {
            wav = list.StringFormat;
        }
        if (list.Pen != null)
        {
            wat = list.Pen;
        }
    }

    private void ApplyItemStyle(PdfListItem item)
    {
        // This is used on descent with the parent item, so a sublist first inherits that item's
        // overrides and then its own list style.
        if (item.Brush != null)
        {
            was = item.Brush;
        }
        if (item.Font != null)
        {
            wau = item.Font;
        }
        if (item.StringFormat != null)
        {
            wav = item.StringFormat;
        }
        if (item.Pen != null)
        {
            wat = item.Pen;
        }
    }

    private LayoutCursor LayoutItems(LayoutCursor state)
    {
        // itemHeight is passed by ref so that LayoutItem places each item below the previous one,
        // at its y plus its height.
        float itemHeight = 0f;
        float totalHeight = 0f;
        float currY = wao.Y;
        float saveX = wao.X;
        // waq is the space left for content: the bounds size minus the cumulative indent. For
        // example, a width of 500 with wam 20 gives 480.
        waq = wao.Size;
        waq.Width -= wam;
        while (true)
        {
            // wal persists in a field, so after a page split the next call resumes at the same
            // item of the same nested list.
            if (wal < waj.Items.Count)
            {
                PdfListItem item = waj.Items[wal];
                // The begin-item event is skipped when resuming a split item, so it fires only
                // when the item starts. The end-item event below is reached only after the item
                // finishes.
                if (wap != null && !state.wbq)
                {
                    this.RaiseBeginItemLayout(item, wap);
                }
                this.LayoutItem(ref state, saveX, waj, wal, wam, wak, item, ref itemHeight, ref currY);
                totalHeight += itemHeight;
                // The item did not fit. Control returns to LayoutPage for a new page, with wal
                // still pointing at this item.
                if (state.wbq)
                {
                    return state;
                }
                if (wap != null)
                {
                    RaiseEndItemLayout(item, wap);
                }
                // wbu tracks whether the current item's marker has been drawn. Clearing it lets
                // the next item draw its own marker.
                state.wbu = false;
                // Before descending, the parent list, index and current style fields are saved.
                // For ordered lists, Marker.awdr() is also taken with CurrentIndex set to this
                // item, together with the current marker column width.
                if (item.SubList != null && item.SubList.Items.Count > 0)
                {
                    if ((waj as PdfSortedList) != null)
                    {
                        PdfSortedList sortedList = waj as PdfSortedList;
                        sortedList.Marker.CurrentIndex = wal;
                        ListNestingState itState = new ListNestingState(waj, wal, sortedList.Marker.awdr());
                        itState.wbk(was);
                        itState.wbk(wau);
                        itState.wbk(wav);
                        itState.wbk(wat);
                        itState.wbi = waw;
                        wak.Push(itState);
                    }
                    else
                    {
                        ListNestingState itState = new ListNestingState(waj, wal);
                        itState.wbk(was);
                        itState.wbk(wau);
                        itState.wbk(wav);
                        itState.wbk(wat);
                        wak.Push(itState);
                    }
                    waj = item.SubList;
                    if ((waj as PdfSortedList) != null)
                    {
                        waw = this.GetMaxMarkerWidth(waj as PdfSortedList, wak);
                    }
                    // -1 is used because the wal++ below turns it into 0, the first child.
                    wal = -1;
                    // Indents accumulate. For example, a root indent of 10 and a sublist indent of
                    // 15 give wam 25, and the available width shrinks by a further 15.
                    wam += waj.Indent;
                    waq.Width -= waj.Indent;
                    // The item's overrides go on before the sublist's own style, so the sublist's
                    // values win where both are set.
                    this.ApplyItemStyle(item);
                    this.ApplyListStyle(waj);
                }
                wal++;
            }
            else if (wak.Count != 0)
            {
                // Layout resumes after the index returned by wbj(). The indent is undone while waj
                // is still the sublist, so the sublist's own indent is the one removed.
                ListNestingState itState = wak.Pop();
                wal = itState.wbj() + 1;
                wam -= waj.Indent;
                waq.Width += waj.Indent;
                waw = itState.wbi;
                was = itState.wbn();
                wat = itState.wbk();
                wau = itState.wbo();
                wav = itState.wbp();
                waj = itState.wbl();
            }
            else
            {
                // All levels are exhausted. wan records the height accumulated in this call, and
                // wai ends LayoutPage's loop.
                wan = totalHeight;
                wai = true;
                return state;
            }
        }
    }

    /// <summary>
    /// Lays out one item: it sizes the marker, lays out and hands off the text, then either
    /// completes the item or stores the text and marker remainders in the cursor for the next page.
    /// </summary>
    private void LayoutItem(ref LayoutCursor state, float x, PdfListBase list, int index, float indent, Stack<ListNestingState> stack, PdfListItem item, ref float height, ref float y)
    {
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult textResult = null;
        float textIndent = list.TextIndent;
        // For example, a previous item at y 100 with height 14 puts this item at 114.
        float yOffset = height + y;
        float xOffset = indent + x;
        float textHeight = 0f;
        float markerHeight = 0f;
        SizeF layoutSize = waq;
        string text = item.Text;
        string markerText = null;
        PdfBrush brush = was;
        // Item overrides apply to this item only and are not written back to the shared style
        // fields.
        if (item.Brush != null)
        {
            brush = item.Brush;
        }
        PdfPen pen = wat;
        if (item.Pen != null)
        {
            pen = item.Pen;
        }
        PdfFontBase font = wau;
        if (item.Font != null)
        {
            font = item.Font;
        }
        PdfStringFormat format = wav;
        if (item.StringFormat != null)
        {
            format = item.StringFormat;
        }
        // On a page, a width smaller than the font size stops layout with an exception, since not
        // even one glyph fits.
        if ((waq.Width <= 0f || waq.Width < font.Size) && wap != null)
        {
            throw new Exception(PdfNamedAction.b("", 6));
        }
        // waq is shared across items, so its height shrinks down the page by each placed item's
        // height.
        waq.Height -= height;
        PdfMarkerBase marker = null;
        if ((list as PdfList) != null)
        {
            marker = (list as PdfList).Marker;
        }
        else
        {
            marker = (list as PdfSortedList).Marker;
        }
        // When resuming, the stored remainders replace the item's full text and marker.
        if (state.wbq)
        {
            text = state.wbs;
            markerText = state.wbt;
        }
        bool canDraw = true;
        // A pending custom-string marker remainder is laid out again, and the text is shifted by
        // its width.
        if (markerText != null && (marker as PdfMarker) != null && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), waq);
            xOffset += markerResult.ActualSize.Width;
            state.wbv = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            canDraw = true;
        }
        else
        {
            // Ordered markers shift the text by the common column width waw, so texts align.
            // Unordered markers shift it by their own width. A marker taller than the remaining
            // height, or an empty result, prevents drawing.
            markerResult = this.CreateMarkerResult(index, list, stack, item);
            if (markerResult != null)
            {
                if ((list as PdfSortedList) != null)
                {
                    xOffset += waw;
                    state.wbv = waw;
                }
                else
                {
                    xOffset += markerResult.ActualSize.Width;
                    state.wbv = markerResult.ActualSize.Width;
                }
                markerHeight = markerResult.ActualSize.Height;
                if (wap != null)
                {
                    canDraw = markerHeight < waq.Height;
                }
                if (markerResult.Empty)
                {
                    canDraw = false;
                }
            }
            else
            {
                // A null result comes from image and template markers, whose Size was set to a
                // font-size square.
                PdfMarker uiMarker = marker as PdfMarker;
                xOffset += uiMarker.Size.Width;
                state.wbv = uiMarker.Size.Width;
                markerHeight = uiMarker.Size.Height;
                if (wap != null)
                {
                    canDraw = markerHeight < waq.Height;
                }
            }
        }
        // With no pending marker remainder, which holds for any item that is not resuming, canDraw
        // is reset to true and the checks above have no effect.
        if (markerText == null || markerText == string.Empty)
        {
            canDraw = true;
        }
        if (text != null && canDraw)
        {
            // The text width is the remaining width minus the marker width and the item's text
            // indent (the list's indent if the item's is 0). For example, 480 − 12 − 5 gives 463.
            layoutSize = waq;
            layoutSize.Width -= state.wbv;
            if (item.TextIndent != 0f)
            {
                layoutSize.Width -= item.TextIndent;
            }
            else
            {
                layoutSize.Width -= textIndent;
            }
            if ((layoutSize.Width <= 0f || layoutSize.Width < font.Size) && wap != null)
            {
                throw new Exception(PdfNamedAction.b("", 6));
            }
            float textX = xOffset;
            // For right-to-left markers the text moves back over the marker width, and for right
            // or center alignment also over the indent.
            if (marker.RightToLeft)
            {
                textX -= state.wbv;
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
            // Canvas-only layout forces left alignment on a clone, so the caller's format object
            // is not changed.
            if (wap == null && format != null)
            {
                format = (PdfStringFormat)format.Clone();
                format.Alignment = PdfTextAlignment.Left;
            }
            textResult = layouter.Layout(text, font, format, layoutSize);
            RectangleF rect = new RectangleF(textX, yOffset, layoutSize.Width, layoutSize.Height);
            // The laid-out text, the per-item style and the target rectangle are passed to the
            // canvas's cdo.
            wah.cdo(textResult, font, pen, brush, rect, format);
            y = yOffset;
            textHeight = textResult.ActualSize.Height;
        }
        // The row height is the taller of the text and the marker.
        height = textHeight < markerHeight ? markerHeight : textHeight;
        // The item is complete only when neither the text nor the marker has a remainder and
        // drawing was allowed.
        if ((textResult == null || IsEmpty(textResult.Remainder))
            && (markerResult == null || IsEmpty(markerResult.Remainder))
            && canDraw)
        {
            state.wbq = false;
        }
        else
        {
            // On a split, y, height and wao.Y are zeroed so that the rest starts at the top of the
            // next page. A text remainder equal to the full text means nothing fit, so the marker
            // is held back for that page.
            y = 0f;
            height = 0f;
            if (textResult != null)
            {
                state.wbs = textResult.Remainder;
                if (textResult.Remainder == item.Text)
                {
                    canDraw = false;
                }
            }
            else if (canDraw)
            {
                state.wbs = null;
            }
            else
            {
                // No text was laid out because drawing was blocked, so the whole item text is
                // carried over.
                state.wbs = item.Text;
            }
            if (markerResult != null)
            {
                state.wbt = markerResult.Remainder;
            }
            else
            {
                state.wbt = null;
            }
            state.wbq = true;
            state.wbr = 0f;
            wao.Y = 0f;
        }
        // wbw is the x used to place the marker. It follows the text's alignment: for example,
        // centered text with xOffset 40, width 400 and text width 100 gives 40 + 200 − 50 = 190.
        if (textResult != null)
        {
            state.wbw = xOffset;
            if (format != null)
            {
                if (format.Alignment == PdfTextAlignment.Center)
                {
                    state.wbw = xOffset + layoutSize.Width / 2f - textResult.ActualSize.Width / 2f;
                }
                else if (format.Alignment == PdfTextAlignment.Right)
                {
                    state.wbw = xOffset + layoutSize.Width - textResult.ActualSize.Width;
                }
            }
            // For right-to-left markers the marker goes past the text's end, after the text
            // indent, less the indent for right or center alignment.
            if (marker.RightToLeft)
            {
                state.wbw += textResult.ActualSize.Width;
                if (item.TextIndent != 0f)
                {
                    state.wbw += item.TextIndent;
                }
                else
                {
                    state.wbw += textIndent;
                }
                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                {
                    state.wbw -= indent;
                }
            }
        }
        // Custom-string markers are drawn whenever a result exists, even on continuation pages,
        // and skip the once-per-item path below.
        if ((marker as PdfMarker) != null && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                this.DrawMarker(list, item, markerResult, yOffset, state.wbw);
                state.wbu = true;
                state.wbv = markerResult.ActualSize.Width;
            }
            return;
        }
        // wbu ensures the marker is drawn only once per item, so the pages that continue a split
        // item show no second marker.
        if (canDraw && !state.wbu)
        {
            state.wbu = this.DrawMarker(list, item, markerResult, yOffset, state.wbw);
            if ((list as PdfSortedList) != null)
            {
                state.wbv = markerResult.ActualSize.Width;
            }
            else
            {
                state.wbv = (marker as PdfMarker).Size.Width;
            }
        }
    }

    /// <summary>
    /// Both null and the empty string count as empty, so a missing remainder means the item is
    /// finished.
    /// </summary>
    private static bool IsEmpty(string text)
    {
        if (text != null)
        {
            return (text == string.Empty);
        }
        return true;
    }

    private void RaiseEndItemLayout(PdfListItem item, PdfPageBase page)
    {
        // Item events are handed to the parent list's awef.
        EndItemLayoutEventArgs e = new EndItemLayoutEventArgs(item, page);
        this.ParentList().awef(e);
    }

    private void RaiseBeginItemLayout(PdfListItem item, PdfPageBase page)
    {
        BeginItemLayoutEventArgs e = new BeginItemLayoutEventArgs(item, page);
        this.ParentList().awef(e);
    }

    private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        // The event is raised only when the list enables it and a page exists. The null returned
        // otherwise means LayoutPage sees no cancel and no NextPage.
        ListEndPageLayoutEventArgs e = null;
        if (this.ParentList().RaiseEndPageLayout)
        {
            if (page != null)
            {
                PdfLayoutResult res = new PdfLayoutResult(page, bounds);
                e = new ListEndPageLayoutEventArgs(res, list);
                this.ParentList().bsf(e);
            }
        }
        return e;
    }

    private bool RaiseBeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        bool cancel = false;
        if (this.ParentList().RaiseBeginPageLayout)
        {
            if (page != null)
            {
                // The handler's bounds replace wao, and war is cleared so that PaginateBounds no
                // longer override them.
                ListBeginPageLayoutEventArgs e = new ListBeginPageLayoutEventArgs(bounds, page, list);
                this.ParentList().bsf(e);
                cancel = e.Cancel;
                wao = e.Bounds;
                war = false;
            }
        }
        return cancel;
    }

    private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase list, Stack<ListNestingState> stack, PdfListItem item)
    {
        PdfStringLayoutResult res = null;
        // The result may be null for unordered image and template markers, and callers fall back
        // to the marker's Size.
        if ((list as PdfSortedList) != null)
        {
            res = this.CreateOrderedMarkerResult(list, item, index, stack, false);
        }
        else
        {
            SizeF size = SizeF.Empty;
            res = this.CreateUnorderedMarkerResult(list, item, ref size);
        }
        return res;
    }

    private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase list, PdfListItem item, ref SizeF markerSize)
    {
        PdfMarker uiMarker = (list as PdfList).Marker;
        PdfStringLayoutResult results = null;
        PdfFontBase font = GetMarkerFont(uiMarker, item);
        PdfStringFormat format = GetMarkerFormat(uiMarker, item);
        PdfStringLayouter layouter = new PdfStringLayouter();

        // CustomString lays out the marker text. Image and template markers get no layout result,
        // only a font-size square Size. Every other style lays out awgg() in ZapfDingbats at the
        // marker font's size.
        switch (uiMarker.Style)
        {
            case PdfUnorderedMarkerStyle.CustomString:
                results = layouter.Layout(uiMarker.Text, font, format, waq);
                break;
            case PdfUnorderedMarkerStyle.CustomImage:
                markerSize = new SizeF(font.Size, font.Size);
                uiMarker.Size = markerSize;
                break;
            case PdfUnorderedMarkerStyle.CustomTemplate:
                markerSize = new SizeF(font.Size, font.Size);
                uiMarker.Size = markerSize;
                break;
            default:
                PdfFont zapfFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                results = layouter.Layout(uiMarker.awgg(), zapfFont, null, waq);
                uiMarker.Size = results.ActualSize;
                // With a pen, ckd is set two pen widths larger than the text. For example, 10x10
                // with a 1-point pen gives 12x12.
                if (uiMarker.Pen != null)
                {
                    results.ckd = new SizeF(results.ActualSize.Width + 2f * uiMarker.Pen.Width, results.ActualSize.Height + 2f * uiMarker.Pen.Width);
                }
                break;
        }

        return results;
    }

    private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list, PdfListItem item, int index, Stack<ListNestingState> stack, bool useFullWidth)
    {
        PdfStringLayoutResult layoutResult;
        string markerString = string.Empty;
        PdfSortedList sortedList = (list as PdfSortedList);
        PdfOrderedMarker marker = sortedList.Marker;
        // Setting CurrentIndex is a side effect that stays on the marker after this call.
        marker.CurrentIndex = index;
        // A None style leaves the marker string empty.
        if (sortedList.Marker.Style != PdfNumberStyle.None)
        {
            markerString = string.Concat(sortedList.Marker.awdr(), sortedList.Marker.Suffix);
        }
        // Stack.ToArray yields the nearest parent first, so each prefix is prepended outward. The
        // walk stops at a parent that is not ordered or has style None, and it also stops after a
        // parent whose MarkerHierarchy is off, once that parent is included.
        if (sortedList.MarkerHierarchy)
        {
            foreach (ListNestingState state in stack.ToArray())
            {
                PdfSortedList parentList = (state.wbl() as PdfSortedList);
                if (parentList == null || parentList.Marker.Style == PdfNumberStyle.None)
                {
                    break;
                }
                marker = parentList.Marker;
                // For example, a parent value "2", a delimiter "." and a child string "1." give
                // "2.1.".
                markerString = string.Concat(state.wbm(), marker.Delimiter, markerString);
                if (!parentList.MarkerHierarchy)
                {
                    break;
                }
            }
        }
        PdfStringLayouter layouter = new PdfStringLayouter();
        sortedList = (list as PdfSortedList);
        marker = sortedList.Marker;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat format = GetMarkerFormat(marker, item);
        SizeF layoutSize = new SizeF(waq.Width, waq.Height);
        // When measuring (useFullWidth true), the full width is used. When drawing, the string is
        // confined to the waw column and aligned within it.
        if (!useFullWidth)
        {
            layoutSize.Width = waw;
            format = this.SetMarkerAlignment(marker, format);
        }
        layoutResult = layouter.Layout(markerString, font, format, layoutSize);
        return layoutResult;
    }

    /// <summary>
    /// Always returns a clone or a new format, so the marker's, item's or list's format object is
    /// never altered. Without a marker format, numbers are right-aligned against the text, or
    /// left-aligned for right-to-left.
    /// </summary>
    private PdfStringFormat SetMarkerAlignment(PdfOrderedMarker marker, PdfStringFormat format)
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
        // Canvas-only layout forces left alignment here as well.
        if (wap == null && format != null)
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }
        return format;
    }

    /// <summary>
    /// A marker shorter than the list font is centered vertically. For example, font size 12 and
    /// marker height 8 move y down by 2, and ckd.Height is then increased by the new y. Always
    /// returns true.
    /// </summary>
    private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult, float y, float x)
    {
        if ((list as PdfSortedList) == null)
        {
            if (list.Font != null && markerResult != null)
            {
                if (list.Font.Size > markerResult.ckd.Height)
                {
                    y += list.Font.Size / 2f - markerResult.ckd.Height / 2f;
                    markerResult.ckd.Height += y;
                }
            }
            DrawUnorderedMarker(list, markerResult, item, x, y);
        }
        else
        {
            if (list.Font != null && markerResult != null)
            {
                if (list.Font.Size > markerResult.ckd.Height)
                {
                    y += list.Font.Size / 2f - markerResult.ckd.Height / 2f;
                    markerResult.ckd.Height += y;
                }
            }
            this.DrawOrderedMarker(list, markerResult, item, x, y);
        }
        return true;
    }

    private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
    {
        PdfList unorderedList = (list as PdfList);
        PdfMarker uiMarker = unorderedList.Marker;

        PdfFontBase font = GetMarkerFont(uiMarker, item);
        PdfPen pen = GetMarkerPen(uiMarker, item);
        PdfBrush brush = this.GetMarkerBrush(uiMarker, item);
        PdfStringFormat format = GetMarkerFormat(uiMarker, item);

        if (markerResult != null)
        {
            // The marker sits to the left of x by its own width, so it ends where the item's
            // marker position is.
            PointF loc = new PointF(x - markerResult.ActualSize.Width, y);
            uiMarker.Size = markerResult.ActualSize;
            if (uiMarker.Style == PdfUnorderedMarkerStyle.CustomString)
            {
                RectangleF rect = new RectangleF(loc, markerResult.ActualSize);
                wah.cdo(markerResult, font, pen, brush, rect, format);
            }
            else
            {
                // Non-string styles use a ZapfDingbats font at the marker font's size, then draw
                // through awgg at loc.
                uiMarker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                uiMarker.awgg(wah, loc, brush, pen);
            }
        }
        else
        {
            // For image and template markers, which have no result, a font-size square is placed
            // left of x.
            uiMarker.Size = new SizeF(font.Size, font.Size);
            PointF loc = new PointF(x - font.Size, y);
            uiMarker.awgg(wah, loc, brush, pen);
        }

        return null;
    }

    private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
    {
        PdfSortedList sortedList = (list as PdfSortedList);
        PdfOrderedMarker marker = sortedList.Marker;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat format = GetMarkerFormat(marker, item);
        PdfPen pen = GetMarkerPen(marker, item);
        PdfBrush brush = this.GetMarkerBrush(marker, item);
        // The marker occupies the waw-wide column that ends at x, so numbers of different widths
        // align at the column edge.
        PointF loc = new PointF(x - waw, y);
        RectangleF rect = new RectangleF(loc, markerResult.ActualSize);
        rect.Width = waw;
        format = this.SetMarkerAlignment(marker, format);
        wah.cdo(markerResult, font, pen, brush, rect, format);

        return markerResult;
    }

    /// <summary>
    /// Marker font takes precedence, then the item's font, then the current font. The choice is
    /// written back to marker.Font, so later calls for this marker always return that font and
    /// ignore other items' fonts.
    /// </summary>
    private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
    {
        PdfFontBase font;
        if (marker.Font != null)
        {
            font = marker.Font;
        }
        else if (item.Font != null)
        {
            font = item.Font;
        }
        else
        {
            font = wau;
        }
        marker.Font = font;
        return font;
    }

    /// <summary>
    /// Same precedence as the font (marker, then item, then current), but nothing is written back.
    /// </summary>
    private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
    {
        PdfStringFormat format;
        if (marker.StringFormat != null)
        {
            format = marker.StringFormat;
        }
        else if (item.StringFormat != null)
        {
            format = item.StringFormat;
        }
        else
        {
            format = wav;
        }
        return format;
    }

    /// <summary>
    /// Same precedence for the pen, with no write-back, so each item can supply its own pen.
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
            pen = wat;
        }
        return pen;
    }

    /// <summary>
    /// Same precedence for the brush, falling back to the current list brush in was.
    /// </summary>
    private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
    {
        PdfBrush brush;
        if (marker.Brush != null)
        {
            brush = marker.Brush;
        }
        else if (item.Brush != null)
        {
            brush = item.Brush;
        }
        else
        {
            brush = was;
        }
        return brush;
    }
}
