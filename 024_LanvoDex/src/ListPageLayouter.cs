/*
 * Lays out a bulleted or numbered list, including nested sublists, either across PDF pages or onto
 * a bare canvas. LayoutAt, LayoutAtLocation and LayoutInBounds store the canvas and build one-page
 * parameters, while LayoutPages runs the page loop, calling LayoutItems until every item is
 * placed. LayoutItems walks the list tree without recursion: it pushes a NestedListFrame when it
 * enters a sublist and pops one to resume the parent list. LayoutItem measures and draws one
 * item's marker and text, and when something does not fit it stores the remainder in
 * ItemLayoutState so the next page continues that item. The current brush, font, pen and string
 * format live in fields that lists and items overwrite and popped frames restore, and page and
 * item events are raised through CurrentList.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Lists;

internal partial class ListPageLayouter : LayoutElementBase
{
    /// <summary>
    /// Result of jje() viewed as PdfListBase, or null for any other type; LayoutPages and the Raise
    /// helpers read indent, style, event flags and event sinks from it.
    /// </summary>
    public PdfListBase CurrentList
    {
        get
        {
            return this.jje() as PdfListBase;
        }
    }
    public ListPageLayouter(PdfListBase list)
        : base(list)
    {
        // The frame stack starts empty, and vsw starts true so PaginateBounds apply to later pages
        // until a BeginPageLayout handler runs.
        this.vsp = new Stack<NestedListFrame>();
        this.vsw = true;
    }

    #region implementation

    #region painting

    /// <summary>
    /// Wraps the point in a zero-size rectangle and hands it to LayoutInBounds.
    /// </summary>
    public void LayoutAt(PdfCanvas graphics, float x, float y)
    {
        PointF pt = new PointF(x, y);
        RectangleF layoutRectangle = new RectangleF(pt, SizeF.Empty);
        LayoutInBounds(graphics, layoutRectangle);
    }

    public void LayoutAtLocation(PdfCanvas graphics, PointF location)
    {
        RectangleF layoutRectangle = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(graphics, layoutRectangle);
    }

    /// <summary>
    /// Draws onto a canvas without a page: the canvas is stored in vsm first so LayoutItem and the
    /// marker drawers have a target, and OnePage makes LayoutPages stop after a single pass.
    /// </summary>
    public void LayoutInBounds(PdfCanvas graphics, RectangleF bounds)
    {
        if (graphics == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }

        this.vsm = graphics;

        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        param.Format = new PdfTextLayout();
        param.Format.Layout = PdfLayoutType.OnePage;
        // The parameters go to jjh(param); its result is not passed back to the caller.
        this.jjh(param);
    }
    #endregion

    /// <summary>
    /// Sets up the page, bounds and list style, then repeats passes over the items until
    /// LayoutItems sets vsn, a handler cancels, or a one-page layout finishes its only pass. The
    /// returned bounds start at the last recorded item top state.vtw and take vss as their height.
    /// </summary>
    protected override PdfLayoutResult LayoutPages(PdfLayoutParams param)
    {
        this.vsu = param.Page;
        this.vst = param.Bounds;
        RectangleF firstPageBounds = param.Bounds;
        // An empty size with a page means filling the page's client area from the bounds origin;
        // for example, a 500x700 client area with origin (50,20) gives width 450 and height 680.
        if ((firstPageBounds.Size == SizeF.Empty) && (this.vsu != null))
        {
            vst.Size = vsu.GetClientSize();
            vst.Width -= vst.X;
            vst.Height -= vst.Y;
        }
        if (this.vsu != null)
        {
            // When a page exists, its canvas replaces any canvas that LayoutInBounds stored.
            this.vsm = this.vsu.Canvas;
        }
        ItemLayoutState state = new ItemLayoutState();
        state.vtv = false;
        state.vtw = vst.Y;
        this.vso = this.CurrentList;
        // vsr is the accumulated indent: it starts at the top list's indent, and each sublist adds
        // its own.
        this.vsr = this.CurrentList.Indent;
        this.ApplyListStyle(this.CurrentList);
        // These defaults come after ApplyListStyle, so black and the document default font are
        // used only when the list supplies none; pen and string format may stay null.
        if (this.CurrentList.Brush == null)
        {
            vsx = PdfBrushes.Black;
        }
        if (this.CurrentList.Font == null)
        {
            vsz = PdfNewDocument.DefaultFont;
        }
        // For a numbered list, vtb becomes the widest marker among its items, so every number is
        // drawn in a column of the same width.
        if (vso is PdfSortedList)
        {
            vtb = GetMarkerMaxWidth((PdfSortedList)this.vso, this.vsp);
        }
        bool layoutOnePage = (param.Format.Layout == PdfLayoutType.OnePage);

        while (!vsn)
        {
            // A BeginPageLayout handler may cancel or replace vst, so state.vtw is refreshed from
            // the possibly changed top.
            bool cancel = RaiseBeginPageLayout(vst, vsu, vso);
            state.vtw = vst.Y;
            ListEndPageLayoutEventArgs args = null;
            if (!cancel)
            {
                state = LayoutItems(state);
                args = RaiseEndPageLayout(this.vst, this.vsu, this.vso);
                cancel = (args != null) && args.Cancel;
            }
            // One-page layouts and cancelled pages stop after this pass even when items remain.
            if (layoutOnePage || cancel)
            {
                break;
            }
            // With no page, or once all items are done, the next-page setup is skipped and the
            // while condition is checked again.
            if ((vsu == null) || vsn)
            {
                continue;
            }
            // A NextPage from the EndPageLayout handler takes priority; otherwise the page comes
            // from jjh(vsu).
            if ((args != null) && (args.NextPage != null))
            {
                this.vsu = args.NextPage;
            }
            else
            {
                this.vsu = jjh(this.vsu);
            }
            vsm = vsu.Canvas;
            RectangleF rect = param.Bounds;
            // Same size rule as the first page; LayoutItem reset vst.Y to 0 when an item
            // overflowed, so a continuation page gets the full client height from its top.
            if (rect.Size == SizeF.Empty)
            {
                vst.Size = vsu.GetClientSize();
                vst.Width -= vst.X;
                vst.Height -= vst.Y;
            }
            // RaiseBeginPageLayout clears vsw, so PaginateBounds replace the bounds only while no
            // begin handler has run.
            if ((param.Format != null) && param.Format.UsePaginateBounds && vsw)
            {
                vst = param.Format.PaginateBounds;
            }
        }
        // Frames left over from a cancelled or one-page pass are dropped so they cannot affect a
        // later layout.
        vsp.Clear();

        // vss is the summed item height; LayoutItems assigns it only after the last item is
        // finished.
        RectangleF bounds = new RectangleF(vst.X, state.vtw,
            vst.Width, this.vss);

        PdfLayoutResult result = new PdfLayoutResult(vsu, bounds);
        return result;
    }
    /// <summary>
    /// Measures every item's full marker text in measure-only mode, including the hierarchy
    /// prefixes from frames, and keeps the widest. Item i is numbered i + StartNumber; for example,
    /// StartNumber 1 with three items measures 1, 2 and 3. An empty list returns the starting -1.
    /// Each call also leaves marker.CurrentIndex set to the last item measured.
    /// </summary>
    private float GetMarkerMaxWidth(PdfSortedList list, Stack<NestedListFrame> frames)
    {
        float width = -1;
        for (int i = 0; i < list.Items.Count; i++)
        {
            PdfStringLayoutResult result = CreateOrderedMarkerResult(list, list.Items[i],
                (i + list.Marker.StartNumber), frames, true);
            if (width >= result.ActualSize.Width)
            {
                continue;
            }
            width = result.ActualSize.Width;
        }
        return width;
    }
    /// <summary>
    /// Overwrites a style field only when the list sets that value, so unset values are inherited
    /// from the enclosing list or item.
    /// </summary>
    private void ApplyListStyle(PdfListBase list)
    {
        if (list.Font != null)
        {
            vsz = list.Font;
        }
        if (list.Brush != null)
        {
            vsx = list.Brush;
        }
        if (list.Pen != null)
        {
            vsy = list.Pen;
        }
        if (list.StringFormat != null)
        {
            vta = list.StringFormat;
        }
    }

    /// <summary>
    /// Same inheritance rule for an item; it is used just before entering the item's sublist, so
    /// the sublist inherits the owning item's style.
    /// </summary>
    private void ApplyItemStyle(PdfListItem item)
    {
        if (item.Font != null)
        {
            vsz = item.Font;
        }
        if (item.Brush != null)
        {
            vsx = item.Brush;
        }
        if (item.Pen != null)
        {
            vsy = item.Pen;
        }
        if (item.StringFormat != null)
        {
            vta = item.StringFormat;
        }
    }

    /// <summary>
    /// Walks the list tree depth-first using vso (current list), vsq (current index) and the frame
    /// stack vsp. It returns early with state.vtv set when an item spills onto the next page, and
    /// the next call resumes that same item because vsq has not advanced. drawHeight and
    /// paintingTop are passed by reference so each item starts below the previous one.
    /// </summary>
    private ItemLayoutState LayoutItems(ItemLayoutState state)
    {
        float drawHeight = 0;
        float currnetTextIndent = 0;
        float paintingTop = vst.Y;
        float drawLeft = vst.X;
        // The available size is the bounds minus the accumulated indent; entering and leaving a
        // sublist subtracts and restores its indent.
        vsv = vst.Size;
        vsv.Width -= vsr;

        while (true)
        {
            if (vsq < vso.Items.Count)
            {
                PdfListItem item = vso.Items[vsq];
                // The begin event is skipped while resuming an item split across pages, so it
                // fires only on the item's first pass.
                if ((vsu != null) && !state.vtv)
                {
                    RaiseBeginItemLayout(item, vsu);
                }
                LayoutItem(ref state,
                    drawLeft, vso, vsq, vsr,
                    this.vsp, item,
                    ref drawHeight, ref paintingTop);

                // Running total of item heights, later reported as vss; LayoutItem sets drawHeight
                // to 0 for a pass that overflows.
                currnetTextIndent += drawHeight;
                if (state.vtv)
                {
                    return state;
                }
                if (vsu != null)
                {
                    RaiseEndItemLayout(item, vsu);
                }
                // Clears the marker-drawn flag so the next item gets its own marker.
                state.vtz = false;

                // Entering a sublist: the frame saves the parent list, the index and the current
                // style so popping can restore them; for numbered lists it also saves the avhk()
                // marker text and the column width vtb for hierarchy numbering.
                if ((item.SubList != null) && (item.SubList.Items.Count > 0))
                {
                    if ((this.vso is PdfSortedList))
                    {
                        PdfSortedList list = (PdfSortedList)this.vso;
                        // CurrentIndex is set to this item's index before avhk() is read into the
                        // frame, the same order CreateOrderedMarkerResult uses.
                        list.Marker.CurrentIndex = vsq;
                        NestedListFrame frame = new NestedListFrame(vso, vsq,
                            list.Marker.avhk());
                        frame.vtp(vsx);
                        frame.vtp(vsz);
                        frame.vtp(vta);
                        frame.vtp(vsy);
                        frame.vtn = this.vtb;
                        this.vsp.Push(frame);
                    }
                    else
                    {
                        NestedListFrame frame = new NestedListFrame(vso, vsq);
                        frame.vtp(vsx);
                        frame.vtp(vsz);
                        frame.vtp(vta);
                        frame.vtp(vsy);
                        this.vsp.Push(frame);
                    }
                    vso = item.SubList;
                    if (vso is PdfSortedList)
                    {
                        this.vtb = this.GetMarkerMaxWidth((PdfSortedList)this.vso, this.vsp);
                    }
                    // Set to -1 because the increment below makes it 0, the sublist's first item.
                    vsq = -1;
                    this.vsr += vso.Indent;
                    vsv.Width -= vso.Indent;
                    // The item's style is applied first and the sublist's own style second, so the
                    // sublist's values win where both are set.
                    this.ApplyItemStyle(item);
                    this.ApplyListStyle(vso);
                }
                vsq++;
            }
            else if (vsp.Count != 0)
            {
                // Sublist finished: layout resumes at the item after the one that owns the
                // sublist. vso still refers to the finished sublist while its indent is removed,
                // which is why it is restored last.
                NestedListFrame frame = vsp.Pop();
                vsq = frame.vto() + 1;
                vsr -= vso.Indent;
                vsv.Width += vso.Indent;
                vtb = frame.vtn;
                vsx = frame.vts();
                vsy = frame.vtp();
                vsz = frame.vtt();
                vta = frame.vtu();
                vso = frame.vtq();
            }
            else
            {
                // No items left and no frames to pop: the whole tree is done, and vsn makes
                // LayoutPages leave its loop.
                vss = currnetTextIndent;
                vsn = true;
                return state;
            }
        }
    }
    /// <summary>
    /// Lays out one item: it resolves the effective style, sizes the marker and checks that it
    /// fits, lays out and draws the text beside it, records the item height and marker x, then
    /// draws the marker. On overflow it stores the text and marker remainders in state, sets vtv,
    /// and sets itemTop, itemHeight and vst.Y to 0 so the continuation starts at the top of the
    /// next page.
    /// </summary>
    private void LayoutItem(ref ItemLayoutState state,
        float x, PdfListBase list, int index,
        float indent, Stack<NestedListFrame> frames,
        PdfListItem item,
        ref float itemHeight, ref float itemTop)
    {
        bool drawn, canDraw;
        float textIndentLeft, top, left, textLeft, textHeight, markerHeight;

        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult result = null, markerResult = null;
        drawn = false;
        textIndentLeft = list.TextIndent;
        // The item starts directly below the previous one: that item's top plus its height.
        top = itemHeight + itemTop;
        left = indent + x;
        textHeight = 0;
        markerHeight = 0;
        SizeF layoutSize = vsv;
        String text = item.Text;
        String markerText = null;

        // Item style overrides the current fields for this item only; the fields themselves are
        // not changed here.
        PdfBrush currentBrush = vsx;
        if (item.Brush != null)
        {
            currentBrush = item.Brush;
        }
        PdfPen currentPen = vsy;
        if (item.Pen != null)
        {
            currentPen = item.Pen;
        }
        PdfFontBase font = vsz;
        if (item.Font != null)
        {
            font = item.Font;
        }
        PdfStringFormat stringFormat = vta;
        if (item.StringFormat != null)
        {
            stringFormat = item.StringFormat;
        }

        // On a page, a usable width at or below zero or narrower than the font size throws; on a
        // bare canvas layout goes on.
        if (((vsv.Width <= 0) || (vsv.Width < font.Size)) && (vsu != null))
        {
            throw new Exception(PdfNamedAction.b("", 11));
        }

        // vsv is shared, so the remaining height shrinks by each previous item's height over the
        // page.
        vsv.Height -= itemHeight;
        PdfMarkerBase marker = null;
        if (list is PdfList)
        {
            marker = ((PdfList)list).Marker;
        }
        else
        {
            marker = ((PdfSortedList)list).Marker;
        }

        // Resuming a split item: continue with the text and marker remainders from the previous
        // page.
        if (state.vtv)
        {
            text = state.vtx;
            markerText = state.vty;
        }

        canDraw = true;
        // A carried-over custom-string marker remainder is laid out again at the current size.
        if ((markerText != null)
            && (marker is PdfMarker)
            && (((PdfMarker)marker).Style == PdfUnorderedMarkerStyle.CustomString))
        {
            markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item),
                GetMarkerStringFormat(marker, item), vsv);
            left += markerResult.ActualSize.Width;
            state.vua = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            canDraw = true;
        }
        else
        {
            markerResult = CreateMarkerResult(index, list, frames, item);
            // Image and template markers get no layout result from CreateUnorderedMarkerResult, so
            // the marker's own size is used.
            if (markerResult == null)
            {
                left += ((PdfMarker)marker).Size.Width;
                state.vua = ((PdfMarker)marker).Size.Width;
                markerHeight = ((PdfMarker)marker).Size.Height;
                if (vsu != null)
                {
                    canDraw = markerHeight < vsv.Height;
                }
            }
            else
            {
                // Numbered lists use the shared column width vtb so all item texts start at the
                // same x.
                if (list is PdfSortedList)
                {
                    left += vtb;
                    state.vua = vtb;
                }
                else
                {
                    left += markerResult.ActualSize.Width;
                    state.vua = markerResult.ActualSize.Width;
                }
                markerHeight = markerResult.ActualSize.Height;
                if (vsu != null)
                {
                    // On a page, the marker fits only if its height is below the remaining height.
                    canDraw = markerHeight < vsv.Height;
                }
                if (markerResult.Empty)
                {
                    canDraw = false;
                }
            }
        }

        // With no marker remainder carried over, which includes every first pass of an item,
        // canDraw is forced true, so the fit checks above hold only for a resumed item that still
        // has marker text.
        if (IsNullOrEmpty(markerText))
        {
            canDraw = true;
        }

        if ((text != null) && canDraw)
        {
            // Text width is the available width minus the marker width and the text indent, and a
            // nonzero item TextIndent replaces the list's; for example, 400 - 20 (marker) - 10
            // (indent) gives 370.
            layoutSize = vsv;
            layoutSize.Width -= state.vua;
            if (item.TextIndent != 0)
            {
                layoutSize.Width -= item.TextIndent;
            }
            else
            {
                layoutSize.Width -= textIndentLeft;
            }
            if (((layoutSize.Width <= 0) || (layoutSize.Width < font.Size)) && (vsu != null))
            {
                throw new Exception(PdfNamedAction.b("", 11));
            }

            textLeft = left;
            // Right-to-left moves the text back by the marker width instead of forward by the text
            // indent; right and centre alignment also take off the list indent.
            if (marker.RightToLeft)
            {
                textLeft -= state.vua;
                if ((stringFormat != null)
                    && ((stringFormat.Alignment == PdfTextAlignment.Right)
                    || (stringFormat.Alignment == PdfTextAlignment.Center)))
                {
                    textLeft -= indent;
                }
            }
            else
            {
                if (item.TextIndent != 0)
                {
                    textLeft += item.TextIndent;
                }
                else
                {
                    textLeft += textIndentLeft;
                }
            }

            // Without a page, alignment is forced to Left on a clone, so the shared format object
            // keeps its own alignment.
            if ((vsu == null) && (stringFormat != null))
            {
                stringFormat = (PdfStringFormat)stringFormat.Clone();
                stringFormat.Alignment = PdfTextAlignment.Left;
            }

            result = layouter.Layout(text, font, stringFormat, layoutSize);
            RectangleF textBounds = new RectangleF(textLeft, top, layoutSize.Width, layoutSize.Height);
            // Drawn with the canvas's bui using the item's effective pen, brush and format.
            vsm.bui(result, font, currentPen, currentBrush, textBounds, stringFormat);
            itemTop = top;
            textHeight = result.ActualSize.Height;
        }

        // The item's height is the taller of its text and its marker.
        itemHeight = (textHeight < markerHeight) ? markerHeight : textHeight;

        // The item is complete only when neither text nor marker left a remainder and the marker
        // fit.
        if (((result == null) || IsNullOrEmpty(result.Remainder))
            && ((markerResult == null) || IsNullOrEmpty(markerResult.Remainder))
            && canDraw)
        {
            state.vtv = false;
        }
        else
        {
            itemTop = 0;
            itemHeight = 0;
            if (result != null)
            {
                state.vtx = result.Remainder;
                // None of the text fit, so canDraw is cleared and the marker is not drawn on this
                // page.
                if (result.Remainder == item.Text)
                {
                    canDraw = false;
                }
            }
            else if (canDraw)
            {
                // The marker fit and there was no text, so no text is carried over.
                state.vtx = null;
            }
            else
            {
                // The marker did not fit and the text was never laid out, so all of it is carried
                // over.
                state.vtx = item.Text;
            }
            if (markerResult != null)
            {
                state.vty = markerResult.Remainder;
            }
            else
            {
                state.vty = null;
            }
            // vst.Y is zeroed so the next page's bounds start at its top.
            state.vtv = true;
            state.vtw = 0;
            vst.Y = 0;
        }

        // state.vub is the x that the marker is drawn against. Left alignment uses left; centre
        // and right move it to where the text actually begins. For example, left 60, width 300 and
        // text width 100 centred give 60 + 150 - 50 = 160.
        if (result != null)
        {
            state.vub = left;
            if (stringFormat != null)
            {
                switch (stringFormat.Alignment)
                {
                    case PdfTextAlignment.Center:
                        state.vub = left + layoutSize.Width / 2f - result.ActualSize.Width / 2f;
                        break;
                    case PdfTextAlignment.Right:
                        state.vub = left + layoutSize.Width - result.ActualSize.Width;
                        break;
                }
            }
            // For right-to-left, the marker x moves past the end of the text plus the text indent.
            if (marker.RightToLeft)
            {
                state.vub += result.ActualSize.Width;
                if (item.TextIndent != 0)
                {
                    state.vub += item.TextIndent;
                }
                else
                {
                    state.vub += textIndentLeft;
                }
                if ((stringFormat != null)
                    && ((stringFormat.Alignment == PdfTextAlignment.Right)
                    || (stringFormat.Alignment == PdfTextAlignment.Center)))
                {
                    state.vub -= indent;
                }
            }
        }

        // Custom-string markers are drawn whenever they have a result, whatever canDraw is, and
        // then the method returns.
        if ((marker is PdfMarker)
            && (((PdfMarker)marker).Style == PdfUnorderedMarkerStyle.CustomString))
        {
            if (markerResult != null)
            {
                drawn = this.DrawMarker(list, item, markerResult, top, state.vub);
                state.vtz = true;
                state.vua = markerResult.ActualSize.Width;
            }
            return;
        }

        // Other markers are drawn once per item: vtz stays true after drawing, so a resumed item
        // does not redraw its marker until LayoutItems clears the flag.
        if (canDraw && !state.vtz)
        {
            drawn = this.DrawMarker(list, item, markerResult, top, state.vub);
            state.vtz = drawn;
            if (list is PdfSortedList)
            {
                state.vua = markerResult.ActualSize.Width;
            }
            else
            {
                state.vua = ((PdfMarker)marker).Size.Width;
            }
        }
    }
    private static bool IsNullOrEmpty(String text)
    {
        return (text == null) || (text == string.Empty);
    }
    /// <summary>
    /// Both item events go to CurrentList through avhw, even while a sublist is being laid out.
    /// </summary>
    private void RaiseEndItemLayout(PdfListItem item, PdfPageBase page)
    {
        EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
        this.CurrentList.avhw(args);
    }
    private void RaiseBeginItemLayout(PdfListItem item, PdfPageBase page)
    {
        BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
        this.CurrentList.avhw(args);
    }

    /// <summary>
    /// Raised only when the list opts in and a page exists; otherwise the null result means, for
    /// LayoutPages, no cancel and no next page.
    /// </summary>
    private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF bounds,
        PdfPageBase page, PdfListBase list)
    {
        ListEndPageLayoutEventArgs args = null;
        if (this.CurrentList.RaiseEndPageLayout)
        {
            if (page != null)
            {
                PdfLayoutResult result = new PdfLayoutResult(page, bounds);
                args = new ListEndPageLayoutEventArgs(result, list);
                this.CurrentList.biu(args);
            }
        }
        return args;
    }
    /// <summary>
    /// A handler may replace the bounds, and once any handler has run, vsw is cleared for the rest
    /// of the layout.
    /// </summary>
    private bool RaiseBeginPageLayout(RectangleF bounds,
        PdfPageBase page, PdfListBase list)
    {
        bool flag = false;
        if (page != null)
        {
            if (this.CurrentList.RaiseBeginPageLayout)
            {
                ListBeginPageLayoutEventArgs e = new
                    ListBeginPageLayoutEventArgs(bounds, page, list);
                this.CurrentList.biu(e);
                flag = e.Cancel;
                this.vst = e.Bounds;
                this.vsw = false;
            }
        }
        return flag;
    }
    /// <summary>
    /// Picks ordered or unordered marker layout; the size from the unordered path is discarded
    /// here.
    /// </summary>
    private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase list,
        Stack<NestedListFrame> frames, PdfListItem item)
    {
        if (list is PdfSortedList)
        {
            return this.CreateOrderedMarkerResult(list,
              item, index, frames, false);
        }
        else
        {
            SizeF size = SizeF.Empty;
            return this.CreateUnorderedMarkerResult(list, item, ref size);
        }
    }

    /// <summary>
    /// CustomString lays out the marker's text. Image and template markers become a square the size
    /// of the font and return null. Other styles lay out avke() in ZapfDingbats at the font size
    /// and store the result size in marker.Size. With a pen, cbc grows by twice the pen width on
    /// each axis; for example, an 8x10 glyph with a 1-wide pen gives 10x12.
    /// </summary>
    private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase list,
        PdfListItem item, ref SizeF markerSize)
    {
        PdfMarker marker = ((PdfList)list).Marker;
        PdfStringLayoutResult lresult = null;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat markerFormat = GetMarkerStringFormat(marker, item);

        PdfStringLayouter layouter = new PdfStringLayouter();
        switch (marker.Style)
        {
            case PdfUnorderedMarkerStyle.CustomString:
                lresult = layouter.Layout(marker.Text, font, markerFormat, vsv);
                break;
            case PdfUnorderedMarkerStyle.CustomImage:
            case PdfUnorderedMarkerStyle.CustomTemplate:
                markerSize = new SizeF(font.Size, font.Size);
                marker.Size = markerSize;
                break;
            default:
                {
                    PdfFont markerFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                    lresult = layouter.Layout(marker.avke(), markerFont, null, vsv);
                    marker.Size = lresult.ActualSize;
                    if (marker.Pen != null)
                    {
                        lresult.cbc = new SizeF(
                            lresult.ActualSize.Width + 2 * marker.Pen.Width,
                            lresult.ActualSize.Height + 2 * marker.Pen.Width);
                    }
                    break;
                }
        }

        return lresult;
    }

    /// <summary>
    /// Builds the number text plus suffix, with no text when the style is None. With
    /// MarkerHierarchy it prepends ancestor numbers: Stack.ToArray lists frames innermost first,
    /// and each parent's vtr() text and delimiter go in front. For example, vtr() "2", delimiter
    /// "." and own text "3." give "2.3.". Prepending stops at a non-numbered parent, a None style,
    /// or a parent without hierarchy.
    /// </summary>
    private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase listBase,
        PdfListItem item, int markerIndex, Stack<NestedListFrame> frames, bool measureOnly)
    {
        PdfSortedList list = listBase as PdfSortedList;
        PdfOrderedMarker marker = list.Marker;
        marker.CurrentIndex = markerIndex;
        String text = string.Empty;
        if (list.Marker.Style != PdfNumberStyle.None)
        {
            text = list.Marker.avhk() + list.Marker.Suffix;
        }
        if (list.MarkerHierarchy)
        {
            NestedListFrame[] states = frames.ToArray();
            for (int index = 0; index < states.Length; index++)
            {
                NestedListFrame state = states[index];
                list = state.vtq() as PdfSortedList;
                if ((list == null) || (list.Marker.Style == PdfNumberStyle.None))
                {
                    break;
                }
                marker = list.Marker;
                text = state.vtr() + marker.Delimiter + text;
                if (!list.MarkerHierarchy)
                {
                    break;
                }
            }
        }
        PdfStringLayouter layouter = new PdfStringLayouter();
        // list and marker are reset because the hierarchy loop reassigned them to parent lists.
        list = listBase as PdfSortedList;
        marker = list.Marker;

        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat markerFormat = GetMarkerStringFormat(marker, item);

        SizeF layoutSize = new SizeF(vsv.Width, vsv.Height);

        // Drawing uses the column width vtb and the column alignment, while measuring uses the
        // full available size so widths are not clipped.
        if (!measureOnly)
        {
            layoutSize.Width = vtb;
            markerFormat = this.GetMarkerFormat(marker, markerFormat);
        }
        PdfStringLayoutResult result = layouter.Layout(text, font, markerFormat, layoutSize);
        return result;
    }
    /// <summary>
    /// Works on a copy of the format. When the marker has no format of its own, numbers are
    /// right-aligned in their column, or left-aligned for right-to-left; without a page, alignment
    /// is always Left.
    /// </summary>
    private PdfStringFormat GetMarkerFormat(PdfOrderedMarker marker,
        PdfStringFormat format)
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
        if ((vsu == null))
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }
        return format;
    }

    /// <summary>
    /// For both list kinds, when the list font is taller than the marker's cbc height, y moves down
    /// by half the difference to centre the marker; for example, font 12 and height 8 give y + 2.
    /// Always returns true.
    /// </summary>
    private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult, float y, float x)
    {
        if (list is PdfSortedList)
        {
            if ((list.Font != null)
                && (markerResult != null)
                && (list.Font.Size > markerResult.cbc.Height))
            {
                y += (list.Font.Size / 2f) - (markerResult.cbc.Height / 2f);
                markerResult.cbc.Height += y;
            }
            this.DrawOrderedMarker(list,
                markerResult,
                item, x, y);
        }
        else
        {
            if ((list.Font != null)
                && (markerResult != null)
                && (list.Font.Size > markerResult.cbc.Height))
            {
                y += (list.Font.Size / 2f) - (markerResult.cbc.Height / 2f);
                markerResult.cbc.Height += y;
            }
            this.DrawUnorderedMarker(list,
                markerResult,
                item,
                x,
                y);
        }
        return true;
    }
    /// <summary>
    /// Draws the marker ending at x. A laid-out marker starts at x minus its width: a custom string
    /// is drawn as text, and other styles are drawn by marker.avke with a ZapfDingbats font. A
    /// marker without a result is drawn as a square the size of the font ending at x. Always
    /// returns null.
    /// </summary>
    private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase listBase,
        PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
    {
        PdfList list = listBase as PdfList;
        PdfMarker marker = list.Marker;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfPen currentPen = GetMarkerPen(marker, item);
        PdfBrush currentBrush = GetMarkerBrush(marker, item);
        PdfStringFormat markerFormat = GetMarkerStringFormat(marker, item);
        if (markerResult != null)
        {
            PointF p = new PointF(x - markerResult.ActualSize.Width, y);
            marker.Size = markerResult.ActualSize;
            if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
            {
                RectangleF bounds = new
                    RectangleF(p, markerResult.ActualSize);
                vsm.bui(markerResult, font, currentPen, currentBrush,
                    bounds, markerFormat);
            }
            else
            {
                marker.UnicodeFont = new
                    PdfFont(PdfFontFamily.ZapfDingbats,
                    font.Size);
                marker.avke(vsm, p, currentBrush, currentPen);
            }
        }
        else
        {
            marker.Size = new SizeF(font.Size, font.Size);
            PointF location = new PointF(x - font.Size, y);
            marker.avke(vsm, location, currentBrush, currentPen);
        }
        return null;
    }
    /// <summary>
    /// Draws the number in a box as wide as the column vtb that ends at x, aligned by
    /// GetMarkerFormat, so right-aligned numbers line up.
    /// </summary>
    private PdfStringLayoutResult DrawOrderedMarker(PdfListBase listBase, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
    {
        PdfSortedList list = listBase as PdfSortedList;
        PdfOrderedMarker marker = list.Marker;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat markerFormat = GetMarkerStringFormat(marker, item);
        PdfPen currentPen = GetMarkerPen(marker, item);
        PdfBrush currentBrush = GetMarkerBrush(marker, item);
        PointF p = new PointF(x - vtb, y);
        RectangleF bounds = new RectangleF(p, markerResult.ActualSize);
        bounds.Width = vtb;
        markerFormat = this.GetMarkerFormat(marker, markerFormat);
        vsm.bui(markerResult, font, currentPen, currentBrush, bounds, markerFormat);
        return markerResult;
    }
    /// <summary>
    /// Precedence is marker font, then item font, then the current font. The choice is written back
    /// into marker.Font, so later items that use the same marker get this font.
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
            font = this.vsz;
        }
        marker.Font = font;
        return font;
    }
    /// <summary>
    /// The marker's own format wins, then the item's, then the current vta; when all three are null
    /// it returns null.
    /// </summary>
    private PdfStringFormat GetMarkerStringFormat(PdfMarkerBase marker,
        PdfListItem item)
    {
        if ((marker.StringFormat == null) && (item.StringFormat != null))
        {
            return item.StringFormat;
        }
        if ((marker.StringFormat != null) || (this.vta == null))
        {
            return marker.StringFormat;
        }
        return this.vta;
    }
    /// <summary>
    /// Same precedence as the string format: marker pen, then item pen, then the current vsy.
    /// </summary>
    private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
    {
        if ((marker.Pen == null) && (item.Pen != null))
        {
            return item.Pen;
        }
        if ((marker.Pen != null) || (this.vsy == null))
        {
            return marker.Pen;
        }
        return this.vsy;
    }
    /// <summary>
    /// Same precedence for brushes: marker brush, then item brush, then the current vsx.
    /// </summary>
    private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
    {
        if ((marker.Brush == null) && (item.Brush != null))
        {
            return item.Brush;
        }
        if ((marker.Brush != null) || (this.vsx == null))
        {
            return marker.Brush;
        }
        return this.vsx;
    }
    #endregion
}
