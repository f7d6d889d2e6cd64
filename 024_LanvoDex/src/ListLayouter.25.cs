/*
 * Lays out and draws a list, possibly nested, where each item has a marker (a symbol, custom
 * string, image, template or number label) and a line of text. It can draw onto a canvas at a
 * point, or lay out page by page through the LayoutPage override. LayoutPage raises begin and end
 * page events and calls LayoutOnPage for each page. LayoutOnPage walks the items depth first,
 * using the urz stack to go into sublists and, on return, to restore the parent's index, indent,
 * marker width and drawing parameters. DrawItem places one item's text and marker inside the
 * remaining size usf. When an item does not fit, DrawItem stores the leftover strings in
 * LayoutState, so the next page resumes that item.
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
    /// Casts base.jbh() with as, so this is null rather than an exception when that value is not a
    /// PdfListBase; LayoutPage uses it without a null check.
    /// </summary>
    public PdfListBase CurrentList
    {
        get
        {
            return base.jbh() as PdfListBase;
        }
    }

    /// <summary>
    /// The stack starts empty and usg starts true, so PaginateBounds can apply to later pages until
    /// a begin-page handler runs and clears usg.
    /// </summary>
    public ListLayouter(PdfListBase list)
        : base(list)
    {
        this.urz = new Stack<ListStackEntry>();
        this.usg = true;
    }

    /// <summary>
    /// A zero-size rectangle at (x, y) lets LayoutPage size the area from the page client size when
    /// a page is present.
    /// </summary>
    public void DrawAt(PdfCanvas canvas, float x, float y)
    {
        PointF location = new PointF(x, y);
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        this.DrawInBounds(canvas, bounds);
    }

    public void DrawFromPoint(PdfCanvas canvas, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        this.DrawInBounds(canvas, bounds);
    }

    /// <summary>
    /// The canvas is stored in urw before layout because LayoutPage replaces urw only when the
    /// params carry a page. The OnePage layout type makes LayoutPage stop after its first pass.
    /// </summary>
    public void DrawInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("鞋ꩂ몄⮆❈䲊䪌㋎ැⳒ⧔䷖啘붚舜듞텠", 17));
        }
        this.urw = canvas;
        PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
        pdfLayoutParams.Bounds = bounds;
        pdfLayoutParams.Format = new PdfTextLayout();
        pdfLayoutParams.Format.Layout = PdfLayoutType.OnePage;
        this.jbk(pdfLayoutParams);
    }

    /// <summary>
    /// Runs LayoutOnPage once per page until urx is set, the layout is single-page, or a handler
    /// cancels. It returns the last page used and a rectangle whose top is the first Y and whose
    /// height is the total item height.
    /// </summary>
    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    {
        this.use = param.Page;
        this.usd = param.Bounds;
        RectangleF rectangleF = param.Bounds;
        // An empty size means the area runs from the bounds origin to the client edge. For
        // example, a 595x842 client area with the origin at (50, 100) gives 545x742.
        if (rectangleF.Size == SizeF.Empty && this.use != null)
        {
            this.usd.Size = this.use.GetClientSize();
            this.usd.Width -= this.usd.X;
            this.usd.Height -= this.usd.Y;
        }
        if (this.use != null)
        {
            this.urw = this.use.Canvas;
        }
        // utf false means no partly drawn item is being carried over; utg holds the top Y used in
        // the result bounds.
        LayoutState state = new LayoutState();
        state.utf = false;
        state.utg = this.usd.Y;
        this.ury = this.CurrentList;
        this.usb = this.CurrentList.Indent;
        this.SetCurrentParameters(this.CurrentList);
        // SetCurrentParameters copied only non-null values, so a list with no brush or font falls
        // back to black and the document default font here.
        if (this.CurrentList.Brush == null)
        {
            this.ush = PdfBrushes.Black;
        }
        if (this.CurrentList.Font == null)
        {
            this.usj = PdfNewDocument.DefaultFont;
        }
        // For numbered lists usl becomes the widest label width, so every number is drawn in a
        // column of the same width and all text starts at the same X.
        if (this.ury is PdfSortedList)
        {
            this.usl = this.GetMarkerMaxWidth(this.ury as PdfSortedList, this.urz);
        }
        bool onePage = param.Format.Layout == PdfLayoutType.OnePage;
        while (!this.urx)
        {
            // The begin-page handler may cancel or replace usd, so utg is re-read from usd.Y after
            // it runs.
            bool cancel = this.OnBeginPageLayout(this.usd, this.use, this.ury);
            state.utg = this.usd.Y;
            ListEndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = this.LayoutOnPage(state);
                endArgs = this.OnEndPageLayout(this.usd, this.use, this.ury);
                cancel = endArgs != null && endArgs.Cancel;
            }
            // Single-page layout or a cancelled page stops here, even with items left; the items
            // that remain are not drawn.
            if (onePage || cancel)
            {
                break;
            }
            // When urx has just been set, continue re-tests the loop condition and ends the loop.
            // Without a page the loop repeats without switching pages.
            if (this.use == null || this.urx)
            {
                continue;
            }
            // A NextPage supplied by the end-page handler takes precedence over the page returned
            // by jbk.
            if (endArgs != null && endArgs.NextPage != null)
            {
                this.use = endArgs.NextPage;
            }
            else
            {
                this.use = this.jbk(this.use);
            }
            this.urw = this.use.Canvas;
            RectangleF pageBounds = param.Bounds;
            // Sizes the new page from its client area minus the usd origin. After a split,
            // DrawItem has set usd.Y to 0, so the full client height is used.
            if (pageBounds.Size == SizeF.Empty)
            {
                this.usd.Size = this.use.GetClientSize();
                this.usd.Width -= this.usd.X;
                this.usd.Height -= this.usd.Y;
            }
            // PaginateBounds replaces the computed bounds on later pages only while usg is still
            // true, that is, when no begin-page handler has run.
            if (param.Format != null && param.Format.UsePaginateBounds && this.usg)
            {
                this.usd = param.Format.PaginateBounds;
            }
        }
        // Clearing the stack keeps leftover nesting entries out of a later layout.
        this.urz.Clear();
        // usc is the summed item height that LayoutOnPage stores once the last item is done.
        RectangleF resultBounds = new RectangleF(this.usd.X, state.utg, this.usd.Width, this.usc);
        return new PdfLayoutResult(this.use, resultBounds);
    }

    /// <summary>
    /// Measures every item's numbered label with measureOnly true, using the full usf size and
    /// numbering from StartNumber, and keeps the widest. An empty list returns -1. For items 1 to
    /// 12 with suffix ".", the width of "12." is returned.
    /// </summary>
    private float GetMarkerMaxWidth(PdfSortedList list, Stack<ListStackEntry> listStack)
    {
        float num = -1f;
        int i = 0;
        while (i < list.Items.Count)
        {
            PdfStringLayoutResult pdfStringLayoutResult = this.CreateOrderedMarkerResult(list, list.Items[i], i + list.Marker.StartNumber, listStack, true);
            if (num < pdfStringLayoutResult.ActualSize.Width)
            {
                num = pdfStringLayoutResult.ActualSize.Width;
            }
            i++;
        }
        return num;
    }

    /// <summary>
    /// Only non-null properties overwrite the current fields, so anything a list leaves unset is
    /// inherited from the parent list or item.
    /// </summary>
    private void SetCurrentParameters(PdfListBase list)
    {
        if (list.Font != null)
        {
            this.usj = list.Font;
        }
        if (list.Brush != null)
        {
            this.ush = list.Brush;
        }
        if (list.Pen != null)
        {
            this.usi = list.Pen;
        }
        if (list.StringFormat != null)
        {
            this.usk = list.StringFormat;
        }
    }

    /// <summary>
    /// LayoutOnPage applies the item's values before the sublist's, so the sublist's own settings
    /// win and the item's fill the gaps.
    /// </summary>
    private void SetCurrentParameters(PdfListItem item)
    {
        if (item.Font != null)
        {
            this.usj = item.Font;
        }
        if (item.Brush != null)
        {
            this.ush = item.Brush;
        }
        if (item.Pen != null)
        {
            this.usi = item.Pen;
        }
        if (item.StringFormat != null)
        {
            this.usk = item.StringFormat;
        }
    }

    /// <summary>
    /// Continues from index usa, a field that survives between pages, so a new call picks up at the
    /// item where the last page stopped. usf starts as the page size narrowed by the current indent
    /// usb.
    /// </summary>
    private LayoutState LayoutOnPage(LayoutState state)
    {
        float height = 0f;
        float resultHeight = 0f;
        float y = this.usd.Y;
        float x = this.usd.X;
        this.usf = this.usd.Size;
        this.usf.Width -= this.usb;
        PdfListItem pdfListItem = null;
        while (true)
        {
            if (this.usa < this.ury.Items.Count)
            {
                pdfListItem = this.ury.Items[this.usa];
                // The begin-item event is skipped when resuming a split item, so it is raised only
                // on the page where the item starts.
                if (this.use != null && !state.utf)
                {
                    this.OnBeginItemLayout(pdfListItem, this.use);
                }
                this.DrawItem(ref state, x, this.ury, this.usa, this.usb, this.urz, pdfListItem, ref height, ref y);
                resultHeight += height;
                // On a split the method returns before the end-item event and before usa advances,
                // so the next page draws the same item's remainder.
                if (state.utf)
                {
                    return state;
                }
                if (this.use != null)
                {
                    this.OnEndItemLayout(pdfListItem, this.use);
                }
                // Clearing utj lets the next item draw its marker.
                state.utj = false;
                // Before entering a nonempty sublist, the parent list, index and current brush,
                // font, format and pen are saved, so the pop branch can restore them.
                if (pdfListItem.SubList != null && pdfListItem.SubList.Items.Count > 0)
                {
                    if (this.ury is PdfSortedList)
                    {
                        PdfSortedList sortedList = this.ury as PdfSortedList;
                        // For numbered parents, the current label from assa() and the column width
                        // usl are also stored, so children can prefix the parent's number and the
                        // parent's marker column can be restored.
                        sortedList.Marker.CurrentIndex = this.usa;
                        ListStackEntry entry = new ListStackEntry(this.ury, this.usa, sortedList.Marker.assa());
                        entry.usz(this.ush);
                        entry.usz(this.usj);
                        entry.usz(this.usk);
                        entry.usz(this.usi);
                        entry.usx = this.usl;
                        this.urz.Push(entry);
                    }
                    else
                    {
                        ListStackEntry entry2 = new ListStackEntry(this.ury, this.usa);
                        entry2.usz(this.ush);
                        entry2.usz(this.usj);
                        entry2.usz(this.usk);
                        entry2.usz(this.usi);
                        this.urz.Push(entry2);
                    }
                    this.ury = pdfListItem.SubList;
                    if (this.ury is PdfSortedList)
                    {
                        this.usl = this.GetMarkerMaxWidth(this.ury as PdfSortedList, this.urz);
                    }
                    // Set to -1 because the increment below brings it to 0, the sublist's first
                    // item.
                    this.usa = -1;
                    // Indents accumulate down the nesting, and the available width shrinks by the
                    // same amount.
                    this.usb += this.ury.Indent;
                    this.usf.Width -= this.ury.Indent;
                    this.SetCurrentParameters(pdfListItem);
                    this.SetCurrentParameters(this.ury);
                }
                this.usa++;
            }
            else if (this.urz.Count != 0)
            {
                // Resumes the parent at the item after the one that owned the sublist. The child's
                // Indent is subtracted before ury is switched back, because after the switch
                // ury.Indent would be the parent's.
                ListStackEntry entry3 = this.urz.Pop();
                this.usa = entry3.usy() + 1;
                this.usb -= this.ury.Indent;
                this.usf.Width += this.ury.Indent;
                this.usl = entry3.usx;
                this.ush = entry3.utc();
                this.usi = entry3.usz();
                this.usj = entry3.utd();
                this.usk = entry3.ute();
                this.ury = entry3.uta();
            }
            else
            {
                // No items and no stacked parents remain: usc gets the total height and urx ends
                // the LayoutPage loop.
                this.usc = resultHeight;
                this.urx = true;
                return state;
            }
        }
    }

    /// <summary>
    /// Draws one item and updates height and y for the next one. It also fills state: utk is the
    /// marker width, utl the X anchor for the marker, utj whether the marker was drawn, and on a
    /// split uth and uti hold the leftover text and marker strings.
    /// </summary>
    private void DrawItem(ref LayoutState state, float x, PdfListBase list, int index, float indent, Stack<ListStackEntry> listStack, PdfListItem item, ref float height, ref float y)
    {
        PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult textResult = null;
        bool markerDrawn = false;
        float textIndent = list.TextIndent;
        // height and y come from the previous item, so the item is placed right below it; a
        // previous item at y 100 with height 14 puts this one at 114.
        float posY = height + y;
        float posX = indent + x;
        float textHeight = 0f;
        float markerHeight = 0f;
        SizeF size = this.usf;
        string text = item.Text;
        string markerText = null;
        // Item-level brush, pen, font and format are applied only locally, so the shared fields
        // still hold list-level values for the items that follow.
        PdfBrush pdfBrush = this.ush;
        if (item.Brush != null)
        {
            pdfBrush = item.Brush;
        }
        PdfPen pdfPen = this.usi;
        if (item.Pen != null)
        {
            pdfPen = item.Pen;
        }
        PdfFontBase pdfFontBase = this.usj;
        if (item.Font != null)
        {
            pdfFontBase = item.Font;
        }
        PdfStringFormat pdfStringFormat = this.usk;
        if (item.StringFormat != null)
        {
            pdfStringFormat = item.StringFormat;
        }
        // With a page present, a remaining width that is zero or less, or smaller than the font
        // size, throws.
        if ((this.usf.Width <= 0f || this.usf.Width < pdfFontBase.Size) && this.use != null)
        {
            throw new Exception(PdfNamedAction.b("ऄठउठष䶊႘䊚弜䋞䴠ነ蒢ሤᚦ蠨ぽ唬瘮몲佴⤶๺⚼蚾䤀黂蚄⭆㵈㵊⩌⯎赐角⁔\u2fd6\u0918ƚ爜⅞魀⍂಄识⑈錊⍌䉎", 2));
        }
        // Remaining height shrinks by the previous item's height before the fit checks below.
        this.usf.Height -= height;
        PdfMarkerBase marker;
        if (list is PdfList)
        {
            marker = (list as PdfList).Marker;
        }
        else
        {
            marker = (list as PdfSortedList).Marker;
        }
        // When resuming, the text and marker strings are the remainders saved when the item was
        // split.
        if (state.utf)
        {
            text = state.uth;
            markerText = state.uti;
        }
        bool canDraw = true;
        if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = pdfStringLayouter.Layout(markerText, this.GetMarkerFont(marker, item), this.GetMarkerFormat(marker, item), this.usf);
            posX += markerResult.ActualSize.Width;
            state.utk = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
        }
        else
        {
            // Numbered lists advance the text by the shared column width usl rather than this
            // label's own width, which keeps the text of all items aligned.
            markerResult = this.CreateMarkerResult(index, list, listStack, item);
            if (markerResult != null)
            {
                if (list is PdfSortedList)
                {
                    posX += this.usl;
                    state.utk = this.usl;
                }
                else
                {
                    posX += markerResult.ActualSize.Width;
                    state.utk = markerResult.ActualSize.Width;
                }
                markerHeight = markerResult.ActualSize.Height;
                if (this.use != null)
                {
                    // With a page present the marker must fit in the remaining height, or canDraw
                    // becomes false.
                    canDraw = markerHeight < this.usf.Height;
                }
                if (markerResult.Empty)
                {
                    canDraw = false;
                }
            }
            else
            {
                // A null result comes from image or template markers, whose Size
                // CreateUnorderedMarkerResult set to a square of the font size.
                PdfMarker unorderedMarker = marker as PdfMarker;
                posX += unorderedMarker.Size.Width;
                state.utk = unorderedMarker.Size.Width;
                markerHeight = unorderedMarker.Size.Height;
                if (this.use != null)
                {
                    canDraw = markerHeight < this.usf.Height;
                }
            }
        }
        // No carried marker text, which is always the case for an item that is not being resumed,
        // forces canDraw back to true.
        if (markerText == null || markerText == string.Empty)
        {
            canDraw = true;
        }
        if (text != null && canDraw)
        {
            // Text width is usf minus the marker width and the text indent, where a nonzero item
            // indent replaces the list's. For example, 500 - 12 - 5 gives 483.
            size = this.usf;
            size.Width -= state.utk;
            if (item.TextIndent != 0f)
            {
                size.Width -= item.TextIndent;
            }
            else
            {
                size.Width -= textIndent;
            }
            if ((size.Width <= 0f || size.Width < pdfFontBase.Size) && this.use != null)
            {
                throw new Exception(PdfNamedAction.b("ऄठउठष䶊႘䊚弜䋞䴠ነ蒢ሤᚦ蠨ぽ唬瘮몲佴⤶๺⚼蚾䤀黂蚄⭆㵈㵊⩌⯎赐角⁔\u2fd6\u0918ƚ爜⅞魀⍂಄识⑈錊⍌䉎", 2));
            }
            float textX = posX;
            // Right to left moves the text start back by the marker width, and for right or center
            // alignment also back by the indent.
            if (marker.RightToLeft)
            {
                textX -= state.utk;
                if (pdfStringFormat != null && (pdfStringFormat.Alignment == PdfTextAlignment.Right || pdfStringFormat.Alignment == PdfTextAlignment.Center))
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
            // Without a page, the format is cloned and set to left alignment, so the shared format
            // object keeps its own alignment.
            if (this.use == null && pdfStringFormat != null)
            {
                pdfStringFormat = (PdfStringFormat)pdfStringFormat.Clone();
                pdfStringFormat.Alignment = PdfTextAlignment.Left;
            }
            textResult = pdfStringLayouter.Layout(text, pdfFontBase, pdfStringFormat, size);
            RectangleF layoutRectangle = new RectangleF(textX, posY, size.Width, size.Height);
            this.urw.bsn(textResult, pdfFontBase, pdfPen, pdfBrush, layoutRectangle, pdfStringFormat);
            // y becomes this item's top; together with height it positions the next item.
            y = posY;
            textHeight = textResult.ActualSize.Height;
        }
        // The item's height is the taller of its text and its marker.
        height = (textHeight < markerHeight) ? markerHeight : textHeight;
        // The item is complete only if neither text nor marker left a remainder and drawing was
        // allowed.
        if ((textResult == null || ListLayouter.IsEmptyText(textResult.Remainder)) && (markerResult == null || ListLayouter.IsEmptyText(markerResult.Remainder)) && canDraw)
        {
            state.utf = false;
        }
        else
        {
            // A split item adds zero to LayoutOnPage's total height. usd.Y is set to 0 so later
            // pages start their layout at the top.
            y = 0f;
            height = 0f;
            if (textResult != null)
            {
                state.uth = textResult.Remainder;
                // A remainder equal to the whole text means nothing fit on this page, so the
                // marker is not drawn here either.
                if (textResult.Remainder == item.Text)
                {
                    canDraw = false;
                }
            }
            else if (canDraw)
            {
                state.uth = null;
            }
            else
            {
                // Text that was not drawn at all is carried over whole.
                state.uth = item.Text;
            }
            if (markerResult != null)
            {
                state.uti = markerResult.Remainder;
            }
            else
            {
                state.uti = null;
            }
            state.utf = true;
            state.utg = 0f;
            this.usd.Y = 0f;
        }
        // utl is the X where the marker ends, moved to the text's actual left edge for its
        // alignment. For center, posX 60, width 400 and text width 100 give 60 + 200 - 50 = 210.
        if (textResult != null)
        {
            state.utl = posX;
            if (pdfStringFormat != null)
            {
                PdfTextAlignment alignment = pdfStringFormat.Alignment;
                if (alignment == PdfTextAlignment.Center)
                {
                    state.utl = posX + size.Width / 2f - textResult.ActualSize.Width / 2f;
                }
                else if (alignment == PdfTextAlignment.Right)
                {
                    state.utl = posX + size.Width - textResult.ActualSize.Width;
                }
            }
            // For right to left, the anchor moves past the text's right end plus the indent, less
            // the indent again for right or center alignment.
            if (marker.RightToLeft)
            {
                state.utl += textResult.ActualSize.Width;
                if (item.TextIndent != 0f)
                {
                    state.utl += item.TextIndent;
                }
                else
                {
                    state.utl += textIndent;
                }
                if (pdfStringFormat != null && (pdfStringFormat.Alignment == PdfTextAlignment.Right || pdfStringFormat.Alignment == PdfTextAlignment.Center))
                {
                    state.utl -= indent;
                }
            }
        }
        // A custom string marker is drawn whenever it has a layout result, including on a
        // continuation page for its remainder.
        if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                markerDrawn = this.DrawMarker(list, item, markerResult, posY, state.utl);
                state.utj = true;
                state.utk = markerResult.ActualSize.Width;
            }
        }
        else if (canDraw && !state.utj)
        {
            markerDrawn = this.DrawMarker(list, item, markerResult, posY, state.utl);
            state.utj = markerDrawn;
            if (list is PdfSortedList)
            {
                state.utk = markerResult.ActualSize.Width;
            }
            else
            {
                state.utk = (marker as PdfMarker).Size.Width;
            }
        }
    }

    private static bool IsEmptyText(string text)
    {
        return string.IsNullOrEmpty(text);
    }

    /// <summary>
    /// Item events are raised on the root list returned by CurrentList, even for items of nested
    /// lists.
    /// </summary>
    private void OnEndItemLayout(PdfListItem item, PdfPageBase page)
    {
        EndItemLayoutEventArgs e = new EndItemLayoutEventArgs(item, page);
        this.CurrentList.assq(e);
    }

    private void OnBeginItemLayout(PdfListItem item, PdfPageBase page)
    {
        BeginItemLayoutEventArgs e = new BeginItemLayoutEventArgs(item, page);
        this.CurrentList.assq(e);
    }

    /// <summary>
    /// Returns null unless RaiseEndPageLayout is set and there is a page; LayoutPage reads null as
    /// not cancelled with no next page given.
    /// </summary>
    private ListEndPageLayoutEventArgs OnEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        ListEndPageLayoutEventArgs listEndPageLayoutEventArgs = null;
        if (this.CurrentList.RaiseEndPageLayout && page != null)
        {
            PdfLayoutResult nextLayoutResult = new PdfLayoutResult(page, bounds);
            listEndPageLayoutEventArgs = new ListEndPageLayoutEventArgs(nextLayoutResult, list);
            this.CurrentList.bhp(listEndPageLayoutEventArgs);
        }
        return listEndPageLayoutEventArgs;
    }

    /// <summary>
    /// A handler can cancel the page or replace the bounds. Clearing usg stops PaginateBounds from
    /// overriding the bounds afterwards.
    /// </summary>
    private bool OnBeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        bool result = false;
        if (this.CurrentList.RaiseBeginPageLayout && page != null)
        {
            ListBeginPageLayoutEventArgs listBeginPageLayoutEventArgs = new ListBeginPageLayoutEventArgs(bounds, page, list);
            this.CurrentList.bhp(listBeginPageLayoutEventArgs);
            result = listBeginPageLayoutEventArgs.Cancel;
            this.usd = listBeginPageLayoutEventArgs.Bounds;
            this.usg = false;
        }
        return result;
    }

    private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase list, Stack<ListStackEntry> listStack, PdfListItem item)
    {
        PdfStringLayoutResult result;
        if (list is PdfSortedList)
        {
            result = this.CreateOrderedMarkerResult(list, item, index, listStack, false);
        }
        else
        {
            SizeF empty = SizeF.Empty;
            result = this.CreateUnorderedMarkerResult(list, item, ref empty);
        }
        return result;
    }

    /// <summary>
    /// Custom strings are laid out as text. Image and template markers produce no result, but their
    /// Size becomes a square of the font size. Any other style lays out a ZapfDingbats symbol and
    /// stores its size. With a pen, ccg is ActualSize grown by twice the pen width, so 10x10 with
    /// width 1 becomes 12x12.
    /// </summary>
    private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase list, PdfListItem item, ref SizeF markerSize)
    {
        PdfMarker marker = (list as PdfList).Marker;
        PdfStringLayoutResult pdfStringLayoutResult = null;
        PdfFontBase pdfFontBase = this.GetMarkerFont(marker, item);
        PdfStringFormat pdfStringFormat = this.GetMarkerFormat(marker, item);
        PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
        PdfUnorderedMarkerStyle style = marker.Style;
        switch (style)
        {
            case PdfUnorderedMarkerStyle.CustomString:
                pdfStringLayoutResult = pdfStringLayouter.Layout(marker.Text, pdfFontBase, pdfStringFormat, this.usf);
                break;
            case PdfUnorderedMarkerStyle.CustomImage:
                markerSize = new SizeF(pdfFontBase.Size, pdfFontBase.Size);
                marker.Size = markerSize;
                break;
            case PdfUnorderedMarkerStyle.CustomTemplate:
                markerSize = new SizeF(pdfFontBase.Size, pdfFontBase.Size);
                marker.Size = markerSize;
                break;
            default:
                PdfFont symbolFont = new PdfFont(PdfFontFamily.ZapfDingbats, pdfFontBase.Size);
                pdfStringLayoutResult = pdfStringLayouter.Layout(marker.asuu(), symbolFont, null, this.usf);
                marker.Size = pdfStringLayoutResult.ActualSize;
                if (marker.Pen != null)
                {
                    pdfStringLayoutResult.ccg = new SizeF(pdfStringLayoutResult.ActualSize.Width + 2f * marker.Pen.Width, pdfStringLayoutResult.ActualSize.Height + 2f * marker.Pen.Width);
                }
                break;
        }
        return pdfStringLayoutResult;
    }

    /// <summary>
    /// Sets marker.CurrentIndex as a side effect. Builds the label from the number and suffix,
    /// then, when MarkerHierarchy is set, prefixes ancestors' stored labels from the stack, nearest
    /// first. The walk stops at an ancestor that is not numbered, has style None, or has no
    /// hierarchy itself. For example, a parent entry giving "2", delimiter ".", and own "3." make
    /// "2.3.".
    /// </summary>
    private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list, PdfListItem item, int index, Stack<ListStackEntry> listStack, bool measureOnly)
    {
        PdfSortedList pdfSortedList = list as PdfSortedList;
        PdfOrderedMarker marker = pdfSortedList.Marker;
        marker.CurrentIndex = index;
        string str = string.Empty;
        if (pdfSortedList.Marker.Style != PdfOrderedMarkerStyle.None)
        {
            str = pdfSortedList.Marker.assa() + pdfSortedList.Marker.Suffix;
        }
        if (pdfSortedList.MarkerHierarchy)
        {
            object[] array = listStack.ToArray();
            for (int i = 0; i < array.Length; i++)
            {
                ListStackEntry entry = (ListStackEntry)array[i];
                pdfSortedList = entry.uta() as PdfSortedList;
                if (pdfSortedList == null || pdfSortedList.Marker.Style == PdfOrderedMarkerStyle.None)
                {
                    break;
                }
                marker = pdfSortedList.Marker;
                str = entry.utb() + marker.Delimiter + str;
                if (!pdfSortedList.MarkerHierarchy)
                {
                    break;
                }
            }
        }
        PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
        // The loop above may have reassigned these to ancestors, so they are reset to the list
        // being drawn.
        pdfSortedList = list as PdfSortedList;
        marker = pdfSortedList.Marker;
        PdfFontBase pdfFontBase = this.GetMarkerFont(marker, item);
        PdfStringFormat pdfStringFormat = this.GetMarkerFormat(marker, item);
        SizeF size = new SizeF(this.usf.Width, this.usf.Height);
        // When drawing, the label is confined to the usl column and gets the column alignment;
        // when measuring, it keeps the full width so its natural size is found.
        if (!measureOnly)
        {
            size.Width = this.usl;
            pdfStringFormat = this.SetMarkerStringFormat(marker, pdfStringFormat);
        }
        return pdfStringLayouter.Layout(str, pdfFontBase, pdfStringFormat, size);
    }

    /// <summary>
    /// Clones the format so the caller's object is not changed. Only when the marker has no format
    /// of its own, it aligns right (left for right to left) so numbers line up at the column's text
    /// side. Without a page, left alignment is forced.
    /// </summary>
    private PdfStringFormat SetMarkerStringFormat(PdfOrderedMarker marker, PdfStringFormat format)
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
        if (this.use == null && format != null)
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }
        return format;
    }

    /// <summary>
    /// When the list font is taller than the marker's ccg height, the marker moves down to center
    /// on the text line; font 20 and height 10 add 5. Always returns true.
    /// </summary>
    private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult, float y, float x)
    {
        if (list is PdfSortedList)
        {
            if (list.Font != null && markerResult != null && list.Font.Size > markerResult.ccg.Height)
            {
                y += list.Font.Size / 2f - markerResult.ccg.Height / 2f;
                markerResult.ccg.Height += y;
            }
            this.DrawOrderedMarker(list, markerResult, item, x, y);
        }
        else
        {
            if (list.Font != null && markerResult != null && list.Font.Size > markerResult.ccg.Height)
            {
                y += list.Font.Size / 2f - markerResult.ccg.Height / 2f;
                markerResult.ccg.Height += y;
            }
            this.DrawUnorderedMarker(list, markerResult, item, x, y);
        }
        return true;
    }

    /// <summary>
    /// The marker is placed so that it ends at x. With no layout result, a font-size square is
    /// drawn at x minus the font size.
    /// </summary>
    private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
    {
        PointF location = default(PointF);
        PdfList pdfList = list as PdfList;
        PdfMarker marker = pdfList.Marker;
        PdfFontBase pdfFontBase = this.GetMarkerFont(marker, item);
        PdfPen pdfPen = this.GetMarkerPen(marker, item);
        PdfBrush pdfBrush = this.GetMarkerBrush(marker, item);
        PdfStringFormat stringFormat = this.GetMarkerFormat(marker, item);
        if (markerResult != null)
        {
            location = new PointF(x - markerResult.ActualSize.Width, y);
            marker.Size = markerResult.ActualSize;
            if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
            {
                RectangleF layoutRectangle = new RectangleF(location, markerResult.ActualSize);
                this.urw.bsn(markerResult, pdfFontBase, pdfPen, pdfBrush, layoutRectangle, stringFormat);
            }
            else
            {
                marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, pdfFontBase.Size);
                marker.asuu(this.urw, location, pdfBrush, pdfPen);
            }
        }
        else
        {
            marker.Size = new SizeF(pdfFontBase.Size, pdfFontBase.Size);
            PointF location2 = new PointF(x - pdfFontBase.Size, y);
            marker.asuu(this.urw, location2, pdfBrush, pdfPen);
        }
        return null;
    }

    /// <summary>
    /// The label rectangle starts usl to the left of x and is usl wide, so it fills the marker
    /// column that ends at the text anchor.
    /// </summary>
    private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
    {
        PdfSortedList pdfSortedList = list as PdfSortedList;
        PdfOrderedMarker marker = pdfSortedList.Marker;
        PdfFontBase pdfFontBase = this.GetMarkerFont(marker, item);
        PdfStringFormat pdfStringFormat = this.GetMarkerFormat(marker, item);
        PdfPen pen = this.GetMarkerPen(marker, item);
        PdfBrush brush = this.GetMarkerBrush(marker, item);
        PointF location = new PointF(x - this.usl, y);
        RectangleF layoutRectangle = new RectangleF(location, markerResult.ActualSize);
        layoutRectangle.Width = this.usl;
        pdfStringFormat = this.SetMarkerStringFormat(marker, pdfStringFormat);
        this.urw.bsn(markerResult, pdfFontBase, pen, brush, layoutRectangle, pdfStringFormat);
        return markerResult;
    }

    /// <summary>
    /// Precedence is marker, then item, then current font. The choice is written back to
    /// marker.Font, so after the first call the marker keeps that font for every later item of the
    /// list.
    /// </summary>
    private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
    {
        PdfFontBase result;
        if (marker.Font != null)
        {
            result = marker.Font;
        }
        else if (item.Font != null)
        {
            result = item.Font;
        }
        else
        {
            result = this.usj;
        }
        marker.Font = result;
        return result;
    }

    /// <summary>
    /// Same precedence as GetMarkerFont (marker, then item, then current), but nothing is written
    /// back to the marker.
    /// </summary>
    private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
    {
        PdfStringFormat result;
        if (marker.StringFormat != null)
        {
            result = marker.StringFormat;
        }
        else if (item.StringFormat != null)
        {
            result = item.StringFormat;
        }
        else
        {
            result = this.usk;
        }
        return result;
    }

    private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
    {
        PdfPen result;
        if (marker.Pen != null)
        {
            result = marker.Pen;
        }
        else if (item.Pen != null)
        {
            result = item.Pen;
        }
        else
        {
            result = this.usi;
        }
        return result;
    }

    private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
    {
        PdfBrush result;
        if (marker.Brush != null)
        {
            result = marker.Brush;
        }
        else if (item.Brush != null)
        {
            result = item.Brush;
        }
        else
        {
            result = this.ush;
        }
        return result;
    }
}
