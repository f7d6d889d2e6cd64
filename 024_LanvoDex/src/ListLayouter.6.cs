/// <summary>
/// Lays out a list's items onto pages or onto a bare canvas, drawing each item's marker and text
/// and descending into sub-lists depth-first. The Draw entry points wrap a canvas and bounds in
/// one-page layout params and pass them to juw. LayoutPage loops over pages, raising page events
/// and calling LayoutItems, which walks items using wwt as the index and pushes a ListFrame onto
/// wws whenever an item has a non-empty sub-list, popping it later to resume the parent. LayoutItem
/// measures and draws a single item; when its text or marker does not fit, the remainder is stored
/// in the cursor with wxy set, so the next page resumes that item. The fields wxa to wxe hold the
/// current brush, pen, font, format and ordered-marker width; frames save them and restore them on
/// pop.
/// </summary>
internal class ListLayouter : GridLayoutBase
{
    /// <summary>
    /// Casts whatever jut returns; the cast throws InvalidCastException if that object is not a
    /// PdfListBase.
    /// </summary>
    public LanvoDex.Lists.PdfListBase CurrentList()
    {
        return (LanvoDex.Lists.PdfListBase)jut();
    }

    /// <summary>
    /// wws starts empty and wwz starts true; wwz is cleared only when a begin-page handler runs,
    /// and that blocks the paginate-bounds override in LayoutPage.
    /// </summary>
    public ListLayouter(LanvoDex.Lists.PdfListBase list) : base(list)
    {
        this.wws = new System.Collections.Generic.Stack<ListFrame>();
        this.wwz = true;
    }

    public void DrawAt(LanvoDex.Graphics.PdfCanvas canvas, float x, float y)
    {
        // A zero size is passed on unchanged; LayoutPage replaces it with the page's client size
        // only when a page is present.
        System.Drawing.PointF start = new System.Drawing.PointF(x, y);
        System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF(start, System.Drawing.SizeF.Empty);
        this.DrawInBounds(canvas, rectangle);
    }

    public void DrawAtPoint(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.PointF point)
    {
        System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF(point, System.Drawing.SizeF.Empty);
        this.DrawInBounds(canvas, rectangle);
    }

    public void DrawInBounds(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds)
    {
        // The canvas is stored in wwp before layout so that drawing has a target even when no page
        // is supplied.
        if (canvas == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("ԭ൲༵ธ\u0d7fझഷයழࡻ", 12));
        this.wwp = canvas;
        LanvoDex.Graphics.PdfLayoutParams layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        layoutParams.Bounds = bounds;
        layoutParams.Format = new LanvoDex.Graphics.PdfTextLayout();
        // OnePage makes the page loop in LayoutPage break after its first pass, whether or not
        // every item was laid out.
        layoutParams.Format.Layout = LanvoDex.Graphics.PdfLayoutType.OnePage;
        this.juw(layoutParams);
    }

    protected override LanvoDex.Graphics.PdfLayoutResult LayoutPage(LanvoDex.Graphics.PdfLayoutParams param)
    {
        // Page and bounds are kept in fields because LayoutItems and LayoutItem read and change
        // them directly.
        this.wwx = param.Page;
        this.www = param.Bounds;
        System.Drawing.RectangleF initialBounds = param.Bounds;
        // With empty bounds and a page, the area runs from X,Y to the page edge: a 595x842 client
        // size with X=50 and Y=100 gives 545x742.
        if (initialBounds.Size == System.Drawing.SizeF.Empty && wwx != null)
        {
            www.Size = wwx.GetClientSize();
            www.Width -= www.X;
            www.Height -= www.Y;
        }
        // A page's own canvas replaces any canvas set by DrawInBounds.
        if (wwx != null)
            wwp = wwx.Canvas;
        LayoutCursor cursor = new LayoutCursor();
        // The cursor starts with no leftover item (wxy false) and with wxz at the top of the area.
        cursor.wxy = false;
        cursor.wxz = www.Y;
        wwr = this.CurrentList();
        // wwu accumulates indent and starts from the root list's own indent.
        wwu = this.CurrentList().Indent;
        // ApplyListStyle copies only non-null values, so the two defaults below fill in brush and
        // font when the root list leaves them null.
        this.ApplyListStyle(this.CurrentList());
        if (this.CurrentList().Brush == null)
            wxa = LanvoDex.Graphics.PdfBrushes.Black;
        if (this.CurrentList().Font == null)
            wxc = LanvoDex.PdfNewDocument.DefaultFont;
        // For an ordered root list the widest marker is measured once in advance, so every marker
        // at this level shares the column width held in wxe.
        if (wwr is LanvoDex.Lists.PdfSortedList)
            wxe = this.MeasureMarkerWidth(wwr as LanvoDex.Lists.PdfSortedList, wws);
        bool onePage = param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        // wwq is set by LayoutItems only after every item, sub-lists included, has been consumed.
        while (!wwq)
        {
            bool cancel = this.RaiseBeginPageLayout(www, wwx, wwr);
            cursor.wxz = www.Y;
            LanvoDex.Lists.ListEndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                // LayoutItems returns either when the list is finished or when an item overflows
                // the page (cursor.wxy true).
                cursor = this.LayoutItems(cursor);
                endArgs = this.RaiseEndPageLayout(www, wwx, wwr);
                cancel = endArgs != null && endArgs.Cancel;
            }
            // A one-page layout or a cancelled page stops here even if items remain.
            if (onePage || cancel)
                break;
            // Once wwq is set, the continue leads straight to the loop test and exits without
            // fetching another page.
            if (wwx == null || wwq)
                continue;
            // A NextPage given by the end-page handler takes priority; otherwise juw(wwx) supplies
            // the next page.
            if (endArgs != null && endArgs.NextPage != null)
                wwx = endArgs.NextPage;
            else
                wwx = this.juw(wwx);
            wwp = wwx.Canvas;
            System.Drawing.RectangleF pageBounds = param.Bounds;
            if (pageBounds.Size == System.Drawing.SizeF.Empty)
            {
                www.Size = wwx.GetClientSize();
                www.Width -= www.X;
                www.Height -= www.Y;
            }
            // Paginate bounds apply to later pages only if no begin-page handler has run, since
            // such a handler clears wwz.
            if (param.Format != null && param.Format.UsePaginateBounds && wwz)
                www = param.Format.PaginateBounds;
        }
        // Clearing the frames keeps a later layout from resuming inside sub-lists left over from
        // this one.
        this.wws.Clear();
        // wwv is the total item height, which LayoutItems records only when the list is finished.
        System.Drawing.RectangleF resultBounds = new System.Drawing.RectangleF(www.X, cursor.wxz, www.Width, wwv);
        return new LanvoDex.Graphics.PdfLayoutResult(wwx, resultBounds);
    }

    /// <summary>
    /// Lays out the marker of every item in measure-only mode (full wwy size, no forced alignment)
    /// and returns the widest; an empty list returns -1. Numbering is offset by StartNumber, so
    /// item 0 with StartNumber 1 is measured as number 1. CurrentIndex is left at the last item as
    /// a side effect.
    /// </summary>
    private float MeasureMarkerWidth(LanvoDex.Lists.PdfSortedList list, System.Collections.Generic.Stack<ListFrame> frames)
    {
        float maxWidth = -1;
        int index = 0;
        while (true)
        {
            if (list.Items.Count > index)
            {
                LanvoDex.Graphics.PdfStringLayoutResult result = this.CreateOrderedMarkerResult(list, list.Items[index], index + list.Marker.StartNumber, frames, true);
                maxWidth = System.Math.Max(maxWidth, result.ActualSize.Width);
                index++;
                continue;
            }
            break;
        }
        return maxWidth;
    }

    /// <summary>
    /// Only non-null values override, so a nested list with no style of its own inherits the style
    /// currently in the fields.
    /// </summary>
    private void ApplyListStyle(LanvoDex.Lists.PdfListBase list)
    {
        if (list.Font != null)
            wxc = list.Font;
        if (list.Pen != null)
            wxb = list.Pen;
        if (list.Brush != null)
            wxa = list.Brush;
        if (list.StringFormat != null)
            wxd = list.StringFormat;
    }

    /// <summary>
    /// Called before ApplyListStyle when descending, so a sub-list inherits its owning item's style
    /// first and its own non-null values then win.
    /// </summary>
    private void ApplyItemStyle(LanvoDex.Lists.PdfListItem item)
    {
        if (item.Font != null)
            wxc = item.Font;
        if (item.Pen != null)
            wxb = item.Pen;
        if (item.Brush != null)
            wxa = item.Brush;
        if (item.StringFormat != null)
            wxd = item.StringFormat;
    }

    private LayoutCursor LayoutItems(LayoutCursor cursor)
    {
        float itemHeight = 0.0f;
        float totalHeight = 0.0f;
        // wwt and wwr are not reset here, so each call resumes at the item and list where the
        // previous page stopped.
        float top = www.Y;
        float left = www.X;
        wwy = www.Size;
        // The usable width is reduced by all indent accumulated down to the current nesting level.
        wwy.Width -= wwu;
        while (true)
        {
            if (wwt < wwr.Items.Count)
            {
                LanvoDex.Lists.PdfListItem item = wwr.Items[wwt];
                // The begin-item event is skipped when resuming a carried-over item, so it fires
                // once per item rather than once per page.
                if (wwx != null && !cursor.wxy)
                    this.RaiseBeginItemLayout(item, wwx);
                // itemHeight and top are passed by reference; LayoutItem writes the drawn item's
                // height and top y, and the next item starts at their sum.
                this.LayoutItem(ref cursor, left, wwr, wwt, wwu, wws, item, ref itemHeight, ref top);
                totalHeight += itemHeight;
                // On overflow this returns before the end-item event and before wwt++, so the same
                // item is laid out again on the next page.
                if (cursor.wxy)
                    return cursor;
                if (wwx != null)
                    this.RaiseEndItemLayout(item, wwx);
                // Resetting wyc lets the next item's marker be drawn.
                cursor.wyc = false;
                if (item.SubList != null && item.SubList.Items.Count > 0)
                {
                    if (wwr is LanvoDex.Lists.PdfSortedList)
                    {
                        LanvoDex.Lists.PdfSortedList sortedList = wwr as LanvoDex.Lists.PdfSortedList;
                        // Pointing CurrentIndex at the parent item makes axkj yield that item's
                        // number text, which the frame keeps for hierarchical child numbering.
                        sortedList.Marker.CurrentIndex = wwt;
                        ListFrame sortedFrame = new ListFrame(wwr, wwt, sortedList.Marker.axkj());
                        // Current brush, font, format and pen are saved so they can be restored
                        // once the sub-list ends.
                        sortedFrame.wxs(wxa);
                        sortedFrame.wxs(wxc);
                        sortedFrame.wxs(wxd);
                        sortedFrame.wxs(wxb);
                        sortedFrame.wxq = wxe;
                        this.wws.Push(sortedFrame);
                    }
                    else
                    {
                        ListFrame frame = new ListFrame(wwr, wwt);
                        frame.wxs(wxa);
                        frame.wxs(wxc);
                        frame.wxs(wxd);
                        frame.wxs(wxb);
                        this.wws.Push(frame);
                    }
                    wwr = item.SubList;
                    if (wwr is LanvoDex.Lists.PdfSortedList)
                        wxe = this.MeasureMarkerWidth(wwr as LanvoDex.Lists.PdfSortedList, wws);
                    // Set to -1 so the increment below lands on 0, the sub-list's first item.
                    wwt = -1;
                    // Indent grows and width shrinks by the sub-list's own indent; the pop branch
                    // undoes both.
                    wwu += wwr.Indent;
                    wwy.Width -= wwr.Indent;
                    this.ApplyItemStyle(item);
                    this.ApplyListStyle(wwr);
                }
                wwt++;
            }
            else if (wws.Count != 0)
            {
                // When a sub-list is exhausted, layout resumes at the parent item after the one
                // that owns it.
                ListFrame parent = wws.Pop();
                wwt = parent.wxr() + 1;
                // wwr is still the child list here, so its indent is the one removed before wwr is
                // switched back to the parent below.
                wwu -= wwr.Indent;
                wwy.Width += wwr.Indent;
                wxe = parent.wxq;
                wxa = parent.wxv();
                wxb = parent.wxs();
                wxc = parent.wxw();
                wxd = parent.wxx();
                wwr = parent.wxt();
            }
            else
            {
                // Reached only when the root list is exhausted and no frames remain.
                wwv = totalHeight;
                wwq = true;
                return cursor;
            }
        }
    }

    /// <summary>
    /// Lays out one item's marker and text inside wwy at the position left by the previous item. It
    /// reports its height and top through the ref parameters, and records in the cursor the marker
    /// width, the text start position, whether the marker was drawn, and any remainder of text or
    /// marker that did not fit.
    /// </summary>
    private void LayoutItem(ref LayoutCursor cursor, float left, LanvoDex.Lists.PdfListBase list, int index, float indent, System.Collections.Generic.Stack<ListFrame> frames, LanvoDex.Lists.PdfListItem item, ref float height, ref float top)
    {
        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        LanvoDex.Graphics.PdfStringLayoutResult markerResult = null;
        LanvoDex.Graphics.PdfStringLayoutResult textResult = null;
        float textIndent = list.TextIndent;
        // y is the previous item's top plus its height; both are zero on a fresh page.
        float y = height + top;
        float x = indent + left;
        float textHeight = 0.0f;
        float markerHeight = 0.0f;
        System.Drawing.SizeF textSize = wwy;
        string text = item.Text;
        string markerText = null;
        // Text is drawn with the item's own brush, pen, font and format where set, otherwise the
        // inherited fields.
        LanvoDex.Graphics.PdfBrush brush = wxa;
        if (item.Brush != null)
            brush = item.Brush;
        LanvoDex.Graphics.PdfPen pen = wxb;
        if (item.Pen != null)
            pen = item.Pen;
        LanvoDex.Graphics.PdfFontBase font = wxc;
        if (item.Font != null)
            font = item.Font;
        LanvoDex.Graphics.PdfStringFormat format = wxd;
        if (item.StringFormat != null)
            format = item.StringFormat;
        // Throws only when a page exists and the usable width is not positive or is narrower than
        // the font size.
        if ((wwy.Width <= 0.0f || wwy.Width < font.Size) && wwx != null)
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("਼୷တΜ൪下ࡴ؎৛൷ฤฦഫ~㕔ߧܴస൲\u0cf1ިݐࡥୟउࡦൢ൬ࡢช੠ฆ㕿ೣఱ㘭Ͽථࡷ\u0a3eখ㜲ികणᖤࠫ਄ₜ㙂ั\\☥ᤤ঺㳗঴ᤨଉ৴Ν⍻", 3));
        // wwy is a field, so its height shrinks with each item laid out during one LayoutItems
        // call.
        wwy.Height -= height;
        LanvoDex.Lists.PdfMarkerBase marker = null;
        // Any list that is not a PdfList is treated as a PdfSortedList.
        if (list is LanvoDex.Lists.PdfList)
            marker = (list as LanvoDex.Lists.PdfList).Marker;
        else
            marker = (list as LanvoDex.Lists.PdfSortedList).Marker;
        // When resuming, the leftover text and marker from the previous page replace the item's
        // full text.
        if (cursor.wxy)
        {
            text = cursor.wya;
            markerText = cursor.wyb;
        }
        bool canDraw = true;
        // A leftover custom-string marker is laid out again from its remaining text.
        if (markerText != null && marker is LanvoDex.Lists.PdfMarker
            && (marker as LanvoDex.Lists.PdfMarker).Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = layouter.Layout(markerText, this.GetMarkerFont(marker, item), this.GetMarkerFormat(marker, item), wwy);
            x += markerResult.ActualSize.Width;
            cursor.wyd = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
        }
        else
        {
            markerResult = this.CreateMarkerResult(index, list, frames, item);
            if (markerResult != null)
            {
                // Ordered markers advance the text by the shared column width wxe, so text stays
                // aligned even where numbers differ in width.
                if (list is LanvoDex.Lists.PdfSortedList)
                {
                    x += wxe;
                    cursor.wyd = wxe;
                }
                else
                {
                    x += markerResult.ActualSize.Width;
                    cursor.wyd = markerResult.ActualSize.Width;
                }
                markerHeight = markerResult.ActualSize.Height;
                // On a page the marker must fit the remaining height, and an empty layout result
                // is never drawn.
                if (wwx != null)
                    canDraw = markerHeight < wwy.Height;
                if (markerResult.Empty)
                    canDraw = false;
            }
            else
            {
                // A null result comes from image or template styles, whose size
                // CreateUnorderedMarkerResult has set to a font-size square.
                LanvoDex.Lists.PdfMarker unorderedMarker = marker as LanvoDex.Lists.PdfMarker;
                x += unorderedMarker.Size.Width;
                cursor.wyd = unorderedMarker.Size.Width;
                markerHeight = unorderedMarker.Size.Height;
                if (wwx != null)
                    canDraw = markerHeight < wwy.Height;
            }
        }
        // markerText is null unless resuming, so for a fresh item the fit checks above are
        // overridden and canDraw becomes true again.
        if (markerText == null || markerText == string.Empty)
            canDraw = true;
        if (text != null && canDraw)
        {
            // Text width is wwy minus marker width minus text indent: width 500, marker 12 and
            // list TextIndent 5 give 483. A non-zero item TextIndent replaces the list's.
            textSize = wwy;
            textSize.Width -= cursor.wyd;
            if (item.TextIndent != 0.0f)
                textSize.Width -= item.TextIndent;
            else
                textSize.Width -= textIndent;
            if ((textSize.Width <= 0.0f || textSize.Width < font.Size) && wwx != null)
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("਼୷တΜ൪下ࡴ؎৛൷ฤฦഫ~㕔ߧܴస൲\u0cf1ިݐࡥୟउࡦൢ൬ࡢช੠ฆ㕿ೣఱ㘭Ͽථࡷ\u0a3eখ㜲ികणᖤࠫ਄ₜ㙂ั\\☥ᤤ঺㳗঴ᤨଉ৴Ν⍻", 3));
            float textLeft = x;
            // Right-to-left moves the text back by the marker width, and back by the indent as
            // well for right or center alignment.
            if (marker.RightToLeft)
            {
                textLeft -= cursor.wyd;
                if (format != null && (format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Right
                    || format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Center))
                    textLeft -= indent;
            }
            else if (item.TextIndent != 0.0f)
                textLeft += item.TextIndent;
            else
                textLeft += textIndent;
            // Without a page, alignment is forced left on a clone so the shared format object
            // stays unchanged.
            if (wwx == null && format != null)
            {
                format = (LanvoDex.Graphics.PdfStringFormat)format.Clone();
                format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
            }
            textResult = layouter.Layout(text, font, format, textSize);
            System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(textLeft, y, textSize.Width, textSize.Height);
            wwp.cgi(textResult, font, pen, brush, textBounds, format);
            top = y;
            textHeight = textResult.ActualSize.Height;
        }
        // The item's height is the larger of text and marker height.
        height = textHeight < markerHeight ? markerHeight : textHeight;
        // Only when neither text nor marker left a remainder and drawing was allowed is the item
        // finished.
        if ((textResult == null || IsEmpty(textResult.Remainder))
            && (markerResult == null || IsEmpty(markerResult.Remainder))
            && canDraw)
        {
            cursor.wxy = false;
        }
        else
        {
            top = 0.0f;
            height = 0.0f;
            if (textResult != null)
            {
                cursor.wya = textResult.Remainder;
                // If no text was consumed, canDraw is cleared so the marker is not drawn on this
                // page either.
                if (textResult.Remainder == item.Text)
                    canDraw = false;
            }
            else if (canDraw)
                cursor.wya = null;
            else
                cursor.wya = item.Text;
            if (markerResult == null)
                cursor.wyb = null;
            else
                cursor.wyb = markerResult.Remainder;
            cursor.wxy = true;
            cursor.wxz = 0.0f;
            www.Y = 0.0f;
        }
        // wye is the x where the visible text begins after alignment, and the marker is drawn to
        // end there. Centered with x=60, width 400 and text width 100 gives 60+200-50=210.
        if (textResult != null)
        {
            cursor.wye = x;
            if (format != null)
            {
                switch (format.Alignment)
                {
                    case LanvoDex.Graphics.PdfTextAlignment.Center:
                        cursor.wye = x + textSize.Width / 2.0f - textResult.ActualSize.Width / 2.0f;
                        break;
                    case LanvoDex.Graphics.PdfTextAlignment.Right:
                        cursor.wye = x + textSize.Width - textResult.ActualSize.Width;
                        break;
                }
            }
            // For right-to-left, wye moves past the text and its indent so the marker sits on the
            // text's right side.
            if (marker.RightToLeft)
            {
                cursor.wye += textResult.ActualSize.Width;
                if (item.TextIndent != 0.0f)
                    cursor.wye += item.TextIndent;
                else
                    cursor.wye += textIndent;
                if (format != null && (format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Right
                    || format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Center))
                    cursor.wye -= indent;
            }
        }
        // Custom-string markers are drawn whenever a result exists, even when canDraw is false,
        // and the method returns early.
        if (marker is LanvoDex.Lists.PdfMarker
            && (marker as LanvoDex.Lists.PdfMarker).Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                this.DrawMarker(list, item, markerResult, y, cursor.wye);
                cursor.wyc = true;
                cursor.wyd = markerResult.ActualSize.Width;
            }
            return;
        }
        // wyc stays true while an item carries over, so its marker is drawn on the first page
        // only.
        if (!canDraw || cursor.wyc)
            return;
        cursor.wyc = this.DrawMarker(list, item, markerResult, y, cursor.wye);
        if (list is LanvoDex.Lists.PdfSortedList)
            cursor.wyd = markerResult.ActualSize.Width;
        else
            cursor.wyd = (marker as LanvoDex.Lists.PdfMarker).Size.Width;
    }

    private static bool IsEmpty(string text)
    {
        return text == null || text == string.Empty;
    }

    /// <summary>
    /// Both item events go to the current root list through axkz, each with its own argument type.
    /// </summary>
    private void RaiseEndItemLayout(LanvoDex.Lists.PdfListItem item, LanvoDex.PdfPageBase page)
    {
        LanvoDex.Lists.EndItemLayoutEventArgs args = new LanvoDex.Lists.EndItemLayoutEventArgs(item, page);
        this.CurrentList().axkz(args);
    }

    private void RaiseBeginItemLayout(LanvoDex.Lists.PdfListItem item, LanvoDex.PdfPageBase page)
    {
        LanvoDex.Lists.BeginItemLayoutEventArgs args = new LanvoDex.Lists.BeginItemLayoutEventArgs(item, page);
        this.CurrentList().axkz(args);
    }

    /// <summary>
    /// Returns null when the flag is off or there is no page; LayoutPage treats null as not
    /// cancelled.
    /// </summary>
    private LanvoDex.Lists.ListEndPageLayoutEventArgs RaiseEndPageLayout(System.Drawing.RectangleF bounds, LanvoDex.PdfPageBase page, LanvoDex.Lists.PdfListBase list)
    {
        LanvoDex.Lists.ListEndPageLayoutEventArgs args = null;
        if (this.CurrentList().RaiseEndPageLayout && page != null)
        {
            LanvoDex.Graphics.PdfLayoutResult result = new LanvoDex.Graphics.PdfLayoutResult(page, bounds);
            args = new LanvoDex.Lists.ListEndPageLayoutEventArgs(result, list);
            this.CurrentList().bud(args);
        }
        return args;
    }

    /// <summary>
    /// A handler can cancel the page or replace its bounds, and running one clears wwz, which
    /// disables paginate bounds.
    /// </summary>
    private bool RaiseBeginPageLayout(System.Drawing.RectangleF bounds, LanvoDex.PdfPageBase page, LanvoDex.Lists.PdfListBase list)
    {
        bool cancel = false;
        if (this.CurrentList().RaiseBeginPageLayout && page != null)
        {
            LanvoDex.Lists.ListBeginPageLayoutEventArgs args = new LanvoDex.Lists.ListBeginPageLayoutEventArgs(bounds, page, list);
            this.CurrentList().bud(args);
            cancel = args.Cancel;
            www = args.Bounds;
            wwz = false;
        }
        return cancel;
    }

    /// <summary>
    /// Plain lists get unordered markers and sorted lists get numbered ones; the size argument is a
    /// throwaway.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult CreateMarkerResult(int index, LanvoDex.Lists.PdfListBase list, System.Collections.Generic.Stack<ListFrame> frames, LanvoDex.Lists.PdfListItem item)
    {
        if (!(list is LanvoDex.Lists.PdfSortedList))
        {
            System.Drawing.SizeF markerSize = System.Drawing.SizeF.Empty;
            return this.CreateUnorderedMarkerResult(list, item, ref markerSize);
        }
        return this.CreateOrderedMarkerResult(list, item, index, frames, false);
    }

    /// <summary>
    /// CustomString lays out marker.Text within wwy. Image and template styles return null after
    /// setting the marker size to a font-size square. Every other style lays out axnb() in
    /// ZapfDingbats at the font size, and a pen pads cmw by its width on each side: 8x10 with pen
    /// width 1 becomes 10x12.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult CreateUnorderedMarkerResult(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, ref System.Drawing.SizeF markerSize)
    {
        LanvoDex.Lists.PdfMarker marker = (list as LanvoDex.Lists.PdfList).Marker;
        LanvoDex.Graphics.PdfStringLayoutResult result = null;
        LanvoDex.Graphics.PdfFontBase font = this.GetMarkerFont(marker, item);
        LanvoDex.Graphics.PdfStringFormat format = this.GetMarkerFormat(marker, item);
        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        LanvoDex.Lists.PdfUnorderedMarkerStyle style = marker.Style;
        switch (style)
        {
            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString:
                result = layouter.Layout(marker.Text, font, format, wwy);
                break;
            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomImage:
                markerSize = new System.Drawing.SizeF(font.Size, font.Size);
                marker.Size = markerSize;
                break;
            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomTemplate:
                markerSize = new System.Drawing.SizeF(font.Size, font.Size);
                marker.Size = markerSize;
                break;
            default:
                LanvoDex.Graphics.PdfFont symbolFont = new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.ZapfDingbats, font.Size);
                result = layouter.Layout(marker.axnb(), symbolFont, null, wwy);
                marker.Size = result.ActualSize;
                if (marker.Pen != null)
                {
                    result.cmw = new System.Drawing.SizeF(result.ActualSize.Width + 2.0f * marker.Pen.Width,
                                                          result.ActualSize.Height + 2.0f * marker.Pen.Width);
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// Builds the number text from axkj plus Suffix, or an empty string when the style is None.
    /// With MarkerHierarchy it walks the frames from innermost outward (Stack.ToArray yields top
    /// first), prefixing each parent's wxu() and Delimiter. It stops at a non-sorted parent, at a
    /// None style, or after a parent that is not hierarchical itself. If wxu() gives "2" with
    /// Delimiter ".", the child text "1)" becomes "2.1)".
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult CreateOrderedMarkerResult(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, int index, System.Collections.Generic.Stack<ListFrame> frames, bool measureOnly)
    {
        LanvoDex.Lists.PdfSortedList sortedList = list as LanvoDex.Lists.PdfSortedList;
        LanvoDex.Lists.PdfOrderedMarker marker = sortedList.Marker;
        marker.CurrentIndex = index;
        string text = string.Empty;
        if (sortedList.Marker.Style != LanvoDex.PdfNumberStyle.None)
            text = sortedList.Marker.axkj() + sortedList.Marker.Suffix;
        if (sortedList.MarkerHierarchy)
        {
            ListFrame[] parents = frames.ToArray();
            for (int i = 0; i < parents.Length; i++)
            {
                ListFrame frame = parents[i];
                sortedList = frame.wxt() as LanvoDex.Lists.PdfSortedList;
                if (sortedList == null || sortedList.Marker.Style == LanvoDex.PdfNumberStyle.None)
                    break;
                marker = sortedList.Marker;
                text = frame.wxu() + marker.Delimiter + text;
                if (!sortedList.MarkerHierarchy)
                    break;
            }
        }
        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        // The loop reassigned sortedList and marker to parents, so both are reset to the list
        // being drawn.
        sortedList = list as LanvoDex.Lists.PdfSortedList;
        marker = sortedList.Marker;
        LanvoDex.Graphics.PdfFontBase font = this.GetMarkerFont(marker, item);
        LanvoDex.Graphics.PdfStringFormat format = this.GetMarkerFormat(marker, item);
        System.Drawing.SizeF size = new System.Drawing.SizeF(wwy.Width, wwy.Height);
        // When drawing, the width is limited to wxe and the ordered format is applied, so numbers
        // line up in a shared column.
        if (!measureOnly)
        {
            size.Width = wxe;
            format = this.GetOrderedMarkerFormat(marker, format);
        }
        return layouter.Layout(text, font, format, size);
    }

    /// <summary>
    /// Works on a clone or a new format so item and list formats are never changed. Right alignment
    /// (left for right-to-left) is the default only when the marker has no format of its own, and
    /// without a page left alignment is always forced.
    /// </summary>
    private LanvoDex.Graphics.PdfStringFormat GetOrderedMarkerFormat(LanvoDex.Lists.PdfOrderedMarker marker, LanvoDex.Graphics.PdfStringFormat format)
    {
        if (format != null)
            format = (LanvoDex.Graphics.PdfStringFormat)format.Clone();
        else
            format = new LanvoDex.Graphics.PdfStringFormat();
        if (marker.StringFormat == null)
        {
            format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Right;
            if (marker.RightToLeft)
                format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
        }
        if (wwx == null && format != null)
        {
            format = (LanvoDex.Graphics.PdfStringFormat)format.Clone();
            format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
        }
        return format;
    }

    private bool DrawMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, LanvoDex.Graphics.PdfStringLayoutResult markerResult, float y, float x)
    {
        // Centers a smaller marker on the list font: font size 12 with cmw height 8 moves y down
        // by 2.
        if (list.Font != null && markerResult != null && list.Font.Size > markerResult.cmw.Height)
        {
            y += list.Font.Size / 2.0f - markerResult.cmw.Height / 2.0f;
            markerResult.cmw.Height += y;
        }
        if (list is LanvoDex.Lists.PdfSortedList)
            this.DrawOrderedMarker(list, markerResult, item, x, y);
        else
            this.DrawUnorderedMarker(list, markerResult, item, x, y);
        // Always returns true, which LayoutItem stores in wyc.
        return true;
    }

    private LanvoDex.Graphics.PdfStringLayoutResult DrawUnorderedMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Graphics.PdfStringLayoutResult markerResult, LanvoDex.Lists.PdfListItem item, float x, float y)
    {
        LanvoDex.Lists.PdfList unorderedList = list as LanvoDex.Lists.PdfList;
        LanvoDex.Lists.PdfMarker marker = unorderedList.Marker;
        LanvoDex.Graphics.PdfFontBase font = this.GetMarkerFont(marker, item);
        LanvoDex.Graphics.PdfPen pen = this.GetMarkerPen(marker, item);
        LanvoDex.Graphics.PdfBrush brush = this.GetMarkerBrush(marker, item);
        LanvoDex.Graphics.PdfStringFormat format = this.GetMarkerFormat(marker, item);
        if (markerResult != null)
        {
            // The marker is placed so that its right edge falls at x.
            System.Drawing.PointF location = new System.Drawing.PointF(x - markerResult.ActualSize.Width, y);
            marker.Size = markerResult.ActualSize;
            if (marker.Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
            {
                System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, markerResult.ActualSize);
                wwp.cgi(markerResult, font, pen, brush, bounds, format);
            }
            else
            {
                // Non-string unordered markers are drawn by axnb with a ZapfDingbats font at the
                // marker font's size.
                marker.UnicodeFont = new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.ZapfDingbats,
                                                                    font.Size);
                marker.axnb(wwp, location, brush, pen);
            }
        }
        else
        {
            // With no layout result, a font-size square is placed to end at x.
            marker.Size = new System.Drawing.SizeF(font.Size, font.Size);
            System.Drawing.PointF location = new System.Drawing.PointF(x - font.Size, y);
            marker.axnb(wwp, location, brush, pen);
        }
        return null;
    }

    private LanvoDex.Graphics.PdfStringLayoutResult DrawOrderedMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Graphics.PdfStringLayoutResult markerResult, LanvoDex.Lists.PdfListItem item, float x, float y)
    {
        LanvoDex.Lists.PdfSortedList sortedList = list as LanvoDex.Lists.PdfSortedList;
        LanvoDex.Lists.PdfOrderedMarker marker = sortedList.Marker;
        LanvoDex.Graphics.PdfFontBase font = this.GetMarkerFont(marker, item);
        LanvoDex.Graphics.PdfStringFormat format = this.GetMarkerFormat(marker, item);
        LanvoDex.Graphics.PdfPen pen = this.GetMarkerPen(marker, item);
        LanvoDex.Graphics.PdfBrush brush = this.GetMarkerBrush(marker, item);
        // Each number occupies the column from x minus wxe to x, so all numbers at one level end
        // at the same edge.
        System.Drawing.PointF location = new System.Drawing.PointF(x - wxe, y);
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, markerResult.ActualSize);
        bounds.Width = wxe;
        format = this.GetOrderedMarkerFormat(marker, format);
        wwp.cgi(markerResult, font, pen, brush, bounds, format);
        return markerResult;
    }

    /// <summary>
    /// The item's font wins over the marker's font, which wins over wxc. An item font is also
    /// written back into marker.Font, so later items without a font keep it.
    /// </summary>
    private LanvoDex.Graphics.PdfFontBase GetMarkerFont(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
    {
        LanvoDex.Graphics.PdfFontBase font = marker.Font;
        if (marker.Font == null)
            font = wxc;
        if (item.Font != null)
        {
            font = item.Font;
            marker.Font = font;
        }
        return font;
    }

    /// <summary>
    /// Same precedence as the font, item over marker over wxd, but nothing is written back to the
    /// marker.
    /// </summary>
    private LanvoDex.Graphics.PdfStringFormat GetMarkerFormat(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
    {
        LanvoDex.Graphics.PdfStringFormat format = marker.StringFormat;
        if (marker.StringFormat == null)
            format = wxd;
        if (item.StringFormat != null)
            format = item.StringFormat;
        return format;
    }

    /// <summary>
    /// Item pen over marker pen over wxb.
    /// </summary>
    private LanvoDex.Graphics.PdfPen GetMarkerPen(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
    {
        LanvoDex.Graphics.PdfPen pen = marker.Pen;
        if (marker.Pen == null)
            pen = wxb;
        if (item.Pen != null)
            pen = item.Pen;
        return pen;
    }

    /// <summary>
    /// Item brush over marker brush over wxa.
    /// </summary>
    private LanvoDex.Graphics.PdfBrush GetMarkerBrush(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
    {
        LanvoDex.Graphics.PdfBrush brush = marker.Brush;
        if (marker.Brush == null)
            brush = wxa;
        if (item.Brush != null)
            brush = item.Brush;
        return brush;
    }
}
